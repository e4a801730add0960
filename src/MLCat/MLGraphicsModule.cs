/*
 * Restyles a slugcat's sprites. It swaps the tail mesh, adds an overlay sprite that copies the
 * head sprite every frame, and adds a glow mesh that follows the tail. It also switches body-part
 * elements to "ML-" or "ClimbML-" atlas elements, depending on whether the player is in
 * BackWallClimb body mode. InitiateSprites must run first: it builds the meshes, appends two
 * sprites to sLeaser.sprites and stores their slots in index and glowsprite, which AddToContainer
 * and DrawSprites rely on. Update sets the overlay prefix, the glow brightness from DropStrike
 * energy and the tail UV offset, and DrawSprites reads all three.
 */
using System;
using System.Collections.Generic;
using On;
using MonoMod;
using UnityEngine;
using Random = UnityEngine.Random;
using BepInEx;
using SlugBase;
using System.Runtime.CompilerServices;
using SlugBase.Features;
using static SlugBase.Features.FeatureTypes;
using MoreSlugcats;
namespace MLCat;

public class MLGraphicsModule
{
    /// <summary>
    /// The PlayerGraphics whose sprites and tail segments this module edits.
    /// </summary>
    public PlayerGraphics self;

    public string atlasPath = "atlases/ML-Whisker";

    public FAtlas atlas;

    /// <summary>
    /// Prefix put before the head sprite's element name to pick the overlay element; Update
    /// rewrites it each tick from the body mode.
    /// </summary>
    public string atlasTopName;

    /// <summary>
    /// Slot of the overlay sprite in sLeaser.sprites, equal to the array length before
    /// InitiateSprites grows it; it stays 0 until then, which AddToContainer treats as not ready.
    /// </summary>
    public int index;

    /// <summary>
    /// Slot of the glow mesh, always index + 1.
    /// </summary>
    public int glowsprite;

    public Color color;

    /// <summary>
    /// Loaded in InitiateSprites; DrawSprites and Update read the "ML-Tail" element's UV bounds
    /// from it, so neither may run before that.
    /// </summary>
    public static FAtlas tailAtlas;

    /// <summary>
    /// The mesh currently held in sprite slot 2, either origmesh or backtailmesh.
    /// </summary>
    public TriangleMesh tailmesh;

    public TriangleMesh backtailmesh;

    public TriangleMesh glowmesh;

    public TriangleMesh origmesh;

    public string tailImage;

    /// <summary>
    /// Maps base sprite slots 0–9 to element-name prefixes; DrawSprites only swaps a slot whose
    /// current element name starts with its entry.
    /// </summary>
    public Dictionary<int, string> bodyPartName = new Dictionary<int, string>
        {
            { 0, "Body" },
            { 1, "Hips" },
            { 2, "Tail" },
            { 3, "Head" },
            { 4, "Legs" },
            { 5, "PlayerArm" },
            { 6, "PlayerArm" },
            { 7, "OnTop" },
            { 8, "OnTop" },
            { 9, "Face" }
        };

    /// <summary>
    /// Vertical UV shift for the tail, set in Update from the body-to-tail angle and scaled by 0.25
    /// in DrawSprites.
    /// </summary>
    public float movelength;

    public FSprite HeadSprite;

    public FSprite BodySprite;

    public FSprite HipSprite;

    /// <summary>
    /// Grey glow colour from DropStrike energy, applied to the glow mesh each frame.
    /// </summary>
    public Color Blinkglow;

    /// <summary>
    /// Signed angle in degrees between the body and the first tail segment, clamped to -90..90.
    /// </summary>
    public float num2;

    public MLGraphicsModule(PlayerGraphics playerGraphics)
    {
        self = playerGraphics;
        atlasTopName = "WhiskerML-";
    }

