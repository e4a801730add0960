/*
 * Gives the player graphics of the slugcat named by Plugin.MLStats a custom face, a whisker atlas
 * and a per-graphics MLGraphicsModule. Hook subscribes to the game's mod-init event and to
 * PlayerGraphics methods. The constructor hook attaches a module only for that slugcat. The
 * InitiateSprites, AddToContainer, DrawSprites and Update hooks each run the original first and
 * then forward to that module if one exists. The constructor must set atlasPath before mod init
 * fires, because Karma_OnModsInit loads whatever path is stored there.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using BepInEx;
using MLCat;


#pragma warning disable CS0618

namespace SlugTemplate
{
    [BepInPlugin("BelmeTix.MLCat", "The Moonlight", "0.1.0")]

    public class MLGraphics
    {

        #region Variables

        //Get Atlas Path
        public FAtlas atlas;
        public string atlasPath;
        public string atlasTopName;
        public int index;

        //Colour For Whisker
        public Color color;

        //Tail Mesh Variables
        static public FAtlas tailAtlas;
        public TriangleMesh tailmesh;
        public float movelength;
        public int verticeNum;


        #endregion

        #region Hook

        public FSprite HeadSprite;
        public FSprite BodySprite;
        public FSprite HipSprite;
        public Color Blinkglow;
        public float num2 = 0;
        /// <summary>
        /// Keyed weakly by PlayerGraphics, so a module lives no longer than its graphics object.
        /// Entries are added only in PlayerGraphics_ctor, and every other hook treats a missing
        /// entry as "vanilla graphics".
        /// </summary>
        private ConditionalWeakTable<PlayerGraphics, MLGraphicsModule> graphicsModule = new ConditionalWeakTable<PlayerGraphics, MLGraphicsModule>();

        




        /// <summary>
        /// Each call subscribes every handler again, so calling it twice would run each handler
        /// twice per event.
        /// </summary>
        public void Hook()
        {
            On.RainWorld.OnModsInit += Karma_OnModsInit;

            On.PlayerGraphics.ctor += PlayerGraphics_ctor;
            On.PlayerGraphics.AddToContainer += PlayerGraphics_AddToContainer;
            On.PlayerGraphics.DrawSprites += PlayerGraphics_DrawSprites;
            On.PlayerGraphics.InitiateSprites += PlayerGraphics_InitiateSprites;
            On.PlayerGraphics.ApplyPalette += PlayerGraphics_ApplyPalette;
            On.PlayerGraphics.Update += PlayerGraphics_Update;

            On.PlayerGraphics.DefaultFaceSprite += PlayerGraphics_DefaultFaceSprite;
        }
    #endregion
    //Use Opposite Face
    private string PlayerGraphics_DefaultFaceSprite(On.PlayerGraphics.orig_DefaultFaceSprite orig, PlayerGraphics self, float eyeScale)
    {
            // The slugcat is matched by name, not by the IsML feature, so this works without any
            // module lookup.
            if (self.player.slugcatStats.name == Plugin.MLStats)
            {
                // Returns "ML-FaceB" while blink is above zero and "ML-FaceA" otherwise; eyeScale
                // is not used for this slugcat.
                return "ML-Face" + ((self.blink > 0) ? "B" : "A");
            }
            return orig.Invoke(self, eyeScale);
    }

        private void PlayerGraphics_ctor(On.PlayerGraphics.orig_ctor orig, PlayerGraphics self, PhysicalObject ow)
    {
            // The original constructor runs first, so the module is built from a fully initialised
            // PlayerGraphics.
            orig.Invoke(self, ow);
            if (self.player.slugcatStats.name == Plugin.MLStats)
            {
                // ConditionalWeakTable.Add throws if the key is already present, so this relies on
                // the constructor running once per graphics object.
                graphicsModule.Add(self, new MLGraphicsModule(self));
            }
    }

        /// <summary>
        /// The only state set here is atlasPath, which Karma_OnModsInit reads later.
        /// </summary>
        public MLGraphics(DropStrike dropStrike)
        {
            //AtlasAddress and name variables.
            atlasPath = "atlases/ML-Whisker";
        }
        #region Res
        //The Load type of the Karma_OnModsInit method.
        public void Karma_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig.Invoke(self);

            // The load happens after the original OnModsInit, so the game's own init is complete
            // before the atlas is added.
            atlas = Futile.atlasManager.LoadAtlas(atlasPath);
            atlasTopName = "ML-";

        }

        private void PlayerGraphics_InitiateSprites(On.PlayerGraphics.orig_InitiateSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            orig.Invoke(self, sLeaser, rCam);
              // Sprites for graphics without a module are left exactly as the original created
              // them.
              if (graphicsModule.TryGetValue(self, out var module))
            {
                module.InitiateSprites(sLeaser, rCam);
            }
        }

        private void PlayerGraphics_AddToContainer(On.PlayerGraphics.orig_AddToContainer orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            orig.Invoke(self, sLeaser, rCam, newContatiner);
            if (graphicsModule.TryGetValue(self, out var module))
            {
                module.AddToContainer(sLeaser, rCam, newContatiner);
            }
        }

        private void PlayerGraphics_ApplyPalette(On.PlayerGraphics.orig_ApplyPalette orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
        {
            // No ML-specific palette work is done; only the original colouring applies.
            orig.Invoke(self, sLeaser, rCam, palette);

        }
     
        private void PlayerGraphics_DrawSprites(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            // The module draws after the original, so anything it sets on the sprites this frame
            // overrides the vanilla values.
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            if (graphicsModule.TryGetValue(self, out var module))
            {
                module.DrawSprites(sLeaser, rCam, timeStacker, camPos);
            }
            
        }
        private void PlayerGraphics_Update(On.PlayerGraphics.orig_Update orig, PlayerGraphics self)
        {
            orig.Invoke(self);
            if (graphicsModule.TryGetValue(self, out var module))
            {
                module.Update();
            }
          
        }
        #endregion
        
    }


}
