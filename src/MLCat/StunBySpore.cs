using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Menu;
using RWCustom;
using UnityEngine;
using SlugBase.Features;
using SlugTemplate;
using SlugBase;
using SlugBase.DataTypes;
using BepInEx;

namespace MLCat
{
    /// <summary>
    /// Spore-cloud breathing effect for players whose feature is true. inspore holds each such
    /// player that a cloud reached since that player's last update; sporedrown is shared by all.
    /// </summary>
    public class StunBySpore
    {
        public int TimeStacker;
        public int sporedrown;
        public HashSet<Player> inspore = new HashSet<Player>();
        public PlayerFeature<bool> playerFeature;

        public StunBySpore(PlayerFeature<bool> playerFeature)
        {
            this.playerFeature = playerFeature;
        }
        public void Hook()
        {
            On.SporeCloud.Update += SporeCloud_Update;
            On.Player.Update += Player_Update;
        }

        private void SporeCloud_Update(On.SporeCloud.orig_Update orig, SporeCloud self, bool eu)
        {
            orig.Invoke(self, eu);
            foreach (AbstractCreature abstractCreature in self.room.abstractRoom.creatures)
            {
                if ( abstractCreature.realizedCreature != null)
                {
                    Creature creature = abstractCreature.realizedCreature;
                    if (creature is Player && playerFeature.TryGet((Player)creature, out var value) && value)
                    {
                        // The reach is the cloud radius plus the body chunk radius plus a margin
                        // of 20.
                        if (Custom.DistLess(creature.mainBodyChunk.pos, self.pos, self.rad + creature.mainBodyChunk.rad +20f))
                        {
                            sporedrown = 10;
                            inspore.Add((Player)creature);
                        }
                    }
                }
            }
        }
        
        private void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            if (playerFeature.TryGet(self, out var value) && value)
            {
                if (inspore.Remove(self))
                {
                    // Lungs lose one unit per update that follows a cloud's reach, after the
                    // normal update has run.
                    self.airInLungs--;
                }
            }
        }
    }
}
