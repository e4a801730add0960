/*
 * Each Update sets one player's body mode to ceiling or back-wall climbing from input, tiles and
 * climb options, and overwrites every body chunk's velocity while climbing; it keeps no state but
 * the player.
 */
using SlugTemplate;
using UnityEngine;

namespace MLCat
{
    /// <summary>
    /// Per-player ceiling and back-wall climbing, advanced once per call to Update.
    /// </summary>
    public class WallClimb
    {
        public Player self;
        private const float ClimbSpeed = 3f;

        public WallClimb(Player player)
        {
            self = player;
        }
        public void Update()
        {
            if (self.room == null)
            {
                return;
            }
            // The tile just above the head must be solid to hang from it.
            bool ceilingAbove = self.room.GetTile(self.bodyChunks[0].pos + new Vector2(0f, 20f)).Solid;
            // This is checked first, so ceiling climbing wins when the back-wall test would also
            // pass; it needs the option on, up held, and no swimming or zero-g mode.
            if (Plugin.option.cfgceilingclimb.Value && ceilingAbove && self.input[0].y > 0 && self.bodyMode != Player.BodyModeIndex.Swimming && self.bodyMode != Player.BodyModeIndex.ZeroG)
            {
                self.bodyMode = MantisEnum.CeilingClimb;
                foreach (BodyChunk chunk in self.bodyChunks)
                {
                    chunk.vel = new Vector2(ClimbSpeed * self.input[0].x, 0f);
                }
            }
            else if (Input.GetKey(ClimbKey()) && self.room.GetTile(self.mainBodyChunk.pos).wallbehind)
            {
                self.bodyMode = MantisEnum.BackWallClimb;
                foreach (BodyChunk chunk in self.bodyChunks)
                {
                    // Diagonals are not normalized: input (1, 1) gives (3, 3), a speed near 4.24.
                    chunk.vel = ClimbSpeed * new Vector2(self.input[0].x, self.input[0].y);
                }
            }
            else if (self.bodyMode == MantisEnum.CeilingClimb || self.bodyMode == MantisEnum.BackWallClimb)
            {
                self.bodyMode = Player.BodyModeIndex.Default;
            }
        }

        private KeyCode ClimbKey()
        {
            // Players 1 to 3 use keys 2 to 4; any other number uses key 1.
            switch (self.playerState.playerNumber)
            {
                case 1: return Plugin.option.cfgclimbkey2.Value;
                case 2: return Plugin.option.cfgclimbkey3.Value;
                case 3: return Plugin.option.cfgclimbkey4.Value;
                default: return Plugin.option.cfgclimbkey1.Value;
            }
        }
    }
}