    public void ApplyNewTail(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, TriangleMesh triangleMesh, bool wallclimbing)
    {
        if (wallclimbing)
        {
            tailmesh = triangleMesh;
        }
        else
            tailmesh = origmesh;

        FContainer fcontainer = rCam.ReturnFContainer("Midground");
        // The old mesh must leave the container first, or it would keep drawing next to the new
        // one.
        sLeaser.sprites[2].RemoveFromContainer();
        sLeaser.sprites[2] = tailmesh;
        fcontainer.AddChild(sLeaser.sprites[2]);
        // Keeps the tail behind slot 1, the hips sprite.
        sLeaser.sprites[2].MoveBehindOtherNode(sLeaser.sprites[1]);
    }

    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        // A strip of 13 triangles over vertices 0–14, each sharing two vertices with the one
        // before, so every mesh here has 15 vertices.
        TriangleMesh.Triangle[] array = new TriangleMesh.Triangle[13]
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

        // origmesh and tailmesh are separate instances, so DrawSprites can tell by reference
        // whether the original tail is in place.
        origmesh = new TriangleMesh("ML-Tail", array, customColor: false, atlasIsRoot: true);

        tailmesh = new TriangleMesh("ML-Tail", array, customColor: false, atlasIsRoot: true);

        backtailmesh = new TriangleMesh("atlases/ML-BackTail", array, customColor: false, atlasIsRoot: true);

        glowmesh = new TriangleMesh("atlases/ML-TailGlow", array, customColor: false, atlasIsRoot: true);

        sLeaser.sprites[2] = tailmesh;
        sLeaser.sprites[2].MoveToBack();
        Debug.Log("Whisker layer created");

        // The old length becomes the new slot, so the resize below appends the overlay exactly
        // there.
        index = sLeaser.sprites.Length;

        Array.Resize(ref sLeaser.sprites, sLeaser.sprites.Length + 1);
        // The overlay's element name is the prefix plus the head's element name, e.g. "WhiskerML-"
        // followed by the head element's name.
        sLeaser.sprites[index] = new FSprite(atlasTopName + sLeaser.sprites[3].element.name, true);
        Debug.Log("Tail glow layer created");

        glowsprite = index + 1;
        Array.Resize(ref sLeaser.sprites, sLeaser.sprites.Length + 1);
        sLeaser.sprites[glowsprite] = glowmesh;
        sLeaser.sprites[glowsprite].MoveToBack();
        // The glow is placed directly in front of the tail so it lies over it.
        sLeaser.sprites[glowsprite].MoveInFrontOfOtherNode(sLeaser.sprites[2]);

        tailAtlas = Futile.atlasManager.LoadAtlas("atlases/ML-Tail");
        // Re-adds the sprites to their containers now that the array has grown.
        self.AddToContainer(sLeaser, rCam, null);
        Debug.Log("New tail applied");

