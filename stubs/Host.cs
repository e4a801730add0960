// Stand-in for BepInEx's plugin loader and the game's start-up, shared by example/ and tests/: loads the mod and sets up a scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx;
using UnityEngine;

public static class Host
{
    public static readonly List<BaseUnityPlugin> plugins = new List<BaseUnityPlugin>();
    public static RainWorld rainWorld;

    // As BepInEx does: each BaseUnityPlugin class with a BepInPlugin attribute is made and enabled; then the game's mods init runs.
    public static void Start(Assembly mod, string modFolder)
    {
        AssetManager.modFolder = modFolder;
        foreach (Type type in mod.GetTypes())
        {
            if (!typeof(BaseUnityPlugin).IsAssignableFrom(type) || !type.IsDefined(typeof(BepInPlugin), false)) continue;
            BaseUnityPlugin plugin = (BaseUnityPlugin)Activator.CreateInstance(type);
            plugins.Add(plugin);
            Send(plugin, "OnEnable");
        }
        rainWorld = new RainWorld();
        rainWorld.OnModsInit();
    }

    // The message the host sends each plugin when the mod is turned off.
    public static void Disable()
    {
        foreach (BaseUnityPlugin plugin in plugins) Send(plugin, "OnDisable");
    }

    private static void Send(object plugin, string message) =>
        plugin.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);

    // A story session of one slugcat, in a room of 50 x 30 tiles.
    public static Room NewRoom(string slugcat, string roomName = "SU_A01")
    {
        RainWorldGame game = new RainWorldGame { session = new StoryGameSession(new SlugcatStats.Name(slugcat)) };
        return new Room(game, new World { game = game }, new AbstractRoom(roomName));
    }

    public static Player AddPlayer(Room room, string slugcat, Vector2 pos, int playerNumber = 0)
    {
        AbstractCreature abstractPlayer = new AbstractCreature(room.world, new WorldCoordinate(), new PlayerState(playerNumber, new SlugcatStats.Name(slugcat)));
        Player player = new Player(abstractPlayer, room.world);
        player.bodyChunks[0].pos = pos + new Vector2(0f, 10f);
        player.bodyChunks[1].pos = pos - new Vector2(0f, 10f);
        room.AddObject(player);
        if (room.game.FirstAlivePlayer == null) room.game.FirstAlivePlayer = abstractPlayer;
        return player;
    }

    public static T AddCreature<T>(Room room, Vector2 pos) where T : Creature
    {
        T creature = (T)Activator.CreateInstance(typeof(T), new AbstractCreature(room.world, new WorldCoordinate(), new HealthState()), room.world);
        creature.mainBodyChunk.pos = pos;
        room.AddObject(creature);
        return creature;
    }
}
