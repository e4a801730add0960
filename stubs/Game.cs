// Stand-in for the game's core classes that the mod uses: extensible enums, the session and save, rooms, objects, creatures and the player.
using System;
using System.Collections.Generic;
using RWCustom;
using UnityEngine;

public class ExtEnum<T> where T : ExtEnum<T>
{
    public static readonly List<string> values = new List<string>();
    public readonly string value;

    public ExtEnum(string value, bool register = false)
    {
        this.value = value;
        if (register && !values.Contains(value)) values.Add(value);
    }

    public void Unregister() => values.Remove(value);
    public override string ToString() => value;
    public override bool Equals(object obj) => obj is ExtEnum<T> other && other.value == value;
    public override int GetHashCode() => value.GetHashCode();
    public static bool operator ==(ExtEnum<T> a, ExtEnum<T> b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
    public static bool operator !=(ExtEnum<T> a, ExtEnum<T> b) => !(a == b);
}

public class SoundID : ExtEnum<SoundID>
{
    public SoundID(string value, bool register = false) : base(value, register) { }
    public static readonly SoundID Bomb_Explode = new SoundID("Bomb_Explode", true), Centipede_Shock = new SoundID("Centipede_Shock", true),
        Fire_Spear_Explode = new SoundID("Fire_Spear_Explode", true), Zapper_Zap = new SoundID("Zapper_Zap", true),
        Jelly_Fish_Tentacle_Stun = new SoundID("Jelly_Fish_Tentacle_Stun", true),
        Death_Lightning_Heavy_Lightning_LOOP = new SoundID("Death_Lightning_Heavy_Lightning_LOOP", true),
        Death_Lightning_Early_Sizzle_LOOP = new SoundID("Death_Lightning_Early_Sizzle_LOOP", true),
        Death_Lightning_Spark_Spontaneous = new SoundID("Death_Lightning_Spark_Spontaneous", true),
        Death_Lightning_Spark_Object = new SoundID("Death_Lightning_Spark_Object", true);
}

public static class ModManager
{
    /// <summary>
    /// Both flags are fixed true, so code gated on them always runs; in the game they follow which
    /// expansions are enabled.
    /// </summary>
    public static bool MSC = true, MMF = true;
}

public class RainWorld
{
    public InGameTranslator inGameTranslator = new InGameTranslator();
    public RainWorld() { Custom.rainWorld = this; }
    // SlugBase registers the mod's characters as part of the game's mods init.
    public void OnModsInit() => On.RainWorld.Chain_OnModsInit(s => SlugBase.Characters.Load())(this);
}

public class InGameTranslator
{
    public LanguageID currentLanguage = LanguageID.English;
    /// <summary>
    /// Text comes back unchanged whatever the current language, where the game returns its
    /// translation.
    /// </summary>
    public string Translate(string s) => s;

    public class LanguageID : ExtEnum<LanguageID>
    {
        public LanguageID(string value, bool register = false) : base(value, register) { }
        public static readonly LanguageID English = new LanguageID("English", true);
    }
}

public class SlugcatStats
{
    public Name name;
    public SlugcatStats(Name slugcat, bool malnourished) { name = slugcat; }

    public class Name : ExtEnum<Name>
    {
        public Name(string value, bool register = false) : base(value, register) { }
        public static readonly Name White = new Name("White", true);
    }
}

public class RainWorldGame
{
    public GameSession session;
    public AbstractCreature FirstAlivePlayer;
    public StoryGameSession GetStorySession => session as StoryGameSession;
}

public class GameSession
{
    public SlugcatStats characterStats;
}

public class StoryGameSession : GameSession
{
    public SaveState saveState = new SaveState();
    public StoryGameSession(SlugcatStats.Name character) { characterStats = new SlugcatStats(character, false); }
}

public class SaveState
{
    public MiscWorldSaveData miscWorldSaveData = new MiscWorldSaveData();
    public DeathPersistentSaveData deathPersistentSaveData = new DeathPersistentSaveData();
}

public class MiscWorldSaveData
{
    public SLOrcacleState SLOracleState = new SLOrcacleState();
    public int SSaiConversationsHad;
}

public class SLOrcacleState
{
    public int playerEncounters;
}

public class DeathPersistentSaveData
{
    public bool theMark;
}

public class World
{
    public RainWorldGame game;
    public RainCycle rainCycle = new RainCycle();
}

public class RainCycle
{
    public int preTimer, TimeUntilRain = 40000;
    public AntiGravity brokenAntiGrav = new AntiGravity();

