/*
 * Serves as the BepInEx entry point for the slugcat, wiring game hooks that change its movement,
 * grabbing, throwing, feeding, shock handling and climbing hands. ML_ctor gives each player whose
 * SlugBase IsML feature is true an MLModule, a DropStrike and a WallClimb in weak tables. The
 * Update hooks forward each frame to these. Other hooks check MLModule.IsMantis to switch rules on
 * and off. The PlayerGraphics constructor hook registers both hands of a mantis, and the
 * SlugcatHand hook then drives those hands while the body mode is CeilingClimb. Atlases and the
 * options menu are set up once at mod init.
 */
using BepInEx;
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using RWCustom;
using SlugBase.Features;
using SlugBase;
using MoreSlugcats;
using MLCat;



#pragma warning disable CS0618

namespace SlugTemplate
{
    [BepInPlugin(MOD_ID, "The Moonlight", "0.1.0")]
    public partial class Plugin : BaseUnityPlugin
    {

        /// <summary>
        /// The same id goes into the BepInPlugin attribute and into
        /// MachineConnector.SetRegisteredOI, so the options are tied to this plugin.
        /// </summary>
        private const string MOD_ID = "BelmeTix.MLCat";

        public static readonly string MLname = "MLCat";
        public static MLOption option;


        /// <summary>
        /// Read per player through SlugBase; ML_ctor and the Update hooks only act when it yields
        /// true.
        /// </summary>
        public static readonly PlayerFeature<bool> IsML = FeatureTypes.PlayerBool("MLCat/IsML");

        /// <summary>
        /// Compared with slugcatStats.name. This check is separate from IsML, so it selects by
        /// slugcat name, not by feature.
        /// </summary>
        public static readonly SlugcatStats.Name MLStats = new SlugcatStats.Name("MLCat");

        /// <summary>
        /// Filled only in ML_ctor. A player without entries falls through to the original behaviour
        /// in every hook that looks these tables up.
        /// </summary>
        public static ConditionalWeakTable<Player, MLModule> modules = new ConditionalWeakTable<Player, MLModule>();
        public static ConditionalWeakTable<Player, DropStrike> dropStrike = new ConditionalWeakTable<Player, DropStrike>();
        public static ConditionalWeakTable<Player, WallClimb> wallClimb = new ConditionalWeakTable<Player, WallClimb>();

        public static Plugin instance;
        public static DropStrike strikeInstance;
        public Vector2 goalPos;
        public Vector2 goalPos2;
        /// <summary>
        /// Built while the plugin itself is constructed; its hooks are only subscribed later, in
        /// OnEnable.
        /// </summary>
        private MLGraphics mLGraphics = new MLGraphics(strikeInstance);

        /// <summary>
        /// Filled together with _HandData in PlayerGraphics_ctor; the hand hook needs both entries
        /// to take over a hand.
        /// </summary>
        private static readonly ConditionalWeakTable<SlugcatHand, Player> _HandOwner = new ConditionalWeakTable<SlugcatHand, Player>();
        private static readonly ConditionalWeakTable<SlugcatHand, CeilingClimbHands> _HandData = new ConditionalWeakTable<SlugcatHand, CeilingClimbHands>();

        /// <summary>
        /// Used twice: as the distance the body must travel before a new grip, and as the forward
        /// reach of that grip along the input direction.
        /// </summary>
        private readonly float StepLength = 20f;
        private readonly float HandWidth = 10f;
        public int handFrame = 0;

        /// <summary>
        /// Ensures the atlases and options are set up only on the first OnModsInit, even if the
        /// event fires again.
        /// </summary>
        bool IsInit;
        public Plugin()
        {
            // The options object must exist before RainWorld_OnModsInit registers it.
            option = new MLOption();
            instance = this;
        }
        DMOracleHook dMOracleHook = new DMOracleHook();
        ElectricImmunity zapCoilImmunity = new ElectricImmunity();
        StunBySpore stunBySpore = new StunBySpore(IsML);

        public void OnEnable()
        {
            On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);
            On.RainWorld.OnModsInit += this.RainWorld_OnModsInit;
            On.Player.ctor += ML_ctor;

            // Each of these four handlers calls orig first, so the vanilla update has finished
            // before any of them does its own work.
            On.Player.Update += CyanGlow;
            On.Player.Update += ElectricRush;
            On.Player.Update += WallClimbUpdate;
            On.Player.Update += SpeedAdjustment;

