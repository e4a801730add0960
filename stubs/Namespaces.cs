// Stand-in for the namespaces and small parts of the game and its libraries that the mod only names: HUD, Expedition, Noise, MonoMod.
using System.Collections.Generic;

namespace HUD
{
    public class HUD { }

    public class HudPart
    {
        public HUD hud;
        public HudPart(HUD hud) { this.hud = hud; }
        public virtual void Update() { }
        public virtual void Draw(float timeStacker) { }
        public virtual void ClearSprites() { }
    }

    public class DialogBox
    {
        public readonly List<string> messages = new List<string>();
        public void NewMessage(string text, int extraLinger) => messages.Add(text);
    }
}

namespace Expedition
{
    public class Challenge { }
}

// A namespace holds a type for it to be seen from another assembly; these hold only an internal marker.
namespace Noise { internal class Marker { } }
namespace MonoMod { internal class Marker { } }
namespace MonoMod.Cil { internal class Marker { } }
namespace MonoMod.RuntimeDetour { internal class Marker { } }
namespace SlugBase.DataTypes { internal class Marker { } }
