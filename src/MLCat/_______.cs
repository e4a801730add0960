/*
 * Gives every player's graphics a custom 15-vertex tail mesh and slides its texture vertically as
 * the tail bends. InitiateSprites loads the atlas into a static field, builds the mesh and puts it
 * in sprite slot 2 behind slot 1. Update turns the signed angle between the body axis and the
 * first tail segment into movelength. DrawSprites then rewrites every UV from that value.
 * Per-graphics state lives in a ConditionalWeakTable, while the atlas field is shared, so
 * InitiateSprites must run before Update or DrawSprites read it.
 */
using System.Runtime.CompilerServices;
using RWCustom;
using UnityEngine;

namespace MLCat
{
    /// <summary>
    /// The instance that registers the hooks is separate from the per-PlayerGraphics instances the
    /// weak table creates, which carry only tailmesh, movelength and num.
    /// </summary>
    public class 非对称尾巴外观
    {
        /// <summary>
        /// Static, so all players read the atlas loaded most recently by InitiateSprites.
        /// </summary>
        public static FAtlas tailAtlas;
        public TriangleMesh tailmesh;

        /// <summary>
        /// Derived from num so that ±90 degrees maps to ± the element's full height.
        /// </summary>
        public float movelength;
        /// <summary>
        /// Signed angle in degrees between the body axis and the first tail segment, clamped to
        /// [-90, 90].
        /// </summary>
        public float num;
        // Each player's graphics keep their own tail mesh and bend.
        private static ConditionalWeakTable<PlayerGraphics, 非对称尾巴外观> appearances = new ConditionalWeakTable<PlayerGraphics, 非对称尾巴外观>();

        public 非对称尾巴外观() { }
        public void Hook()
        {
            On.PlayerGraphics.InitiateSprites += PlayerGraphics_InitiateSprites;
            On.PlayerGraphics.DrawSprites += PlayerGraphics_DrawSprites;
            On.PlayerGraphics.Update += PlayerGraphics_Update;
        }

        private void PlayerGraphics_InitiateSprites(On.PlayerGraphics.orig_InitiateSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            orig.Invoke(self, sLeaser, rCam);
            非对称尾巴外观 appearance = appearances.GetOrCreateValue(self);
            tailAtlas = Futile.atlasManager.LoadAtlas("atlases/你的自定义尾巴贴图名");
            // Thirteen triangles over 15 vertices, each sharing two vertices with the next, form
            // one strip; DrawSprites treats even indices as one edge and odd ones as the other.
            TriangleMesh.Triangle[] tris = new TriangleMesh.Triangle[]
            {
            new TriangleMesh.Triangle(0, 1, 2),
            new TriangleMesh.Triangle(1, 2, 3),
            new TriangleMesh.Triangle(2, 3, 4),
            new TriangleMesh.Triangle(3, 4, 5),
            new TriangleMesh.Triangle(4, 5, 6),
            new TriangleMesh.Triangle(5, 6, 7),
            new TriangleMesh.Triangle(6, 7, 8),
            new TriangleMesh.Triangle(7, 8, 9),
            new TriangleMesh.Triangle(8, 9, 10),
            new TriangleMesh.Triangle(9, 10, 11),
            new TriangleMesh.Triangle(10, 11, 12),
            new TriangleMesh.Triangle(11, 12, 13),
            new TriangleMesh.Triangle(12, 13, 14)
            };
            appearance.tailmesh = new TriangleMesh("你的自定义尾巴贴图名", tris, false, true);
            // Slot 2 is overwritten with the mesh and placed behind slot 1. AddToContainer is then
            // called again so the new node joins the camera's containers.
            sLeaser.sprites[2] = appearance.tailmesh;
            sLeaser.sprites[2].MoveBehindOtherNode(sLeaser.sprites[1]);
            self.AddToContainer(sLeaser, rCam, null);
            Debug.Log("New tail applied");
        }

        private void PlayerGraphics_DrawSprites(On.PlayerGraphics.orig_DrawSprites orig, PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            非对称尾巴外观 appearance = appearances.GetOrCreateValue(self);

            float tailTextureRectSize = tailAtlas._elementsByName["你的自定义尾巴贴图名"].uvTopLeft.y - tailAtlas._elementsByName["你的自定义尾巴贴图名"].uvBottomLeft.y;

            // With 15 UV vertices, oddSteps is (15 - 2) / 2 = 6 and evenSteps is 7.
            int oddSteps = (appearance.tailmesh.UVvertices.Length - 2) / 2;
            int evenSteps = oddSteps + 1;
            float uvProgress = 0f;
            for (int j = 0; j < appearance.tailmesh.UVvertices.Length; j++)
            {
                bool isEven = j % 2 == 0;
                Vector2 uv = new Vector2(0f, 0f);
                // Even vertices sit at a quarter of the element's height and odd ones at three
                // quarters, both raised by a quarter of movelength. At a 45 degree bend,
                // movelength is half the height, so the strip moves up an eighth of it.
                uv.y = Mathf.Lerp(
                    tailAtlas._elementsByName["你的自定义尾巴贴图名"].uvBottomLeft.y + 0.25f * tailTextureRectSize,
                    tailAtlas._elementsByName["你的自定义尾巴贴图名"].uvBottomLeft.y + 0.75f * tailTextureRectSize,
                    isEven ? 0f : 1f
                    ) + appearance.movelength * 0.25f;

                float numerator;
                float denominator;
                if (isEven)
                {
                    numerator = (float)j;
                    denominator = (float)(2 * evenSteps);
                }
                else
                {
                    numerator = (float)(j - 1);
                    denominator = (float)(2 * oddSteps);
                }
                // Each vertex takes its own progress: even vertices run from 0 to 1 in sevenths and
                // odd ones in sixths, so both edges span the whole texture width.
                uvProgress = numerator / denominator;
                uv.x = Mathf.Lerp(tailAtlas._elementsByName["你的自定义尾巴贴图名"].uvBottomLeft.x, tailAtlas._elementsByName["你的自定义尾巴贴图名"].uvTopRight.x, uvProgress);
                appearance.tailmesh.UVvertices[j] = uv;
            }
        }
        private void PlayerGraphics_Update(On.PlayerGraphics.orig_Update orig, PlayerGraphics self)
        {
            orig.Invoke(self);
            非对称尾巴外观 appearance = appearances.GetOrCreateValue(self);
            float tailTextureRectSize = tailAtlas._elementsByName["你的自定义尾巴贴图名"].uvTopRight.y - tailAtlas._elementsByName["你的自定义尾巴贴图名"].uvBottomLeft.y;
            Vector2 HeadTail = (self.owner.bodyChunks[1].pos - self.owner.bodyChunks[0].pos).normalized;
            Vector2 TailTail = (self.tail[1].pos - self.tail[0].pos).normalized;


            appearance.num = Mathf.Clamp(Vector2.SignedAngle(HeadTail, TailTail), -90, 90);
            appearance.movelength = appearance.num * (tailTextureRectSize / 90);
        }
    }
}
