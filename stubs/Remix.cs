// Stand-in for the game's Remix options menu: configurables, the option interface, its tabs and elements, and MachineConnector.
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

public class ConfigurableInfo { }

public class Configurable<T>
{
    public readonly string key;
    public T Value;
    public Configurable(string key, T defaultValue) { this.key = key; Value = defaultValue; }
}

public class OptionInterface
{
    public ConfigHolder config = new ConfigHolder();
    public OpTab[] Tabs;
    public virtual void Initialize() { }

    public class ConfigHolder
    {
        /// <summary>
        /// A fresh Configurable is made on each call, info is ignored and the holder keeps nothing.
        /// The game's holder stores each bound configurable so that its value can be saved and
        /// loaded.
        /// </summary>
        public Configurable<T> Bind<T>(string key, T defaultValue, ConfigurableInfo info = null) => new Configurable<T>(key, defaultValue);
    }
}

public static class MachineConnector
{
    private static readonly Dictionary<string, OptionInterface> registered = new Dictionary<string, OptionInterface>();
    public static bool SetRegisteredOI(string modID, OptionInterface oi) { registered[modID] = oi; return true; }
    public static OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out OptionInterface oi) ? oi : null;
}

namespace Menu.Remix.MixedUI
{
    public class OpTab
    {
        public readonly string name;
        public readonly List<UIelement> items = new List<UIelement>();
        public OpTab(OptionInterface owner, string name = "") { this.name = name; }
        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class UIelement
    {
        public string description = "";
    }

    public class UIconfig : UIelement
    {
        public readonly object cfgEntry;
        public UIconfig(object cfgEntry) { this.cfgEntry = cfgEntry; }
    }

    public class OpLabel : UIelement
    {
        public string text;
        public OpLabel(float posX, float posY, string text = "TEXT", bool bigText = false) { this.text = text; }
    }

    public class OpCheckBox : UIconfig
    {
        public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(config) { }
    }

    public class OpSlider : UIconfig
    {
        public int max;
        public OpSlider(Configurable<int> config, Vector2 pos, float length, bool vertical = false) : base(config) { }
    }

    public class OpFloatSlider : UIconfig
    {
        public float max;
        public OpFloatSlider(Configurable<float> config, Vector2 pos, int length, byte decimalNum = 1, bool vertical = false) : base(config) { }
    }

    public class OpKeyBinder : UIconfig
    {
        public OpKeyBinder(Configurable<KeyCode> config, Vector2 pos, Vector2 size) : base(config) { }
    }
}
