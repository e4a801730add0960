/*
 * Takes over the update of ZapCoil and ElectricDeath objects with two handlers installed by Hook,
 * and neither handler calls orig. Each one walks the room's physical objects chunk by chunk and
 * zaps, pushes, damages or kills them. A Player for whom Plugin.IsML yields true is left out of
 * the harm and is only pushed. The rest of each handler drives sound, flicker, colour and power
 * from fields on the object being updated.
 */
using System;
using On;
using MonoMod.RuntimeDetour;
using MoreSlugcats;
using RWCustom;
using UnityEngine;
using SlugTemplate;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

namespace MLCat
{
    public class ElectricImmunity : UpdatableAndDeletable
    {
        public ElectricImmunity()
        {
        }
        /// <summary>
        /// Must run to install both handlers, which are instance methods of this object.
        /// </summary>
        public void Hook()
        {
            On.ZapCoil.Update += new On.ZapCoil.hook_Update(this.ZapCoil_Disco);
            On.ElectricDeath.Update += new On.ElectricDeath.hook_Update(this.Happy_Underhang);
        }
        /// <summary>
        /// Acts on self, the ElectricDeath being updated. With Intensity at 0 it returns early,
        /// leaving sound, sin, colour and sparks as they were.
        /// </summary>
        private void Happy_Underhang(On.ElectricDeath.orig_Update orig, ElectricDeath self, bool eu)
        {
            base.Update(eu);
            if (self.Intensity == 0f)
            {
                return;
            }
            // Each sound loop is created on the first update with volume 0, and it is only updated
            // and given a volume from the next update on.
            if (self.soundLoop == null)
            {
                self.soundLoop = new DisembodiedDynamicSoundLoop(self);
                self.soundLoop.sound = SoundID.Death_Lightning_Heavy_Lightning_LOOP;
                self.soundLoop.Volume = 0f;
            }
            else
            {
                self.soundLoop.Update();
                self.soundLoop.Volume = self.Intensity;
            }
            if (self.soundLoop2 == null)
            {
                self.soundLoop2 = new DisembodiedDynamicSoundLoop(self);
                self.soundLoop2.sound = SoundID.Death_Lightning_Early_Sizzle_LOOP;
                self.soundLoop2.Volume = 0f;
            }
            else
            {
                self.soundLoop2.Update();
                // The sizzle follows a wave on sin and fades as intensity nears 1. At 0.5 the fade
                // term 0.5^8 is about 0.004, so the volume swings between 0 and about 0.93, and at
                // 1 the sizzle is silent.
                self.soundLoop2.Volume = Mathf.Pow(self.Intensity, 0.1f) * Mathf.Lerp(0.5f + 0.5f * Mathf.Sin(self.sin * 3.1415927f * 2f), 0f, Mathf.Pow(self.Intensity, 8f));
            }
            self.lastSin = self.sin;
            // sin grows by a tenth of the intensity per update, so at full intensity the wave
            // above completes a cycle every 10 updates.
            self.sin += self.Intensity * 0.1f;
            // The spontaneous spark chance grows with room area from 1000 to 9120 tiles and is
            // multiplied by intensity. A 48 by 35 room has 1680 tiles, which gives about 0.084 ×
            // Intensity per update. It also needs wall tiles near by and a viewed room.
            if (self.closeToWallTiles != null && self.closeToWallTiles.Count > 0 && self.room.BeingViewed && Random.value < Mathf.InverseLerp(1000f, 9120f, (float)(self.room.TileWidth * self.room.TileHeight)) * self.Intensity)
            {
                IntVector2 intVector = self.closeToWallTiles[UnityEngine.Random.Range(0, self.closeToWallTiles.Count)];
                Vector2 vector = self.room.MiddleOfTile(intVector) + new Vector2(Mathf.Lerp(-10f, 10f, UnityEngine.Random.value), Mathf.Lerp(-10f, 10f, UnityEngine.Random.value));
                float num = UnityEngine.Random.value * self.Intensity;
                // The flash is added only when ViewedByAnyCamera passes with a margin of 50. The
                // sound plays either way, at the flash strength num.
                if (self.room.ViewedByAnyCamera(vector, 50f))
                {
                    self.room.AddObject(new ElectricDeath.SparkFlash(vector, num));
                }
                self.room.PlaySound(SoundID.Death_Lightning_Spark_Spontaneous, vector, num, 1f);
            }
            for (int i = 1; i < self.flashes.Length; i++)
            {
                self.flashes[i].Update();
            }
            self.lastColor = self.color;
            // The colour moves up to 30% of the way toward getToColor each update. After that at
            // most one target component is re-rolled: x with chance 1/3, y with 2/9 and z with
            // 4/27, because each test runs only when the earlier ones fail.
            self.color = Vector3.Lerp(self.color, self.getToColor, Random.value * 0.3f);
            if (Random.value < 0.33333334f)
            {
                self.getToColor.x = Random.value;
            }
            else if (Random.value < 0.33333334f)
            {
                self.getToColor.y = Random.value;
            }
            else if (Random.value < 0.33333334f)
            {
                self.getToColor.z = Random.value;
            }
            // Object sparks need intensity above 0.5. LerpMap gives 0 at 0.5 and 0.5 at 1, and it
            // is used once for the whole pass and again per chunk. At 0.75 a chunk is therefore
            // hit with chance 0.25 × 0.25 on a given update.
            if (self.Intensity > 0.5f && Random.value < Custom.LerpMap(self.Intensity, 0.5f, 1f, 0f, 0.5f))
            {
                for (int j = 0; j < self.room.physicalObjects.Length; j++)
                {
                    for (int k = 0; k < self.room.physicalObjects[j].Count; k++)
                    {
                        for (int l = 0; l < self.room.physicalObjects[j][k].bodyChunks.Length; l++)
                        {
                            // A chunk qualifies when it touches terrain (non-zero ContactPoint) or
                            // is on a beam tile. With MoreSlugcats on, beams count only once
                            // preTimer is 0 or below.
                            if (Random.value < Custom.LerpMap(self.Intensity, 0.5f, 1f, 0f, 0.5f) && (self.room.physicalObjects[j][k].bodyChunks[l].ContactPoint.x != 0 || self.room.physicalObjects[j][k].bodyChunks[l].ContactPoint.y != 0 || (self.room.GetTile(self.room.physicalObjects[j][k].bodyChunks[l].pos).AnyBeam && (!ModManager.MSC || self.cycle.preTimer <= 0))))
                            {
                                float num2 = Mathf.Pow(UnityEngine.Random.value, 0.9f) * Mathf.InverseLerp(0.5f, 1f, self.Intensity);
                                self.room.AddObject(new ElectricDeath.SparkFlash(self.room.physicalObjects[j][k].bodyChunks[l].pos + self.room.physicalObjects[j][k].bodyChunks[l].rad * self.room.physicalObjects[j][k].bodyChunks[l].ContactPoint.ToVector2(), Mathf.Pow(num2, 0.5f)));
                                // The push points away from the contact side, with a random unit
                                // vector mixed in, and is scaled by 22 × num2 / mass. A chunk of
                                // mass 0.5 with num2 0.5 gains 22 speed.
                                Vector2 a = -(self.room.physicalObjects[j][k].bodyChunks[l].ContactPoint.ToVector2() + Custom.RNV()).normalized;
                                a *= 22f * num2 / self.room.physicalObjects[j][k].bodyChunks[l].mass;
                                self.room.physicalObjects[j][k].bodyChunks[l].vel += a;
                                self.room.PlaySound(SoundID.Death_Lightning_Spark_Object, self.room.physicalObjects[j][k].bodyChunks[l].pos, num2, 1f);
                                if (self.room.physicalObjects[j][k] is Creature)
                                {
                                    // Damage is 1.8 × num2. It is zero while MoreSlugcats'
                                    // preTimer runs, but the later MMF rule wins over that: once
                                    // TimeUntilRain is -1500 or lower at intensity 0.5 or more,
                                    // damage is a fresh roll up to 2. Stun is num2 × 40.
                                    float num3 = num2 * 1.8f;
                                    if (ModManager.MSC && self.cycle.preTimer > 0)
                                    {
                                        num3 = 0f;
                                    }
                                    if (ModManager.MMF && self.cycle.TimeUntilRain <= -1500 && self.Intensity >= 0.5f)
                                    {
                                        num3 = Mathf.Pow(UnityEngine.Random.value, 0.9f) * 2f;
                                    }
                                    // A chunk of this character is pushed but not hurt; the update
                                    // goes on to the next chunk.
                                    if ((self.room.physicalObjects[j][k] as Player) != null && Plugin.IsML.TryGet(self.room.physicalObjects[j][k] as Player, out bool ML) && ML)
                                    {
                                        continue;
                                    }
                                    (self.room.physicalObjects[j][k] as Creature).Violence(null, null, self.room.physicalObjects[j][k].bodyChunks[l], null, Creature.DamageType.Electric, num3, num2 * 40f);
                                }
                                // An electric spear with no charge is recharged, and one that
                                // still holds charge short-circuits.
                                if (ModManager.MSC && self.room.physicalObjects[j][k] is MoreSlugcats.ElectricSpear)
                                {
                                    if ((self.room.physicalObjects[j][k] as MoreSlugcats.ElectricSpear).abstractSpear.electricCharge == 0)
                                    {
                                        (self.room.physicalObjects[j][k] as MoreSlugcats.ElectricSpear).Recharge();
                                    }
                                    else
                                    {
                                        (self.room.physicalObjects[j][k] as MoreSlugcats.ElectricSpear).ExplosiveShortCircuit();
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Handles contact zaps first, then sound, disruption, flicker and power state, all kept on
        /// the coil's own fields.
        /// </summary>
        private void ZapCoil_Disco(On.ZapCoil.orig_Update orig, ZapCoil self, bool eu)
        {
            base.Update(eu);
            self.soundLoop.Update();
            self.disruptedLoop.Update();
            if (self.turnedOn > 0.5f)
            {
                for (int i = 0; i < self.room.physicalObjects.Length; i++)
                {
                    for (int j = 0; j < self.room.physicalObjects[i].Count; j++)
                    {
                        for (int k = 0; k < self.room.physicalObjects[i][j].bodyChunks.Length; k++)
                        {
                            // Zaps need turnedOn above 0.5. A horizontal coil acts on chunks with
                            // a vertical contact and a vertical coil on chunks with a sideways
                            // contact. The point 30 beyond the chunk's edge in the contact
                            // direction must lie inside the coil's rectangle.
                            if ((self.horizontalAlignment && self.room.physicalObjects[i][j].bodyChunks[k].ContactPoint.y != 0) || (!self.horizontalAlignment && self.room.physicalObjects[i][j].bodyChunks[k].ContactPoint.x != 0))
                            {
                                Vector2 vector = self.room.physicalObjects[i][j].bodyChunks[k].ContactPoint.ToVector2();
                                Vector2 p = self.room.physicalObjects[i][j].bodyChunks[k].pos + vector * (self.room.physicalObjects[i][j].bodyChunks[k].rad + 30f);
                                if (self.GetFloatRect.Vector2Inside(p))
                                {
                                    // The zap sits on the chunk's surface at the contact side. The
                                    // chunk is pushed away from it by 6 plus up to 1 of random
                                    // speed, divided by its mass.
                                    self.TriggerZap(self.room.physicalObjects[i][j].bodyChunks[k].pos + vector * self.room.physicalObjects[i][j].bodyChunks[k].rad, self.room.physicalObjects[i][j].bodyChunks[k].rad);
                                    self.room.physicalObjects[i][j].bodyChunks[k].vel -= (vector * 6f + Custom.RNV() * UnityEngine.Random.value) / self.room.physicalObjects[i][j].bodyChunks[k].mass;
                                    if (self.room.physicalObjects[i][j] is Creature)
                                    {
                                        // This character is spared; the update goes on to the next
                                        // chunk.
                                        if ((self.room.physicalObjects[i][j] as Player) != null && Plugin.IsML.TryGet(self.room.physicalObjects[i][j] as Player, out bool ML) && ML)
                                        {
                                            continue;
                                        }
                                        (self.room.physicalObjects[i][j] as Creature).Die();
                                    }
                                    // Here a spear is recharged whatever its charge, and it never
                                    // short-circuits.
                                    if (ModManager.MSC && self.room.physicalObjects[i][j] is MoreSlugcats.ElectricSpear)
                                    {
                                        (self.room.physicalObjects[i][j] as MoreSlugcats.ElectricSpear).Recharge();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            self.lastTurnedOn = self.turnedOn;
            // Each update has a 0.5% chance to raise disruption to a random value. Disruption then
            // decays by between 1/300 and 1/70, never below 0, and smoothDisruption closes 20% of
            // the gap to it.
            if (UnityEngine.Random.value < 0.005f)
            {
                self.disruption = UnityEngine.Mathf.Max(self.disruption, UnityEngine.Random.value);
            }
            self.disruption = UnityEngine.Mathf.Max(0f, self.disruption - 1f / UnityEngine.Mathf.Lerp(70f, 300f, UnityEngine.Random.value));
            self.smoothDisruption = UnityEngine.Mathf.Lerp(self.smoothDisruption, self.disruption, 0.2f);
            // value maps smoothDisruption from 0.1 to 1 onto 0 to 1 and cross-fades the two loops.
            // At 0.55 it is 0.5, which gives the normal loop half of turnedOn and the disrupted
            // loop half of turnedOn to the power 0.2.
            float value = UnityEngine.Mathf.InverseLerp(0.1f, 1f, self.smoothDisruption);
            self.soundLoop.Volume = (1f - value) * self.turnedOn;
            self.disruptedLoop.Volume = value * UnityEngine.Mathf.Pow(self.turnedOn, 0.2f);

            // Per flicker row, column 1 keeps the last value, and column 3 random-walks by up to
            // 0.1 within 0 to 1. Column 2 is a phase whose period runs from 70 updates at column 3
            // = 0 down to 20 at 1. Column 0 is 0.5 plus a wave and noise scaled by
            // smoothDisruption, so with no disruption it stays at 0.5.
            for (int k = 0; k < self.flicker.GetLength(0); k++)
            {
                self.flicker[k, 1] = self.flicker[k, 0];
                self.flicker[k, 3] = UnityEngine.Mathf.Clamp(self.flicker[k, 3] + UnityEngine.Mathf.Lerp(-1f, 1f, UnityEngine.Random.value) / 10f, 0f, 1f);
                self.flicker[k, 2] += 1f / UnityEngine.Mathf.Lerp(70f, 20f, self.flicker[k, 3]);
                self.flicker[k, 0] = UnityEngine.Mathf.Clamp(0.5f + self.smoothDisruption * (UnityEngine.Mathf.Lerp(0.2f, 0.1f, self.flicker[k, 3]) * UnityEngine.Mathf.Sin(6.2831855f * self.flicker[k, 2]) + UnityEngine.Mathf.Lerp(-1f, 1f, UnityEngine.Random.value) / 20f), 0f, 1f);
            }


            // A blackout of 10 to 99 updates starts with chance disruption × 0.0025 per update,
            // because the integer Random.Range leaves out its upper bound.
            if (UnityEngine.Random.value < self.disruption && UnityEngine.Random.value < 0.0025f)
            {
                self.turnedOffCounter = UnityEngine.Random.Range(10, 100);
            }
            // Without power turnedOn drops 0.1 per update down to 0.
            if (!self.powered)
            {
                self.turnedOn = UnityEngine.Mathf.Max(0f, self.turnedOn - 0.1f);
            }
            if (self.turnedOffCounter > 0)
            {
                self.turnedOffCounter--;
                // During a blackout turnedOn is 0 on a coin flip, when a roll exceeds disruption
                // or without power, and otherwise it is random. With power it is then pulled
                // toward 1 by zapLit times a roll, and smoothDisruption is pinned at 1. Outside a
                // blackout a powered coil climbs by up to 1/30 per update to 1.
                if (UnityEngine.Random.value < 0.5f || UnityEngine.Random.value > self.disruption || !self.powered)
                {
                    self.turnedOn = 0f;
                }
                else
                {
                    self.turnedOn = UnityEngine.Random.value;
                }
                if (self.powered)
                {
                    self.turnedOn = UnityEngine.Mathf.Lerp(self.turnedOn, 1f, self.zapLit * UnityEngine.Random.value);
                }
                self.smoothDisruption = 1f;
            }
            else if (self.powered)
            {
                self.turnedOn = UnityEngine.Mathf.Min(self.turnedOn + UnityEngine.Random.value / 30f, 1f);
            }
            // zapLit fades by 0.1 per update down to 0.
            self.zapLit = UnityEngine.Mathf.Max(0f, self.zapLit - 0.1f);
            if (self.room.fullyLoaded)
            {
                // Once the room is fully loaded, disruption never falls below the room's gravity,
                // so at gravity 1 it stays at 1.
                self.disruption = UnityEngine.Mathf.Max(self.disruption, self.room.gravity);
            }
            if (self.room.roomSettings.GetEffectAmount(RoomSettings.RoomEffect.Type.BrokenZeroG) > 0f)
            {
                // The anti-gravity counts as settled only when its target is 1 and its progress
                // has reached 1. Until then disruption is forced to 1 and a powered coil loses
                // power with chance 0.2 per update. Once settled, an unpowered coil regains power
                // with chance 0.025 per update.
                bool flag2 = self.room.world.rainCycle.brokenAntiGrav.to == 1f && self.room.world.rainCycle.brokenAntiGrav.progress == 1f;
                if (!flag2)
                {
                    self.disruption = 1f;
                    if (self.powered && UnityEngine.Random.value < 0.2f)
                    {
                        self.powered = false;
                    }
                }
                if (flag2 && !self.powered && UnityEngine.Random.value < 0.025f)
                {
                    self.powered = true;
                }
            }
        }
    }
}
