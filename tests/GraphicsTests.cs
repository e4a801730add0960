/*
 * Checks how PlayerGraphics draws an MLCat and how two sprite templates change a White player. For
 * the MLCat it checks the full sprite list in order, whisker placement, the tail texture sliding,
 * the energy-tinted glow, face swaps for blink, stun and death, and the back-wall climb variants.
 * Each template test hooks a template, draws a White player, and unhooks in finally so the hook
 * does not carry over into other tests. The tail-art test writes a small atlas into a temp folder
 * and points AssetManager.modFolder at it until finally restores it.
 */
using System.IO;
using System.Linq;
using MLCat;
using SlugTemplate;
using UnityEngine;
using Xunit;

public class GraphicsTests : Scene
{
    [Fact]
    public void Job19_MLCatWearsItsOwnSpritesWhiskerSlidingTailAndEnergyGlow()
    {
        Player player = AddPlayer();
        PlayerGraphics graphics = new PlayerGraphics(player);
        RoomCamera.SpriteLeaser sprites = Sprites(graphics);
        Draw(graphics, sprites);
        // Later checks read sprites by index: 2 tail mesh, 3 head, 4 legs, 5 arm, 9 face, 10
        // whiskers, 11 tail glow.
        Assert.Equal(new[] { "ML-BodyA", "ML-HipsA", "ML-Tail", "ML-HeadA0", "ML-LegsA0", "ML-PlayerArm0", "ML-PlayerArm0", "OnTopOfTerrainHand",
            "OnTopOfTerrainHand", "ML-FaceA", "WhiskerML-HeadA0", "atlases/ML-TailGlow" }, sprites.sprites.Select(sprite => sprite.element.name));
        // The whisker sprite is drawn at the head's position.
        Assert.Equal(new Vector2(sprites.sprites[3].x, sprites.sprites[3].y), new Vector2(sprites.sprites[10].x, sprites.sprites[10].y));
        Assert.Equal(1f, sprites.sprites[11].color.r, 3);
        TriangleMesh tail = (TriangleMesh)sprites.sprites[2];
        // This is the UV y of the first tail vertex while the tail is unbent, the baseline for the
        // slide.
        float straight = tail.UVvertices[0].y;
        // Bending the second tail segment 10 units sideways slides the texture by 0.25 in UV y. In
        // the same draw, energy 0 turns the glow's green channel to 0.1 and blink 5 swaps the face
        // to ML-FaceB.
        graphics.tail[1].pos = graphics.tail[0].pos + new Vector2(10f, 0f);
        Strike(player).Energy = 0;
        graphics.blink = 5;
        Draw(graphics, sprites);
        Assert.Equal(straight + 0.25f, tail.UVvertices[0].y, 3);
        Assert.Equal(0.1f, sprites.sprites[11].color.g, 3);
        Assert.Equal("ML-FaceB", sprites.sprites[9].element.name);
    }

    [Fact]
    public void Job19_BackWallClimbAndUnconsciousLooks()
    {
        Player player = AddPlayer();
        PlayerGraphics graphics = new PlayerGraphics(player);
        RoomCamera.SpriteLeaser sprites = Sprites(graphics);
        player.bodyMode = MantisEnum.BackWallClimb;
        Draw(graphics, sprites);
        Assert.Equal("atlases/ML-BackTail", sprites.sprites[2].element.name);
        Assert.Equal("ClimbML-PlayerArm0", sprites.sprites[5].element.name);
        Assert.Equal("ClimbML-HeadA0", sprites.sprites[10].element.name);
        // The legs sprite is hidden during a back-wall climb and visible again once the body mode
        // is Default.
        Assert.False(sprites.sprites[4].isVisible);
        player.bodyMode = Player.BodyModeIndex.Default;
        Draw(graphics, sprites);
        Assert.Equal("ML-Tail", sprites.sprites[2].element.name);
        Assert.True(sprites.sprites[4].isVisible);
        player.stun = 10;
        Draw(graphics, sprites);
        Assert.Equal("ML-FaceStunned", sprites.sprites[9].element.name);
        // Stun is still 10 here, so the dead face is chosen over the stunned one.
        player.dead = true;
        Draw(graphics, sprites);
        Assert.Equal("ML-FaceDead", sprites.sprites[9].element.name);
    }

