// Stand-in for the game's graphics and effects that the mod uses: camera, sprite leaser, player graphics and hands, lights, sparks and explosions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomCamera
{
    private readonly Dictionary<string, FContainer> containers = new Dictionary<string, FContainer>();

    public FContainer ReturnFContainer(string layerName)
    {
        // Any layer name gets a new container on first use, where the game has a fixed set of
        // named layers.
        if (!containers.TryGetValue(layerName, out FContainer container)) containers[layerName] = container = new FContainer();
        return container;
    }

    public class SpriteLeaser
    {
        public FSprite[] sprites;

        public SpriteLeaser(GraphicsModule graphics, RoomCamera rCam)
        {
            graphics.InitiateSprites(this, rCam);
            graphics.ApplyPalette(this, rCam, new RoomPalette());
        }
    }
}

public class RoomPalette { }

public class GraphicsModule
{
    public PhysicalObject owner;
    public GraphicsModule(PhysicalObject owner) { this.owner = owner; }
    public virtual void Update() { }
    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) { }
    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) { }
    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) { }
    public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) { }
}

public class CentipedeGraphics : GraphicsModule
{
    public float lightFlash;
    public CentipedeGraphics(PhysicalObject owner) : base(owner) { }
}

public class TailSegment
{
    public Vector2 pos;
    public TailSegment(GraphicsModule ow, float rad, float connectionRad, TailSegment connectedSegment, float surfaceFric, float airFriction, float affectPrevious, bool pullInPreviousPosition) { }
}

public class Limb
{
    public GraphicsModule owner;
    public Vector2 pos, absoluteHuntPos;
    public Mode mode;
    public Limb(GraphicsModule owner) { this.owner = owner; }
    public enum Mode { HuntRelativePosition, HuntAbsolutePosition }
}

public class SlugcatHand : Limb
{
    public SlugcatHand(GraphicsModule owner) : base(owner) { }
    public bool EngageInMovement() => On.SlugcatHand.Chain_EngageInMovement(s => false)(this);
}

public class PlayerGraphics : GraphicsModule
{
    public Player player;
    public SlugcatHand[] hands;
    public TailSegment[] tail;
    public int blink;
    public bool RenderAsPup;

    public PlayerGraphics(PhysicalObject ow) : base(ow)
    {
        On.PlayerGraphics.Chain_ctor((s, o) =>
        {
            s.player = o as Player;
            s.hands = new[] { new SlugcatHand(s), new SlugcatHand(s) };
            s.tail = Enumerable.Range(0, 4).Select(i => new TailSegment(s, 4f, 4f, null, 0.85f, 1f, 1f, true)).ToArray();
        })(this, ow);
    }

    // The game's stock sprites in its order: 0 body, 1 hips, 2 tail mesh, 3 head, 4 legs, 5-6 arms, 7-8 on-top hands, 9 face.
    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) => On.PlayerGraphics.Chain_InitiateSprites((s, l, c) =>
    {
        TriangleMesh.Triangle[] tail = Enumerable.Range(0, 13).Select(i => new TriangleMesh.Triangle(i, i + 1, i + 2)).ToArray();
        // Ten sprites stand here, while the game's player has more, such as its mark, so indices
        // above 9 that exist in the game are out of range.
        l.sprites = new FSprite[] { new FSprite("BodyA"), new FSprite("HipsA"), new TriangleMesh("Futile_White", tail, false), new FSprite("HeadA0"), new FSprite("LegsA0"),
            new FSprite("PlayerArm0"), new FSprite("PlayerArm0"), new FSprite("OnTopOfTerrainHand"), new FSprite("OnTopOfTerrainHand"), new FSprite("FaceA0") };
        s.AddToContainer(l, c, null);
    })(this, sLeaser, rCam);

    public override void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) => On.PlayerGraphics.Chain_AddToContainer((s, l, c, n) =>
    {
        foreach (FSprite sprite in l.sprites) (n ?? c.ReturnFContainer("Midground")).AddChild(sprite);
    })(this, sLeaser, rCam, newContatiner);

    // Each frame the head, legs and arms take their stock elements again, and the face its default one.
    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) => On.PlayerGraphics.Chain_DrawSprites((s, l, c, t, p) =>
    {
        l.sprites[3].element = Futile.atlasManager.GetElementWithName("HeadA0");
        l.sprites[4].element = Futile.atlasManager.GetElementWithName("LegsA0");
        l.sprites[5].element = l.sprites[6].element = Futile.atlasManager.GetElementWithName("PlayerArm0");
        l.sprites[9].element = Futile.atlasManager.GetElementWithName(s.DefaultFaceSprite(1f));
        // Only the head is positioned; every other sprite keeps its last x and y, where the game
        // places all of them each frame.
        l.sprites[3].x = s.owner.bodyChunks[0].pos.x - p.x;
        l.sprites[3].y = s.owner.bodyChunks[0].pos.y - p.y;
    })(this, sLeaser, rCam, timeStacker, camPos);

    public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) => On.PlayerGraphics.Chain_ApplyPalette((s, l, c, p) => { })(this, sLeaser, rCam, palette);

    public override void Update() => On.PlayerGraphics.Chain_Update(s =>
    {
        foreach (SlugcatHand hand in s.hands) hand.EngageInMovement();
    })(this);

    public string DefaultFaceSprite(float eyeScale) => On.PlayerGraphics.Chain_DefaultFaceSprite((s, e) => "FaceA0")(this, eyeScale);
}

public class LightSource : UpdatableAndDeletable
{
    public Vector2 pos;
    public Color color;
    public UpdatableAndDeletable tiedToObject;
    public bool stayAlive, requireUpKeep;
    public Vector2? setPos;
    public float? setRad, setAlpha;
    public LightSource(Vector2 initPos, bool environmentalLight, Color color, UpdatableAndDeletable tiedToObject) { pos = initPos; this.color = color; this.tiedToObject = tiedToObject; }
}

public class Spark : UpdatableAndDeletable
{
    public Vector2 pos, vel;
    public Color color;
    /// <summary>
    /// A spark keeps its values and never moves or expires, staying in its room's update list,
    /// where the game's spark flies and removes itself when its life ends.
    /// </summary>
    public Spark(Vector2 pos, Vector2 vel, Color color, GraphicsModule lizard, int standardLife, int exceptionalLife) { this.pos = pos; this.vel = vel; this.color = color; }
}

public class Explosion : UpdatableAndDeletable
{
    public Explosion(Room room, PhysicalObject sourceObject, Vector2 pos, int lifeTime, float rad, float force, float damage, float stun, float deafen, Creature killTagHolder, float killTagHolderDmgFactor, float minStun, float backgroundNoise) { }

    public class ExplosionLight : UpdatableAndDeletable
    {
        public ExplosionLight(Vector2 pos, float rad, float alpha, int lifeTime, Color lightColor) { }
    }

    public class ExplosionSmoke : UpdatableAndDeletable
    {
        public ExplosionSmoke(Vector2 pos, Vector2 vel, float size) { }
    }
}

public class ShockWave : UpdatableAndDeletable
{
    public ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer) { }
}

public class CreatureSpasmer : UpdatableAndDeletable
{
    public CreatureSpasmer(Creature crit, bool allowDead, int spasmTime) { }
}
