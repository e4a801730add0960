/*
 * Adds one extra red sprite, drawn from the "guardEye" element, to players whose slugcat name
 * equals mySlugName, and keeps it on sprite 3's position, rotation and anchor. InitiateSprites
 * appends it to the leaser's array and records its index. AddToContainer puts it in Midground in
 * front of the first ten sprites, and DrawSprites tints and aligns it every frame. The index and
 * sprite are fields of the hook object, so every player drawn through it reads the same index.
 */
using RWCustom;
using System;
using MoreSlugcats;
using MonoMod.Cil;
using UnityEngine;
using SlugBase.Features;
using SlugBase;

namespace SlugTemplate
{
    public class AddingNewSprite
    {
        public FSprite guardEyeSprite;
        /// <summary>
        /// Index where InitiateSprites appended the eye sprite; stays 0 until a matching player is
        /// set up.
        /// </summary>
        public int eyeSprite;

        public AddingNewSprite() { }
        public void Hook()
        {
            On.PlayerGraphics.InitiateSprites += PlayerGraphics_InitiateSprites;
            On.PlayerGraphics.AddToContainer += PlayerGraphics_AddToContainer;
            On.PlayerGraphics.DrawSprites += PlayerGraphics_DrawSprites;
        }

        private void PlayerGraphics_InitiateSprites(On.PlayerGraphics.orig_InitiateSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            orig.Invoke(self, sLeaser, rCam);
            if (self.player.slugcatStats.name == mySlugName)
            {
                this.guardEyeSprite = new FSprite("guardEye", true);
                this.eyeSprite = sLeaser.sprites.Length;

                // Growing the array by one keeps existing sprites at their indices and gives the
                // eye the new last slot.
                Array.Resize<FSprite>(ref sLeaser.sprites, sLeaser.sprites.Length + 1);


                sLeaser.sprites[this.eyeSprite] = this.guardEyeSprite;

            }

            // Called for every player after the resize, so the AddToContainer hook can find and
            // place the new slot.
            self.AddToContainer(sLeaser, rCam, null);
        }

        public static SlugcatStats.Name mySlugName = new SlugcatStats.Name("YourSlugID", false);

        private void PlayerGraphics_AddToContainer(On.PlayerGraphics.orig_AddToContainer orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
        {
            orig.Invoke(self, sLeaser, rCam, newContatiner);
            // Requires an index above 0 that lies inside this leaser's array, so a player set up
            // without the eye sprite is skipped.
            bool flag = this.eyeSprite > 0 && this.eyeSprite < sLeaser.sprites.Length;
            bool isLeader = self.player.slugcatStats.name == mySlugName;
            if (flag & isLeader)
            {
                FContainer container = rCam.ReturnFContainer("Midground");
                container.AddChild(sLeaser.sprites[this.eyeSprite]);

                // Moving in front of sprites 0 to 9 in turn leaves the eye above all ten; the
                // leaser needs at least ten sprites before it.
                for (int i = 0; i < 10; i++)
                {
                    sLeaser.sprites[this.eyeSprite].MoveInFrontOfOtherNode(sLeaser.sprites[i]);
                }

                Debug.Log("Guardeye add to container");
            }
        }

        private void PlayerGraphics_DrawSprites(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            bool isLeader = self.player.slugcatStats.name == mySlugName;
            bool flag5 = sLeaser.sprites.Length > this.eyeSprite;
            if (flag5 && sLeaser.sprites[this.eyeSprite] == null)
            {
                flag5 = false;
            }
            if (isLeader && flag5)
            {
                // Each frame the eye is tinted red at unit scale and copies sprite 3's transform,
                // so it follows that sprite exactly.
                sLeaser.sprites[this.eyeSprite].color = Color.red;
                sLeaser.sprites[this.eyeSprite].scaleX = 1f;
                sLeaser.sprites[this.eyeSprite].scaleY = 1f;
                sLeaser.sprites[this.eyeSprite].rotation = sLeaser.sprites[3].rotation;
                sLeaser.sprites[this.eyeSprite].x = sLeaser.sprites[3].x;
                sLeaser.sprites[this.eyeSprite].y = sLeaser.sprites[3].y;
                sLeaser.sprites[this.eyeSprite].anchorX = sLeaser.sprites[3].anchorX;
                sLeaser.sprites[this.eyeSprite].anchorY = sLeaser.sprites[3].anchorY;
            }
        }
    }
}