    [Fact]
    public void Job23_TheEyeTemplateAddsARedSpriteThatFollowsTheHead()
    {
        AddingNewSprite template = new AddingNewSprite();
        AddingNewSprite.mySlugName = SlugcatStats.Name.White;
        Futile.atlasManager.LoadImage("guardEye");
        template.Hook();
        try
        {
            Player player = AddPlayer("White");
            PlayerGraphics graphics = new PlayerGraphics(player);
            RoomCamera.SpriteLeaser sprites = Sprites(graphics);
            player.bodyChunks[0].pos = new Vector2(520f, 330f);
            Draw(graphics, sprites);
            FSprite eye = sprites.sprites.Last();
            // A White player ends up with 11 sprites, the eye last, and the eye follows the head
            // chunk to its new position.
            Assert.Equal(11, sprites.sprites.Length);
            Assert.Equal("guardEye", eye.element.name);
            Assert.Equal(Color.red, eye.color);
            Assert.Equal(new Vector2(520f, 330f), new Vector2(eye.x, eye.y));
        }
        finally
        {
            Unhook(template);
        }
    }

    [Fact]
    public void Job24_TheTailTemplateSlidesItsTextureWithTheTailAngle()
    {
        // Both the temp folder and the current modFolder are kept, so that finally can put
        // modFolder back.
        string folder = Path.Combine(Path.GetTempPath(), "mlcat-tail-art"), modFolder = AssetManager.modFolder;
        Directory.CreateDirectory(Path.Combine(folder, "atlases"));
        // The atlas description has one 4 by 8 frame, and the tail mesh takes that frame's name.
        File.WriteAllText(Path.Combine(folder, "atlases", "你的自定义尾巴贴图名.txt"),
            "{\"frames\":{\"你的自定义尾巴贴图名.png\":{\"frame\":{\"x\":0,\"y\":0,\"w\":4,\"h\":8}}},\"meta\":{\"size\":{\"w\":4,\"h\":8}}}");
        非对称尾巴外观 template = new 非对称尾巴外观();
        template.Hook();
        try
        {
            AssetManager.modFolder = folder;
            Player player = AddPlayer("White");
            PlayerGraphics graphics = new PlayerGraphics(player);
            RoomCamera.SpriteLeaser sprites = Sprites(graphics);
            TriangleMesh tail = (TriangleMesh)sprites.sprites[2];
            Assert.Equal("你的自定义尾巴贴图名", tail.element.name);
            Draw(graphics, sprites);
            float straight = tail.UVvertices[1].y;
            // A second White player, drawn with a straight tail, shows that the slide belongs to
            // each tail and is not shared between players.
            PlayerGraphics second = new PlayerGraphics(AddPlayer("White", 1));
            RoomCamera.SpriteLeaser secondSprites = Sprites(second);
            graphics.tail[1].pos = graphics.tail[0].pos + new Vector2(10f, 0f);
            graphics.Update();
            Draw(second, secondSprites);
            // The first graphics is drawn directly with timeStacker 1 and no camera offset, after
            // Update has seen its bent tail.
            graphics.DrawSprites(sprites, new RoomCamera(), 1f, Vector2.zero);
            Assert.Equal(straight + 0.25f, tail.UVvertices[1].y, 3);
            Assert.Equal(straight, ((TriangleMesh)secondSprites.sprites[2]).UVvertices[1].y, 3);
        }
        finally
        {
            Unhook(template);
            AssetManager.modFolder = modFolder;
        }
    }
}