            On.Player.Grabability += Player_Grabability;
            On.Player.IsCreatureLegalToHoldWithoutStun += Player_IsCreatureLegalToHoldWithoutStun;
            On.Player.MaulingUpdate += Player_MaulingUpdate;

            On.Centipede.Shock += Centipede_Immunity;
            On.Player.ThrowObject += Player_ThrowObject;

            On.PlayerGraphics.ctor += PlayerGraphics_ctor;
            On.SlugcatHand.EngageInMovement += SlugcatHand_EngageInMovement;

            zapCoilImmunity.Hook();
            stunBySpore.Hook();
            mLGraphics.Hook();
            // Values registered here are removed again in OnDisable.
            MantisEnum.RegisterValues();
        }

        public void OnDisable()
        {
            MantisEnum.UnregisterValues();
        }

        //A mantis holds the creatures it may hold unstunned in one hand.
        private Player.ObjectGrabability Player_Grabability(On.Player.orig_Grabability orig, Player self, PhysicalObject obj)
        {
            // The call goes back through the hooked IsCreatureLegalToHoldWithoutStun, so the
            // creature list below decides the result. For example, a mantis grabbing a Centipede
            // gets OneHand; any creature not on the list gets the original grabability.
            if (modules.TryGetValue(self, out MLModule module) && module.IsMantis && obj is Creature creature && self.IsCreatureLegalToHoldWithoutStun(creature))
            {
                return Player.ObjectGrabability.OneHand;
            }
            return orig(self, obj);
        }

        //On a ceiling the hands grip it, one step at a time.
        private bool SlugcatHand_EngageInMovement(On.SlugcatHand.orig_EngageInMovement orig, SlugcatHand self)
        {
            // Takes over only when the hand has both an owner and grip data and the owner is in
            // CeilingClimb body mode; every other hand moves as usual.
            if (_HandOwner.TryGetValue(self, out Player player) && _HandData.TryGetValue(self, out CeilingClimbHands hand) && player.bodyMode == MantisEnum.CeilingClimb)
            {
                Vector2 bodyPos = player.mainBodyChunk.pos;
                // A new grip is taken once the body has moved a step from where the last one was
                // taken, a step ahead in the direction of travel.
                if (hand.LastGrabPos == Vector2.zero || !Custom.DistLess(bodyPos, hand.LastGripBodyPos, StepLength))
                {
                    // Rain World tiles are 20 units, so the middle of the tile 20 units above the
                    // head chunk, minus 10, is that tile's lower edge, which the hand grips.
                    float ceilingY = player.room.MiddleOfTile(player.bodyChunks[0].pos + new Vector2(0f, 20f)).y - 10f;
                    hand.LastGrabPos = new Vector2(bodyPos.x + hand.Dir.x * HandWidth + player.input[0].x * StepLength, ceilingY);
                    hand.LastGripBodyPos = bodyPos;
                }
                self.mode = Limb.Mode.HuntAbsolutePosition;
                self.absoluteHuntPos = hand.LastGrabPos;
                return true;
            }
            return orig(self);
        }