    public class AntiGravity
    {
        public float to = 1f, progress = 1f;
    }
}

public class AbstractRoom
{
    public string name;
    public List<AbstractCreature> creatures = new List<AbstractCreature>();
    public AbstractRoom(string name) { this.name = name; }
}

public class WorldCoordinate { }

public class RoomSettings
{
    /// <summary>
    /// Every effect reads 0 whatever its type, where the game returns the amount set for the room.
    /// </summary>
    public float GetEffectAmount(RoomEffect.Type type) => 0f;

    public class RoomEffect
    {
        public class Type : ExtEnum<Type>
        {
            public Type(string value, bool register = false) : base(value, register) { }
            public static readonly Type BrokenZeroG = new Type("BrokenZeroG", true);
        }
    }
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public AbstractRoom abstractRoom;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();
    public List<PhysicalObject>[] physicalObjects = { new List<PhysicalObject>() };
    public RoomSettings roomSettings = new RoomSettings();
    public float gravity = 1f, darkness;
    public bool fullyLoaded = true, BeingViewed = true;
    public Tile[,] Tiles = new Tile[50, 30];

    public Room(RainWorldGame game, World world, AbstractRoom abstractRoom)
    {
        this.game = game;
        this.world = world;
        this.abstractRoom = abstractRoom;
    }

    public int TileWidth => Tiles.GetLength(0);
    public int TileHeight => Tiles.GetLength(1);

    public void AddObject(UpdatableAndDeletable obj)
    {
        updateList.Add(obj);
        obj.room = this;
        if (obj is PhysicalObject physicalObject) physicalObjects[0].Add(physicalObject);
        if (obj is Creature creature && !abstractRoom.creatures.Contains(creature.abstractCreature)) abstractRoom.creatures.Add(creature.abstractCreature);
    }

    // One tick: every object updates, then those slated for deletion leave the room.
    public void Update()
    {
        foreach (UpdatableAndDeletable obj in updateList.ToArray())
            if (!obj.slatedForDeletetion) obj.Update(false);
        updateList.RemoveAll(obj => obj.slatedForDeletetion);
        physicalObjects[0].RemoveAll(obj => obj.slatedForDeletetion);
    }

    public float Darkness(Vector2 pos) => darkness;
    /// <summary>
    /// The position and margin are ignored and only BeingViewed is returned, where the game tests
    /// the point against its cameras' views.
    /// </summary>
    public bool ViewedByAnyCamera(Vector2 pos, float margin) => BeingViewed;
    /// <summary>
    /// All PlaySound overloads do nothing here, where the game plays the sound.
    /// </summary>
    public void PlaySound(SoundID soundId, float pan, float vol, float pitch) { }
    public void PlaySound(SoundID soundId, Vector2 pos) { }
    public void PlaySound(SoundID soundId, BodyChunk chunk) { }
    public void PlaySound(SoundID soundId, Vector2 pos, float vol, float pitch) { }

    public IntVector2 GetTilePosition(Vector2 pos) => new IntVector2((int)Math.Floor(pos.x / 20f), (int)Math.Floor(pos.y / 20f));
    public Tile GetTile(Vector2 pos) => GetTile(GetTilePosition(pos));
    public Tile GetTile(IntVector2 pos) => pos.x >= 0 && pos.y >= 0 && pos.x < TileWidth && pos.y < TileHeight ? Tiles[pos.x, pos.y] ??= new Tile() : new Tile();
    public Vector2 MiddleOfTile(int x, int y) => new Vector2(20f * x + 10f, 20f * y + 10f);
    public Vector2 MiddleOfTile(IntVector2 pos) => MiddleOfTile(pos.x, pos.y);
    public Vector2 MiddleOfTile(Vector2 pos) => MiddleOfTile(GetTilePosition(pos));

    public class Tile
    {
        public bool Solid, wallbehind, AnyBeam;
    }
}

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;
    public virtual void Update(bool eu) { }
    public virtual void Destroy() { slatedForDeletetion = true; }
}

public class BodyChunk
{
    public Vector2 pos, vel;
    public float rad = 8f, mass = 0.5f;
    public IntVector2 ContactPoint;
}

public class PhysicalObject : UpdatableAndDeletable
{
    public BodyChunk[] bodyChunks = { new BodyChunk() };
    public List<Creature.Grasp> grabbedBy = new List<Creature.Grasp>();
    public GraphicsModule graphicsModule;
    public BodyChunk firstChunk => bodyChunks[0];
}

