// Stand-in for SlugBase: reads the mod's character files at mods init and answers player features from them.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace SlugBase
{
    internal static class Characters
    {
        // Each registered character's "features" object, by character id.
        internal static readonly Dictionary<string, JObject> features = new Dictionary<string, JObject>();

        internal static void Load()
        {
            string folder = AssetManager.ResolveFilePath("slugbase");
            if (!Directory.Exists(folder)) return;
            // Only this one folder is read, while SlugBase gathers the slugbase folder of every
            // active mod.
            foreach (string file in Directory.GetFiles(folder, "*.json"))
            {
                JObject character = JObject.Parse(File.ReadAllText(file));
                string id = (string)character["id"];
                new SlugcatStats.Name(id, true);
                features[id] = character["features"] as JObject ?? new JObject();
            }
        }
    }
}

namespace SlugBase.Features
{
    public class PlayerFeature<T>
    {
        public readonly string id;
        public PlayerFeature(string id) { this.id = id; }

        public bool TryGet(Player player, out T value)
        {
            if (player.SlugCatClass != null && SlugBase.Characters.features.TryGetValue(player.SlugCatClass.value, out JObject features) && features[id] != null)
            {
                value = features[id].ToObject<T>();
                return true;
            }
            value = default;
            return false;
        }
    }

    public static class FeatureTypes
    {
        public static PlayerFeature<bool> PlayerBool(string id) => new PlayerFeature<bool>(id);
    }
}
