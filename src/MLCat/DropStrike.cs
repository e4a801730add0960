/*
 * Gives the player moves that run on stored energy, all read in Update: an underwater discharge, a
 * zero-gravity dash, an upward air jump and a downward electric strike. Energy refills by one per
 * update up to 1000, and each move takes its cost from it. Two of the costs come from the config,
 * and the discharge always costs 500. TimeStacker times the water and zero-g cooldowns.
 * coyoteJumped allows one air jump until the player stands, climbs or sticks. onStrike keeps the
 * dive's hit test running until it hits or the player can jump again. Spark bursts around the body
 * grow with the energy stored.
 */
using BepInEx;
using System;
using System.Linq;
using System.Security.Permissions;
using UnityEngine;
using RWCustom;
using MonoMod.RuntimeDetour;
using SlugBase.Features;
using static SlugBase.Features.FeatureTypes;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using MoreSlugcats;
using System.Runtime.CompilerServices;
using SlugBase;
using static SlugTemplate.Plugin;
using SlugTemplate;

namespace MLCat
{
    public class DropStrike : MonoBehaviour
    {
        public Player self;
        /// <summary>
        /// Set when a dive starts, and while it is set each update looks for a creature to hit. It
        /// clears on a hit or when canJump turns positive.
        /// </summary>
        public bool onStrike;
        /// <summary>
        /// Blocks a second upward air jump. Update clears it whenever the feet are stuck or the
        /// body mode is standing, beam climbing, wall climbing or one of the two MantisEnum climb
        /// modes.
        /// </summary>
        public bool coyoteJumped;
        /// <summary>
        /// Seconds summed from Time.deltaTime while swimming or in zero gravity. The discharge
        /// needs 5 and the dash needs 1. Only a move that fires resets it, so stacked time is kept
        /// between uses and shared by both.
        /// </summary>
        public float TimeStacker;
        public void Hook()//原本以为会用
        {
        }
        /// <summary>
        /// Starts full, and 1000 is also the refill cap.
        /// </summary>
        public int Energy = 1000;
        public DropStrike(Player player)
        {
            self = player;
        }
        /// <summary>
        /// With no room it returns at once, so neither the refill nor any move happens.
        /// </summary>
        public void Update()
        {
            if (self.room == null)
            {
                return;
            }
            if (Energy < 1000)
            {
                Energy += (1);
            }

            // The larger configured cost marks full readiness and the smaller marks the first
            // affordable move. With jump 400 and strike 300, energy 350 gives the small sparks at
            // 50% per update, 400 or more gives the larger ones at 80%, and below 300 there are
            // none.
            int jumpCost = Mathf.Max(Plugin.option.cfgjumpenergy.Value, Plugin.option.cfgstrikeenergy.Value);
            int rushCost = Mathf.Min(Plugin.option.cfgjumpenergy.Value, Plugin.option.cfgstrikeenergy.Value);
            if (Energy >= rushCost && Energy < jumpCost)
            {
                if (UnityEngine.Random.value < 0.5f)
                {
                    self.room.AddObject(new Spark(self.mainBodyChunk.pos, Custom.RNV(), new Color(0.11764706f, 0.78431374f, 1f), null, 4, 8));
                }
            }
            else if (Energy >= jumpCost)
            {
                if (UnityEngine.Random.value < 0.8f)
                {
                    self.room.AddObject(new Spark(self.mainBodyChunk.pos, 4f * Custom.RNV(), new UnityEngine.Color(0, 1f, 1f), null, 8, 14));
                }
            }

            // Despite its name this only tests that canJump is 0. The air moves below need that,
            // and the same counter going positive ends a strike.
            bool isNotSwimming = self.canJump == 0;
            // The full form needs wantToJump together with the pckp input, and the simplified form
            // needs only wantToJump. The config picks which form drives the zero-g and air moves,
            // but the underwater discharge always uses the full form.
            bool isWantJump = (self.wantToJump > 0) && self.input[0].pckp;

            bool isSimplifiedJump = (self.wantToJump > 0);

            bool isInZeroG = self.bodyMode == Player.BodyModeIndex.ZeroG;

            bool simplifiedRush = Plugin.option.cfgsimplifiedrush.Value;

            bool isDoingJump;
            if (simplifiedRush)
            {
                isDoingJump = isSimplifiedJump;
            }
            else
            {
                isDoingJump = isWantJump;
            }


            if (self.feetStuckPos != null || self.bodyMode == Player.BodyModeIndex.ClimbingOnBeam || self.bodyMode == Player.BodyModeIndex.WallClimb || self.bodyMode == Player.BodyModeIndex.Stand || self.bodyMode == MantisEnum.CeilingClimb || self.bodyMode == MantisEnum.BackWallClimb)
            {
                coyoteJumped = false;
            }

            // Only one branch runs per update: swimming, then zero gravity, then the rest. The
            // last test is always true when it is reached.
            if (self.bodyMode == Player.BodyModeIndex.Swimming)
            {
                TimeStacker += Time.deltaTime;
                if (TimeStacker >= 5f)
                {
                    // Needs 5 stacked seconds, the full jump input and 500 energy. The body mode
                    // is set to Default and velocity becomes ten times the input, so input (1, -1)
                    // gives (10, -10).
                    if (isWantJump && Energy >= 500)
                    {

                        Energy -= 500;

                        TimeStacker = 0f;
                        self.bodyMode = Player.BodyModeIndex.Default;
                        self.mainBodyChunk.vel.y = 10 * self.input[0].y;
                        self.mainBodyChunk.vel.x = 10 * self.input[0].x;
                        self.room.AddObject(new Explosion.ExplosionSmoke(self.mainBodyChunk.pos, Custom.RNV() * 2f * UnityEngine.Random.value, 1f));
                        self.room.AddObject(new CyanSpark(self.mainBodyChunk.pos, 1.1f));

                        self.room.PlaySound(SoundID.Fire_Spear_Explode, 0.5f, 0.3f, 2f);
                        self.room.PlaySound(SoundID.Zapper_Zap, 0.5f, 0.6f, 1f);
                        UnityEngine.Debug.Log("Underwater discharge!");

                        // A creature is hit once, at its first body chunk within 100 of the
                        // player.
                        foreach (var abscrea in self.room.abstractRoom.creatures)
                        {
                            if (abscrea != null)
                            {
                                var crea = abscrea.realizedCreature;
                                if (crea != null && !crea.dead && !(crea is Player))
                                {
                                    foreach (BodyChunk x in crea.bodyChunks)
                                    {
                                        if (Custom.DistLess(self.mainBodyChunk.pos, x.pos, 100f))
                                        {
                                            // Electric hit for damage 5, with stun from 250 to 299
                                            // because the integer Random.Range leaves out its
                                            // upper bound. The sideways push is from -5 to 4, and
                                            // the vertical push is a fifth of the player's
                                            // vertical speed.
                                            crea.Violence(self.mainBodyChunk, new Vector2?(new Vector2((float)Random.Range(-5, 5), 0.2f * self.mainBodyChunk.vel.y)), crea.mainBodyChunk, null, Creature.DamageType.Electric, 5f, (float)Random.Range(250, 300));
                                            self.room.AddObject(new CyanSpark(self.mainBodyChunk.pos, 0.5f));
                                            self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, crea.mainBodyChunk);
                                            self.room.AddObject(new CreatureSpasmer(crea, true, crea.stun));
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            else if (isInZeroG)
            {

                TimeStacker += Time.deltaTime;
                // One-second cooldown, and no dash during the ZeroGPoleGrab animation. The dash
                // sets velocity to twenty times the input, so holding right and up gives (20, 20).
                if (TimeStacker >= 1f)
                {


                    if (isDoingJump && self.animation != Player.AnimationIndex.ZeroGPoleGrab && Energy >= Plugin.option.cfgjumpenergy.Value)
                    {


                        Energy -= Plugin.option.cfgjumpenergy.Value;


                        TimeStacker = 0f;
                        self.bodyMode = Player.BodyModeIndex.Default;
                        self.mainBodyChunk.vel.y = 20 * self.input[0].y;
                        self.mainBodyChunk.vel.x = 20 * self.input[0].x;
                        self.room.AddObject(new Explosion.ExplosionSmoke(self.mainBodyChunk.pos, Custom.RNV() * 2f * UnityEngine.Random.value, 1f));
                        self.room.AddObject(new CyanSpark(self.mainBodyChunk.pos, 0.7f));

                        self.room.PlaySound(SoundID.Fire_Spear_Explode, 0.5f, 0.3f, 2f);
                        self.room.PlaySound(SoundID.Zapper_Zap, 0.5f, 0.6f, 1f);
                        UnityEngine.Debug.Log("Coyotejumped!");
                    }
                }



            }

            else if (!isInZeroG)
            {
                // Gated by the smaller cost so that either move can be tried, and each move then
                // checks its own cost. With up held only the jump can fire, and otherwise only the
                // strike can.
                if (isNotSwimming && isDoingJump && Energy >= rushCost)//jump!
                {


                    if (self.input[0].y > 0 && !coyoteJumped && Energy >= Plugin.option.cfgjumpenergy.Value)
                    {
                        Energy -= Plugin.option.cfgjumpenergy.Value;

                        coyoteJumped = true;
                        self.bodyMode = Player.BodyModeIndex.Default;

                        // With a sideways input the jump is 15 per unit sideways and 20 up.
                        // Straight up it is 30 up, and horizontal speed is left as it was.
                        if (self.input[0].x != 0)
                        {
                            self.mainBodyChunk.vel.y = 20 * self.input[0].y;
                            self.mainBodyChunk.vel.x = 15 * self.input[0].x;
                        }
                        else
                        {
                            self.mainBodyChunk.vel.y = 30 * self.input[0].y;

                        }
                        self.room.AddObject(new Explosion.ExplosionSmoke(self.mainBodyChunk.pos, Custom.RNV() * 2f * UnityEngine.Random.value, 1f));
                        self.room.AddObject(new CyanSpark(self.mainBodyChunk.pos, 0.7f));

                        self.room.PlaySound(SoundID.Fire_Spear_Explode, 0.5f, 0.4f, 2f);
                        self.room.PlaySound(SoundID.Zapper_Zap, 0.5f, 0.4f, 1f);
                        UnityEngine.Debug.Log("Coyotejumped!");
                    }




                    //this is the downward rush.
                    if (self.input[0].y <= 0 && !onStrike && Energy >= Plugin.option.cfgstrikeenergy.Value)
                    {
                        // The dive fires when input y is 0 or below and no strike is running, so a
                        // neutral stick also dives.
                        Energy -= Plugin.option.cfgstrikeenergy.Value;



                        onStrike = true;
                        // Zero custom gravity and a vertical speed of -30 start the dive straight
                        // down at the speed the hit test demands. Chunk 0 keeps its horizontal
                        // speed, and chunk 1 gets the same velocity.
                        self.customPlayerGravity = 0f;
                        self.bodyMode = Player.BodyModeIndex.Default;
                        self.bodyChunks[0].vel.y = -30f;
                        self.bodyChunks[1].vel = self.bodyChunks[0].vel;

                        self.room.AddObject(new Explosion.ExplosionSmoke(self.mainBodyChunk.pos, Custom.RNV() * 2f * UnityEngine.Random.value, 1f));
                        self.room.AddObject(new CyanSpark(self.mainBodyChunk.pos, 0.7f));

                        self.room.PlaySound(SoundID.Fire_Spear_Explode, 0.5f, 0.3f, 2f);
                        self.room.PlaySound(SoundID.Zapper_Zap, 0.5f, 0.6f, 1f);
                        UnityEngine.Debug.Log("Striked!");
                    }
                }

                //STRIKE!!!



                if (onStrike == true)
                {
                    foreach (var abscrea in self.room.abstractRoom.creatures) //same as the jellyfish_stun.
                    {
                        if (abscrea != null)
                        {
                            var crea = abscrea.realizedCreature;
                            if (crea != null && !crea.dead && !(crea is Player))
                            {
                                foreach (BodyChunk x in crea.bodyChunks)
                                {
                                    // Only a close chunk with a relative speed of at least 30
                                    // counts as a hit, so a slowed dive does not strike, and only
                                    // the first hit counts.
                                    if (onStrike && Custom.DistLess(self.mainBodyChunk.pos, x.pos, 60f) && (self.mainBodyChunk.vel - x.vel).magnitude >= 30)
                                    {
                                        // Above 0.2 health the creature takes damage, at 0.2 or
                                        // below it is killed outright; a creature whose state holds
                                        // no health counts as above.
                                        float health = ((crea.State) as HealthState)?.health ?? 1f; //do not hit those has low health.
                                        if (health > 0.2f)
                                        {
                                            crea.Violence(self.mainBodyChunk, new Vector2?(new Vector2((float)Random.Range(-5, 5), 0.2f * self.mainBodyChunk.vel.y)), crea.mainBodyChunk, null, Creature.DamageType.Electric, Plugin.option.cfgstrikedmg.Value, (float)Random.Range(250, 300));
                                            self.room.AddObject(new CyanSpark(self.mainBodyChunk.pos, 0.5f));
                                            self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, crea.mainBodyChunk);
                                            self.room.AddObject(new CreatureSpasmer(crea, true, crea.stun));
                                            // Kill credit goes to this player whether the creature
                                            // is damaged or killed.
                                            crea.SetKillTag(self.abstractCreature);
                                            // Clearing the flag ends the strike, so no later chunk
                                            // or creature is hit.
                                            onStrike = false;
                                        }
                                        else
                                        {
                                            crea.Die();
                                            crea.SetKillTag(self.abstractCreature);
                                            self.room.AddObject(new CyanSpark(self.mainBodyChunk.pos, 0.5f));
                                            self.room.PlaySound(SoundID.Jelly_Fish_Tentacle_Stun, crea.mainBodyChunk);
                                            self.room.AddObject(new CreatureSpasmer(crea, true, crea.stun));
                                            onStrike = false;
                                        }
                                    }
                                }
                            }
                        }



                    }

                }

                // Placed after the hit test, so a dive can still hit on the update where the
                // player touches down.
                if (self.canJump > 0)
                {
                    onStrike = false;
                }
            }




        }
    }
}