        // Non-pup players get four tail segments with these radii and lengths; pups keep their
        // existing tail.
        if (!self.RenderAsPup)
        {
            self.tail[0] = new TailSegment(self, 6f, 4f, null, 0.85f, 1f, 1f, true);
            self.tail[1] = new TailSegment(self, 8f, 7f, self.tail[0], 0.85f, 1f, 0.5f, true);
            self.tail[2] = new TailSegment(self, 6f, 10f, self.tail[1], 0.85f, 1f, 0.5f, true);
            self.tail[3] = new TailSegment(self, 3f, 9f, self.tail[2], 0.85f, 1f, 0.5f, true);
        }
    }

    public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner)
    {
        // Skips the call until InitiateSprites has set index and the array holds that slot.
        if (index > 0 && index < sLeaser.sprites.Length)
        {
            FContainer fcontainer = rCam.ReturnFContainer("Midground");
            fcontainer.AddChild(sLeaser.sprites[index]);
            // The overlay sits in front of slot 9, the face sprite.
            sLeaser.sprites[index].MoveInFrontOfOtherNode(sLeaser.sprites[9]);
            Debug.Log("Whisker add to container");
        }
    }

    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        if (atlasTopName != null)
        {
            // Copies colour, element, scale, rotation, position and anchor from the head sprite
            // each frame so the overlay tracks it exactly.
            sLeaser.sprites[index].color = sLeaser.sprites[3].color;
            // A throwaway FSprite is built only to look up the element by name.
            sLeaser.sprites[index].element = new FSprite(atlasTopName + sLeaser.sprites[3].element.name, true).element;
            sLeaser.sprites[index].scaleX = sLeaser.sprites[3].scaleX;
            sLeaser.sprites[index].scaleY = sLeaser.sprites[3].scaleY;
            sLeaser.sprites[index].rotation = sLeaser.sprites[3].rotation;
            sLeaser.sprites[index].x = sLeaser.sprites[3].x;
            sLeaser.sprites[index].y = sLeaser.sprites[3].y;
            sLeaser.sprites[index].anchorX = sLeaser.sprites[3].anchorX;
            sLeaser.sprites[index].anchorY = sLeaser.sprites[3].anchorY;
        }
        
        //glow
        if (glowsprite > 0)
        {
            // Glow vertices take the tail's positions one for one; this needs the glow mesh to
            // have no more vertices than the mesh in slot 2.
            for (int i = 0; i < ((TriangleMesh)sLeaser.sprites[glowsprite]).vertices.Length; i++)
            {
                 ((TriangleMesh)sLeaser.sprites[glowsprite]).vertices[i].x = ((TriangleMesh)sLeaser.sprites[2]).vertices[i].x;
                 ((TriangleMesh)sLeaser.sprites[glowsprite]).vertices[i].y = ((TriangleMesh)sLeaser.sprites[2]).vertices[i].y;
            }
        }

        // Walks base slots 0–9 but skips the tail (2) and slots 7 and 8.
        for (int k = 0; k < 10; k++)
        {
            if (sLeaser.sprites[k].element.name.StartsWith(bodyPartName[k]) && k != 7 && k != 8 && k != 2)
            {
                // Arms use "ClimbML-" while back-wall climbing and "ML-" otherwise; the outer
                // prefix check means only elements that still carry the plain part name are
                // replaced.
                if (k == 5 || k == 6)
                {
                    if (self.player.bodyMode == MantisEnum.BackWallClimb && !sLeaser.sprites[k].element.name.StartsWith("ClimbML-" + bodyPartName[k]))
                    {
                        sLeaser.sprites[k].element = Futile.atlasManager.GetElementWithName("ClimbML-" + sLeaser.sprites[k].element.name);
                    }
                    if (self.player.bodyMode != MantisEnum.BackWallClimb && !sLeaser.sprites[k].element.name.StartsWith("ML-" + bodyPartName[k]))
                    {
                        sLeaser.sprites[k].element = Futile.atlasManager.GetElementWithName("ML-" + sLeaser.sprites[k].element.name);
                    }
                }

                // Body, hips and legs always get "ML-", and the head gets it only when not
                // back-wall climbing.
                if (k != 9 && k != 5 && k != 6 && !sLeaser.sprites[k].element.name.StartsWith("ML-" + bodyPartName[k]))
                {
                    if (k == 3)
                    {
                        if (self.player.bodyMode != MantisEnum.BackWallClimb)
                        {
                            sLeaser.sprites[k].element = Futile.atlasManager.GetElementWithName("ML-" + sLeaser.sprites[k].element.name);
                        }
                    }
                    else
                    {
                        sLeaser.sprites[k].element = Futile.atlasManager.GetElementWithName("ML-" + sLeaser.sprites[k].element.name);
                    }
                }
            }
        }

        // An unconscious player shows "ML-FaceDead" if dead, or "ML-FaceStunned" otherwise.
        if (!self.player.Consious)
        {
            sLeaser.sprites[9].element = Futile.atlasManager.GetElementWithName("ML-" + ("Face" + (this.self.player.dead ? "Dead" : "Stunned")));
        }
            sLeaser.sprites[glowsprite].color = Blinkglow;

        //Head goes behind after climbing
        sLeaser.sprites[3].MoveBehindOtherNode(sLeaser.sprites[1]);

        // While climbing, the back tail replaces the tail, the overlay and head move in front of
        // the hips, and the legs are hidden.
        if (self.player.bodyMode == MantisEnum.BackWallClimb)
        {
            ApplyNewTail(sLeaser, rCam, backtailmesh, wallclimbing: true);
            sLeaser.sprites[index].MoveInFrontOfOtherNode(sLeaser.sprites[1]);
            sLeaser.sprites[3].MoveInFrontOfOtherNode(sLeaser.sprites[1]);
            sLeaser.sprites[4].isVisible = false;
        }
        else if (tailmesh != origmesh)
        {
            ApplyNewTail(sLeaser, rCam, tailmesh, wallclimbing: false);
            sLeaser.sprites[index].MoveBehindOtherNode(sLeaser.sprites[1]);
            sLeaser.sprites[4].isVisible = true;
        }

        // Height of the "ML-Tail" element in UV space.
        float num = tailAtlas._elementsByName["ML-Tail"].uvTopLeft.y - tailAtlas._elementsByName["ML-Tail"].uvBottomLeft.y;
        int num2 = (tailmesh.UVvertices.Length - 2) / 2;
        int num3 = num2 + 1;
        float num4 = 0f;
        for (int j = 0; j < tailmesh.UVvertices.Length; j++)
        {
            bool flag = j % 2 == 0;
            Vector2 zero = Vector2.zero;
            // Each vertex takes its own u-coordinate: even vertices run from 0 to 1 in sevenths and
            // odd ones in sixths. With 15 UV vertices, num2 = 6 and num3 = 7.
            num4 = (float)(flag ? j : (j - 1)) / (float)((!flag) ? (2 * num2) : (2 * num3));
            zero.x = Mathf.Lerp(tailAtlas._elementsByName["ML-Tail"].uvBottomLeft.x, tailAtlas._elementsByName["ML-Tail"].uvTopRight.x, num4);
            // Even vertices sit at a quarter of that height and odd ones at three quarters, so the
            // strip samples the middle half; movelength then slides that band, e.g. movelength 0.1
            // lifts it by 0.025.
            zero.y = Mathf.Lerp(tailAtlas._elementsByName["ML-Tail"].uvBottomLeft.y + 0.25f * num, tailAtlas._elementsByName["ML-Tail"].uvBottomLeft.y + 0.75f * num, flag ? 0f : 1f) + 0.25f * movelength;
            tailmesh.UVvertices[j] = zero;
            // Guards against a glow mesh with fewer vertices than the tail.
            if (j < glowmesh.vertices.Length)
            {
                glowmesh.UVvertices[j] = zero;
            }
        }
    }

    public void Update()
    {
        atlasTopName = self.player.bodyMode == MantisEnum.BackWallClimb ? "ClimbML-" : "WhiskerML-";
            // Glow and tail shift only change for players with a DropStrike entry; otherwise the
            // last values remain.
            bool flag = SlugTemplate.Plugin.dropStrike.TryGetValue(self.player, out DropStrike DStrike);
            if (flag)
            {
                // Mathf.Lerp clamps t, so Energy 500 gives 0.55 and any Energy of 1000 or more
                // gives full white.
                float num = Mathf.Lerp(0.1f, 1f, 0.001f * DStrike.Energy);
                Blinkglow = new Color(num, num, num);

                // This local is the full UV height of the tail element and shadows the field of
                // the same name.
                float num2 = tailAtlas._elementsByName["ML-Tail"].uvTopRight.y - tailAtlas._elementsByName["ML-Tail"].uvBottomLeft.y;
                Vector2 normalized = (self.owner.bodyChunks[1].pos - self.owner.bodyChunks[0].pos).normalized;
                Vector2 normalized2 = (self.tail[1].pos - self.tail[0].pos).normalized;
                // Compares the direction from body chunk 0 to chunk 1 with the direction from tail
                // segment 0 to segment 1.
                this.num2 = Mathf.Clamp(Vector2.SignedAngle(normalized, normalized2), -90f, 90f);
                // Maps the angle linearly onto UV height, so 90 degrees gives the full height and
                // 45 gives half.
                this.movelength = this.num2 * (num2 / 90f);
            }
    }
}
