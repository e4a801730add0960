/*
 * Keeps per-player state for a slugcat and runs three behaviours each time ModuleUpdate is called:
 * a cyan light that follows the player in dark spots, recharging of empty electric spears held by
 * players of the MLStats class, and a small brake on fast falls outside zero gravity. Of these,
 * only the light carries state between calls, held in cyanGlow.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Menu;
using MoreSlugcats;
using RWCustom;
using UnityEngine;
using SlugTemplate;
using Mono.Cecil.Cil;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using static MLCat.MantisEnum;
using static Mono.Cecil.Cil.Instruction;

namespace MLCat
{
    public class MLModule
    {
        public readonly bool IsMantis;
        public LightSource cyanGlow;
        public Player self;
        public Centipede centipede;
        public bool onStrike = false;

        public DropStrike dropStrike;
        public bool coyoteJumped = false;
        public float TimeStacker;
        public MLModule(Player player)
        {
            IsMantis = Plugin.IsML.TryGet(player, out IsMantis);
            self = player;
        }


        public void ModuleUpdate()
        {
            AddCyanGlow();
            RechargeSpear();
            SlowFalling();
        }


        public void AddCyanGlow()
        {
            if (self == null || self.room == null) { }
            else if (self.Consious && self.abstractCreature.pos != null && !(self.sleepCurlUp > 0f))
            {
                // The light is made with requireUpKeep, so setting stayAlive on every call is what
                // keeps it in the room.
                if (cyanGlow != null)
                {
                    cyanGlow.stayAlive = true;
                    cyanGlow.setPos = new Vector2?(self.mainBodyChunk.pos);
                    // Once the light is deleted or the spot has no darkness, the reference is
                    // dropped and the light is no longer upkept; a later call in a dark spot makes
                    // a fresh one.
                    bool flag = cyanGlow.slatedForDeletetion || self.room.Darkness(self.mainBodyChunk.pos) == 0f;
                    if (flag)
                    {
                        cyanGlow = null;
                    }
                }
                else if (self.room.Darkness(self.mainBodyChunk.pos) > 0f)
                {
                    UnityEngine.Debug.Log("Creating light...");
                    cyanGlow = new LightSource(self.mainBodyChunk.pos, false, Color.cyan, self);
                    cyanGlow.requireUpKeep = true;
                    // The radius is read from the cfgglow option only when a light is made, so a
                    // changed setting shows on the next light.
                    cyanGlow.setRad = new float?((float)Plugin.option.cfgglow.Value);
                    cyanGlow.setAlpha = new float?(1f);
                    self.room.AddObject(cyanGlow);
                }
            }
            else
            {
                cyanGlow = null;
            }
        }
        public void RechargeSpear()
        {
            if (self.room == null || self.room.updateList.Count == 0) return;
            foreach (UpdatableAndDeletable updatableAndDeletable in self.room.updateList)
            {
                MoreSlugcats.ElectricSpear electricSpear = updatableAndDeletable as MoreSlugcats.ElectricSpear;
                if (electricSpear != null)
                {
                    for (int i = 0; i < electricSpear.grabbedBy.Count; i++)
                    {
                        // A spear is recharged only when its charge is zero or below and the
                        // grabber is a Player of the MLStats class.
                        if (electricSpear.grabbedBy[i].grabber is Player
                            && electricSpear.abstractSpear.electricCharge <= 0
                            && (electricSpear.grabbedBy[i].grabber as Player).SlugCatClass == Plugin.MLStats)
                        {
                            electricSpear.Recharge();
                        }
                    }
                }
            }
        }

        public void SlowFalling()
        {
            // While the body falls faster than 39 per update outside zero gravity, each call takes
            // one unit off the fall speed, so -45 becomes -44; this slows the fall but does not
            // clamp it.
            if (self.bodyMode !=  Player.BodyModeIndex.ZeroG && self.mainBodyChunk.vel.y < -39f)
            {
                self.mainBodyChunk.vel.y ++;
            }
        }
    }
}
