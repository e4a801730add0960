/*
 * Shared base for the xunit tests: the static constructor passes the plugin assembly and the "mod"
 * folder beside the test binaries to Host.Start once per process. Each test instance builds its
 * own room and resets the plugin's options and held input. Helpers add players, set input, find
 * drop strikes, draw sprites, and count or remove hook delegates by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using MLCat;
using SlugTemplate;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The mod is enabled once for the run, as the host does; each test gets a fresh room and default options.
public abstract class Scene
{
    static Scene()
    {
        Host.Start(typeof(Plugin).Assembly, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mod"));
    }

    /// <summary>
    /// Field initializers run before the constructor body, so the room exists before the options
    /// are reset.
    /// </summary>
    protected readonly Room room = Host.NewRoom("MLCat");

    protected Scene()
    {
        Plugin.option = new MLOption();
        Input.held.Clear();
    }

    protected Player AddPlayer(string slugcat = "MLCat", int playerNumber = 0) => Host.AddPlayer(room, slugcat, new Vector2(500f, 300f), playerNumber);

    protected static void Press(Player player, int x = 0, int y = 0, bool jump = false, bool pickup = false)
    {
        player.input[0] = new Player.InputPackage { x = x, y = y, jmp = jump, pckp = pickup };
        player.wantToJump = jump ? 1 : 0;
    }

    /// <summary>
    /// Gives null when the player has no drop strike entry.
    /// </summary>
    protected static DropStrike Strike(Player player) => Plugin.dropStrike.TryGetValue(player, out DropStrike strike) ? strike : null;

    protected static RoomCamera.SpriteLeaser Sprites(PlayerGraphics graphics) => new RoomCamera.SpriteLeaser(graphics, new RoomCamera());

    protected static void Draw(PlayerGraphics graphics, RoomCamera.SpriteLeaser sprites)
    {
        graphics.Update();
        graphics.DrawSprites(sprites, new RoomCamera(), 1f, Vector2.zero);
    }

    /// <summary>
    /// Gives zero when the named field holds no delegate.
    /// </summary>
    protected static int Subscribers(Type hooks, string name) =>
        (hooks.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) as Delegate)?.GetInvocationList().Length ?? 0;

    // Takes a template's hooks off every player's graphics again.
    protected static void Unhook(object template)
    {
        foreach (FieldInfo field in typeof(On.PlayerGraphics).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            Delegate hooks = field.GetValue(null) as Delegate;
            // Removing from hooks leaves this invocation list unchanged, so the loop stays valid,
            // and hooks may end up null.
            foreach (Delegate hook in hooks?.GetInvocationList() ?? new Delegate[0])
                if (hook.Target == template) hooks = Delegate.Remove(hooks, hook);
            field.SetValue(null, hooks);
        }
    }
}
