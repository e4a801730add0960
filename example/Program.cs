// The host's part: loads the mod as BepInEx does, runs the game's mods init, starts a session as MLCat
// and runs one frame a line of standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SlugTemplate;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Host.Start(Assembly.Load("MLCat"), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mod"));
        Room room = Host.NewRoom("MLCat");
        Player player = Host.AddPlayer(room, "MLCat", new Vector2(500f, 300f));
        PlayerGraphics graphics = new PlayerGraphics(player);
        RoomCamera camera = new RoomCamera();
        // Building the leaser runs InitiateSprites and ApplyPalette, so the sprites read after
        // each frame exist before the first line.
        RoomCamera.SpriteLeaser leaser = new RoomCamera.SpriteLeaser(graphics, camera);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace and blanks are dropped; a blank line gives
            // no words, so no input, standing and full gravity.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            bool Has(string word) => words.Contains(word);
            player.input[0] = new Player.InputPackage
            {
                x = (Has("right") ? 1 : 0) - (Has("left") ? 1 : 0),
                y = (Has("up") ? 1 : 0) - (Has("down") ? 1 : 0),
                jmp = Has("jump"),
                pckp = Has("pickup")
            };
            player.wantToJump = Has("jump") ? 5 : 0;
            player.canJump = Has("air") || Has("swim") || Has("zerog") ? 0 : 5;
            // The first match wins: "swim zerog" gives Swimming, though zerog still turns gravity
            // off below.
            player.bodyMode = Has("swim") ? Player.BodyModeIndex.Swimming : Has("zerog") ? Player.BodyModeIndex.ZeroG
                : Has("air") ? Player.BodyModeIndex.Default : Player.BodyModeIndex.Stand;
            room.gravity = Has("zerog") ? 0f : 1f;
            room.darkness = Has("dark") ? 1f : 0f;
            // This tile, 20 units above the head chunk, is the one WallClimb tests for a ceiling,
            // and it is set to the flag on every line.
            room.GetTile(player.bodyChunks[0].pos + new Vector2(0f, 20f)).Solid = Has("ceiling");
            room.GetTile(player.mainBodyChunk.pos).wallbehind = Has("wall");
            // The climb key stays held across lines until one arrives without climbkey.
            if (Has("climbkey")) Input.held.Add(Plugin.option.cfgclimbkey1.Value);
            else Input.held.Remove(Plugin.option.cfgclimbkey1.Value);

            // Updating the room before the graphics lets the draw show this frame's state.
            room.Update();
            graphics.Update();
            graphics.DrawSprites(leaser, camera, 1f, Vector2.zero);

            // A player absent from a table leaves null, printed as blank energy and glow off.
            Plugin.dropStrike.TryGetValue(player, out MLCat.DropStrike strike);
            Plugin.modules.TryGetValue(player, out MLCat.MLModule module);
            Console.WriteLine($"{line,-24} | {player.bodyMode,-13} vel {player.mainBodyChunk.vel} energy {strike?.Energy} glow {(module?.cyanGlow != null ? "on" : "off")}"
                + $" | head {leaser.sprites[3].element.name} face {leaser.sprites[9].element.name} arm {leaser.sprites[5].element.name}");
        }
    }
}