public class CreatureState { }

public class HealthState : CreatureState
{
    public float health = 1f;
}

public class PlayerState : HealthState
{
    public int playerNumber, foodInStomach, quarterFoodPoints;
    public SlugcatStats.Name slugcatCharacter;
    public PlayerState(int playerNumber, SlugcatStats.Name slugcatCharacter) { this.playerNumber = playerNumber; this.slugcatCharacter = slugcatCharacter; }
}

public class AbstractCreature
{
    public World world;
    public WorldCoordinate pos;
    public CreatureState state;
    public Creature realizedCreature;
    public AbstractCreature(World world, WorldCoordinate pos, CreatureState state) { this.world = world; this.pos = pos; this.state = state; }
}

public class Creature : PhysicalObject
{
    public AbstractCreature abstractCreature;
    public Grasp[] grasps = new Grasp[2];
    public bool dead;
    public int stun;
    public AbstractCreature killTag;

    public Creature(AbstractCreature abstractCreature, World world)
    {
        this.abstractCreature = abstractCreature;
        abstractCreature.realizedCreature = this;
    }

    public BodyChunk mainBodyChunk => bodyChunks[0];
    public CreatureState State => abstractCreature.state;
    public bool Consious => !dead && stun <= 0;

    public void Die() => dead = true;
    public void Stun(int st) => stun = Math.Max(stun, st);
    public void SetKillTag(AbstractCreature killer) => killTag = killer;

    /// <summary>
    /// Only damage counts, taken straight off a HealthState's health; direction, hit chunk, type
    /// and stun bonus are ignored, where the game also applies knockback and stun.
    /// </summary>
    public void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, object hitAppendage, DamageType type, float damage, float stunBonus)
    {
        if (State is HealthState healthState) healthState.health -= damage;
    }

    public void Grab(PhysicalObject obj, int graspUsed)
    {
        grasps[graspUsed] = new Grasp { grabber = this, grabbed = obj };
        obj.grabbedBy.Add(grasps[graspUsed]);
    }

    public void ReleaseGrasp(int grasp)
    {
        if (grasps[grasp] == null) return;
        grasps[grasp].grabbed.grabbedBy.Remove(grasps[grasp]);
        grasps[grasp] = null;
    }

    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
    }

    public class DamageType : ExtEnum<DamageType>
    {
        public DamageType(string value, bool register = false) : base(value, register) { }
        public static readonly DamageType Electric = new DamageType("Electric", true);
    }
}

public class Player : Creature
{
    public SlugcatStats slugcatStats;
    public SlugcatStats.Name SlugCatClass;
    public InputPackage[] input = new InputPackage[10];
    public int wantToJump, canJump, maulTimer;
    public Vector2? feetStuckPos;
    public BodyModeIndex bodyMode = BodyModeIndex.Default;
    public AnimationIndex animation = AnimationIndex.None;
    public float customPlayerGravity = 0.9f, airInLungs = 1f, aerobicLevel, sleepCurlUp;

    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
    {
        On.Player.Chain_ctor((s, a, w) =>
        {
            s.bodyChunks = new[] { new BodyChunk(), new BodyChunk() };
            s.SlugCatClass = s.playerState.slugcatCharacter;
            s.slugcatStats = new SlugcatStats(s.SlugCatClass, false);
        })(this, abstractCreature, world);
    }

    public PlayerState playerState => abstractCreature.state as PlayerState;

    /// <summary>
    /// With no hooks the update does nothing, so the player does not move, fall or change body mode
    /// unless a hook or the host does it; the game's update runs movement and physics.
    /// </summary>
    public override void Update(bool eu) => On.Player.Chain_Update((s, e) => { })(this, eu);
    /// <summary>
    /// With no hooks every creature is CantGrab and anything else one-handed, where the game
    /// decides by the object's kind.
    /// </summary>
    public ObjectGrabability Grabability(PhysicalObject obj) => On.Player.Chain_Grabability((s, o) => o is Creature ? ObjectGrabability.CantGrab : ObjectGrabability.OneHand)(this, obj);
    public bool IsCreatureLegalToHoldWithoutStun(Creature grabCheck) => On.Player.Chain_IsCreatureLegalToHoldWithoutStun((s, c) => false)(this, grabCheck);
    /// <summary>
    /// Mauling only counts up maulTimer, with none of the biting damage the game deals.
    /// </summary>
    public void MaulingUpdate(int graspIndex) => On.Player.Chain_MaulingUpdate((s, g) => s.maulTimer++)(this, graspIndex);