        //Mantises can hold these creatures without stunning them.
        private bool Player_IsCreatureLegalToHoldWithoutStun(On.Player.orig_IsCreatureLegalToHoldWithoutStun orig, Player self, Creature grabCheck)
        {
            if (self.slugcatStats.name == MLStats)
            {

                // Yeek is only checked when More Slugcats is active, via ModManager.MSC.
                if (grabCheck is JetFish || grabCheck is LanternMouse || grabCheck is Fly || grabCheck is TubeWorm||grabCheck is Snail ||grabCheck is EggBug || grabCheck is Player || grabCheck is Cicada || grabCheck is Centipede || grabCheck is SmallNeedleWorm || grabCheck is BigNeedleWorm || grabCheck is BigSpider || grabCheck is DropBug || (ModManager.MSC && grabCheck is MoreSlugcats.Yeek))
                {
                    return true;
                }
                // For this slugcat, any creature not listed is refused, even if the original would
                // allow it.
                return false;
            }

            else
                {
                    return orig(self, grabCheck);
                }


        }
        //Devour your prey
        private void Player_MaulingUpdate(On.Player.orig_MaulingUpdate orig, Player self, int graspIndex)
        {
            orig.Invoke(self, graspIndex);
            // The nested if means both conditions apply. Every time maulTimer is a multiple of 40,
            // including 0, the mantis gains two quarter pips, which is half a food pip.
            if (modules.TryGetValue(self, out MLModule module) && module.IsMantis == true)
            if (self.maulTimer % 40 == 0)
            {
                self.AddQuarterFood();
                self.AddQuarterFood();
                
            }
        }
        private void ML_ctor(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            orig.Invoke(self, abstractCreature, world);
            // ConditionalWeakTable.Add throws on a duplicate key, so each Player must be
            // constructed only once. Players with IsML false get no entries at all.
            if (IsML.TryGet(self, out var isML) && isML)
            {
                modules.Add(self, new MLModule(self));
                dropStrike.Add(self, new DropStrike(self));
                wallClimb.Add(self, new WallClimb(self));
            }

        }
        #region HookMLSound
        public void Hook()
        {
        }
        #endregion
        private void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig.Invoke(self);
            if (IsInit) return;
            IsInit = true;
            Futile.atlasManager.LoadAtlas("atlases/ML-HeadA");
            Futile.atlasManager.LoadAtlas("atlases/ML-PlayerFaceA");
            Futile.atlasManager.LoadAtlas("atlases/ML-BodyA");
            Futile.atlasManager.LoadAtlas("atlases/ML-HipsA");
            Futile.atlasManager.LoadAtlas("atlases/ML-LegsA");
            Futile.atlasManager.LoadAtlas("atlases/ML-PlayerArm0");
            Futile.atlasManager.LoadAtlas("atlases/ML-Tail");
            Futile.atlasManager.LoadAtlas("atlases/ML-Whisker");
            Futile.atlasManager.LoadAtlas("atlases/ML-WhiskerP");
            Futile.atlasManager.LoadAtlas("atlases/ML-HeadC");
            Futile.atlasManager.LoadAtlas("atlases/ML-Climb");
            Futile.atlasManager.LoadAtlas("atlases/ML-ClimbP");
            Futile.atlasManager.LoadAtlas("atlases/ClimbML-PlayerArm0");
            Futile.atlasManager.LoadImage("atlases/ML-BackTail");
            Futile.atlasManager.LoadImage("atlases/ML-TailGlow");
            // A failed options registration is only logged; loading continues and the oracle hook
            // is still installed.
            try
            {
                MachineConnector.SetRegisteredOI(MOD_ID, option);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(string.Format("{0}{1}{2}", "MLCat options failed init error ", option, ex));
            }