    /// <summary>
    /// A throw only marks a weapon Thrown and lets go, giving it no speed or direction, where the
    /// game launches it.
    /// </summary>
    public void ThrowObject(int grasp, bool eu) => On.Player.Chain_ThrowObject((s, g, e) =>
    {
        if (s.grasps[g].grabbed is Weapon weapon) weapon.mode = Weapon.Mode.Thrown;
        s.ReleaseGrasp(g);
    })(this, grasp, eu);

    public void TossObject(int grasp, bool eu) => grasps[grasp].grabbed.firstChunk.vel = mainBodyChunk.vel + new Vector2(0f, 4f);
    public void AerobicIncrease(float f) => aerobicLevel += f;
    public void AddFood(int add) => playerState.foodInStomach += add;

    public void AddQuarterFood()
    {
        if (++playerState.quarterFoodPoints < 4) return;
        playerState.quarterFoodPoints = 0;
        AddFood(1);
    }

    public struct InputPackage
    {
        public int x, y;
        public bool jmp, pckp;
    }

    public enum ObjectGrabability { CantGrab, OneHand }

    public class BodyModeIndex : ExtEnum<BodyModeIndex>
    {
        public BodyModeIndex(string value, bool register = false) : base(value, register) { }
        public static readonly BodyModeIndex Default = new BodyModeIndex("Default", true), Stand = new BodyModeIndex("Stand", true),
            ZeroG = new BodyModeIndex("ZeroG", true), Swimming = new BodyModeIndex("Swimming", true),
            ClimbingOnBeam = new BodyModeIndex("ClimbingOnBeam", true), WallClimb = new BodyModeIndex("WallClimb", true);
    }

    public class AnimationIndex : ExtEnum<AnimationIndex>
    {
        public AnimationIndex(string value, bool register = false) : base(value, register) { }
        public static readonly AnimationIndex None = new AnimationIndex("None", true), BellySlide = new AnimationIndex("BellySlide", true),
            RocketJump = new AnimationIndex("RocketJump", true), ZeroGPoleGrab = new AnimationIndex("ZeroGPoleGrab", true);
    }
}

public class JetFish : Creature { public JetFish(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class LanternMouse : Creature { public LanternMouse(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class Fly : Creature { public Fly(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class TubeWorm : Creature { public TubeWorm(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class Snail : Creature { public Snail(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class EggBug : Creature { public EggBug(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class Cicada : Creature { public Cicada(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class SmallNeedleWorm : Creature { public SmallNeedleWorm(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class BigNeedleWorm : Creature { public BigNeedleWorm(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class BigSpider : Creature { public BigSpider(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }
public class DropBug : Creature { public DropBug(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }

public class Centipede : Creature
{
    public bool Red;
    public float size = 0.5f;
    public Centipede(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { }
    public BodyChunk HeadChunk => bodyChunks[0];
    // The game's shock, at its least: the target dies.
    public void Shock(PhysicalObject shockObj) => On.Centipede.Chain_Shock((s, o) => (o as Creature)?.Die())(this, shockObj);
}

public class Weapon : PhysicalObject
{
    public Mode mode;
    public enum Mode { Free, Carried, Thrown }
}

public class Spear : Weapon { }

namespace MoreSlugcats
{
    public class Yeek : Creature { public Yeek(AbstractCreature abstractCreature, World world) : base(abstractCreature, world) { } }

    public class ElectricSpear : Spear
    {
        public AbstractSpear abstractSpear = new AbstractSpear();
        public void Recharge() => abstractSpear.electricCharge = 3;
        public void ExplosiveShortCircuit() { }
    }
}

public class AbstractSpear
{
    public int electricCharge;
}

namespace RWCustom
{
    public struct IntVector2
    {
        public int x, y;
        public IntVector2(int x, int y) { this.x = x; this.y = y; }
        public Vector2 ToVector2() => new Vector2(x, y);
    }

    public static class Custom
    {
        public static RainWorld rainWorld;
        public static Vector2 RNV() { float a = UnityEngine.Random.value * 6.2831855f; return new Vector2((float)Math.Cos(a), (float)Math.Sin(a)); }
        public static bool DistLess(Vector2 a, Vector2 b, float dist) => (a - b).sqrMagnitude < dist * dist;
        public static float LerpMap(float val, float fromA, float fromB, float toA, float toB) => Mathf.Lerp(toA, toB, Mathf.InverseLerp(fromA, fromB, val));
    }
}