            dMOracleHook.Hook();


        }
        private void LoadResources(RainWorld rainWorld)
        {
        }
        private void CyanGlow(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            // Requires both the IsML feature and a module entry before running the per-frame
            // module update.
            if (IsML.TryGet(self, out bool isML) && isML && modules.TryGetValue(self, out MLModule module))
            {
                module.ModuleUpdate();

            }
        }

        //Remind you that lask isn't a thing when you're a mantis.
        private void Player_ThrowObject(On.Player.orig_ThrowObject orig, Player self, int grasp, bool eu)
        {
            // A mantis throw costs 0.75 aerobic effort before anything is thrown. Spears are
            // tossed rather than thrown, other weapons use the original throw, and after either
            // the grasp is released. Non-weapons use only the original throw.
            if (modules.TryGetValue(self, out MLModule module) && module.IsMantis == true)
            {
                self.AerobicIncrease(0.75f);
                if (self.grasps[grasp].grabbed is Weapon)
                {
                    if (self.grasps[grasp].grabbed is Spear)
                    {
                        self.TossObject(grasp, eu);
                    }
                    else orig.Invoke(self, grasp, eu);
                    self.ReleaseGrasp(grasp);
                }
                else
                {
                    orig.Invoke(self, grasp, eu);
                }


            }
            else
            {
                orig.Invoke(self, grasp, eu);
            }

        }

        //Speed up belly slides and rocket jumps, and swim faster.
        private void SpeedAdjustment(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            // The if/else chain below belongs to this mantis check. Only one case applies per
            // frame, with belly slide taking priority over rocket jump and rocket jump over
            // swimming.
            if (modules.TryGetValue(self, out MLModule module) && module.IsMantis == true)
                if (self.animation == Player.AnimationIndex.BellySlide)
                {
                    // Multiplied every frame the slide lasts, so it compounds: vel.x 10 becomes
                    // 12, then 14.4.
                    self.mainBodyChunk.vel.x *= 1.2f;
                }
                else if (self.animation == Player.AnimationIndex.RocketJump)
                {
                    self.mainBodyChunk.vel.x *= 1.05f;
                }
                else if (self.bodyMode == Player.BodyModeIndex.Swimming)
                {
                    // The push is added only while speed is under 7. Input (1,0) adds 0.5 to x
                    // each frame until that cap is reached.
                    if (self.mainBodyChunk.vel.magnitude < 7f)
                    {
                        self.mainBodyChunk.vel += new Vector2(0.5f * (self.input[0]).x, 0.5f * (self.input[0]).y);
                    }
                }
        }


        private void WallClimbUpdate(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            if (IsML.TryGet(self, out bool isML) && isML && wallClimb.TryGetValue(self, out WallClimb wallclimb))
            {
                wallclimb.Update();

            }
        }
        private void ElectricRush(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig.Invoke(self, eu);
            if (IsML.TryGet(self, out bool isML) && isML && dropStrike.TryGetValue(self, out DropStrike dropstrike))
            {
                dropstrike.Update();

            }
        }
        private void Centipede_Immunity(On.Centipede.orig_Shock orig, Centipede centipede, PhysicalObject shockObj)
        {
            // For IsML players the original Shock never runs, so they take no vanilla shock. They
            // only see effects, plus an explosion and a 50-tick stun when the centipede is Red.
            if (shockObj is Player)
            {
                if (IsML.TryGet(shockObj as Player, out bool isML) && isML)
                {
                    if (centipede.Red)
                    {
                        centipede.room.PlaySound(SoundID.Bomb_Explode, 0.5f, 1f, 1f);
                        centipede.room.AddObject(new Explosion.ExplosionLight((shockObj as Player).mainBodyChunk.pos, 230f, 1f, 3, new Color(0f, 1f, 1f)));
                        centipede.room.AddObject(new ShockWave((shockObj as Player).mainBodyChunk.pos, 200f, 0.045f, 5, false));
                        centipede.room.AddObject(new Explosion(centipede.room, centipede, (shockObj as Player).mainBodyChunk.pos, 7, 350f, 6f, UnityEngine.Random.Range(0.5f, 1.2f), 280f, 0.3f, centipede, 0.7f, 150f, 1f));
                        (shockObj as Player).Stun(50);
                    }
                    centipede.room.PlaySound(SoundID.Centipede_Shock, centipede.mainBodyChunk.pos);
                    // Sparks and the light flash need the graphics module, so they are skipped
                    // when it is null.
                    if (centipede.graphicsModule != null)
                    {
                        (centipede.graphicsModule as CentipedeGraphics).lightFlash = 1f;
                        int num = 0;
                        // The spark count is Lerp(4, 8, size) truncated to int. For example, size
                        // 0.5 gives 6 sparks.
                        while (num < (int)Mathf.Lerp(4f, 8f, centipede.size))
                        {
                            centipede.room.AddObject(new Spark(centipede.HeadChunk.pos, RWCustom.Custom.RNV() * Mathf.Lerp(4f, 14f, UnityEngine.Random.value), new Color(0.7f, 0.7f, 1f), null, 8, 14));
                            num++;
                        }
                    }
                }
                else
                {
                    orig.Invoke(centipede, shockObj);
                }
            }
            else
            {
                orig.Invoke(centipede, shockObj);
            }
        }

        private void PlayerGraphics_ctor(On.PlayerGraphics.orig_ctor orig, PlayerGraphics self, PhysicalObject ow)
        {
            orig.Invoke(self, ow);
            Player player = self.owner as Player;
            if (modules.TryGetValue(player, out MLModule module) && module.IsMantis == true)
            {
                // Hand 0 gets Dir (1,1) and hand 1 gets Dir (-1,1), so together with HandWidth the
                // two grips sit on opposite sides of the body. Hands that already have an owner
                // entry are skipped.
                for (int i = 0; i < 2; i++)
                {
                    
                    if (self.hands[i] != null && !_HandOwner.TryGetValue(self.hands[i], out _))
                    {
                        player = self.owner as Player;
                        // Without a WallClimb entry the loop stops, and neither hand is
                        // registered.
                        if (!wallClimb.TryGetValue(player, out WallClimb module2))
                        {
                            break;
                        }
                        else
                        {
                            Debug.Log("New hands added");
                            _HandOwner.Add(self.hands[i], player);
                            _HandData.Add(self.hands[i],  new CeilingClimbHands((i % 2 == 0 ? new Vector2(1.0f, 1.0f) : new Vector2(-1.0f, 1.0f))
                                        , module2));

                        }
                        
                    }
                }

            }
        }


    }
}
