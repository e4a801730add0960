/*
 * Covers MLCat's abilities as seen after single Player.Update calls: the cyan glow, electric spear
 * recharge, fall damping, the energy-funded air jump, the dive strike, the underwater discharge
 * and the zero-g boost. It also covers grabbing, mauling food, throwing, speed changes and
 * spore-cloud suffocation. Energy is kept on the player's DropStrike, read through Strike, and
 * costs and limits come from Plugin.option entries set at the start of a test. Each ability is
 * also checked against a White player or a changed option to show where it stops applying.
 */
using System.Linq;
using MLCat;
using MoreSlugcats;
using SlugTemplate;
using UnityEngine;
using Xunit;

public class PlayerTests : Scene
{
    [Fact]
    public void Job3_ACyanGlowFollowsThePlayerInTheDarkAndIsDroppedInTheLight()
    {
        // The glow radius is taken straight from cfgglow.
        Plugin.option.cfgglow.Value = 450;
        Player player = AddPlayer();
        room.darkness = 0.5f;
        player.Update(false);
        // In a dark room, one cyan light with that radius is added. It moves to the main chunk on
        // each update, and in full light the module drops it.
        LightSource glow = room.updateList.OfType<LightSource>().Single();
        Assert.Equal(Color.cyan, glow.color);
        Assert.Equal(450f, glow.setRad.Value);
        player.mainBodyChunk.pos = new Vector2(600f, 320f);
        player.Update(false);
        Assert.Equal(player.mainBodyChunk.pos, glow.setPos.Value);
        room.darkness = 0f;
        player.Update(false);
        Plugin.modules.TryGetValue(player, out MLModule module);
        Assert.Null(module.cyanGlow);
    }

    [Fact]
    public void Job4_OnlyAnEmptyElectricSpearHeldByMLCatIsRecharged()
    {
        Player player = AddPlayer(), other = AddPlayer("White");
        ElectricSpear empty = new ElectricSpear(), charged = new ElectricSpear(), othersSpear = new ElectricSpear();
        // A charge of 1 counts as charged, so only the spear at 0 in MLCat's hand is raised, to 3.
        charged.abstractSpear.electricCharge = 1;
        foreach (ElectricSpear spear in new[] { empty, charged, othersSpear }) room.AddObject(spear);
        player.Grab(empty, 0);
        player.Grab(charged, 1);
        other.Grab(othersSpear, 0);
        player.Update(false);
        Assert.Equal(3, empty.abstractSpear.electricCharge);
        Assert.Equal(1, charged.abstractSpear.electricCharge);
        Assert.Equal(0, othersSpear.abstractSpear.electricCharge);
    }

    [Fact]
    public void Job5_AFastFallIsSlowedByOneATickExceptInZeroGravity()
    {
        Player player = AddPlayer();
        // A fall at 45 loses 1, to 44. A fall at 39 is left alone, and in ZeroG nothing is taken.
        player.mainBodyChunk.vel.y = -45f;
        player.Update(false);
        Assert.Equal(-44f, player.mainBodyChunk.vel.y);
        player.mainBodyChunk.vel.y = -39f;
        player.Update(false);
        Assert.Equal(-39f, player.mainBodyChunk.vel.y);
        player.bodyMode = Player.BodyModeIndex.ZeroG;
        player.mainBodyChunk.vel.y = -45f;
        player.Update(false);
        Assert.Equal(-45f, player.mainBodyChunk.vel.y);
    }

    [Fact]
    public void Job6_EnergyRefillsAndPaysForOneAirJumpPerAirborneStretch()
    {
        Player player = AddPlayer();
        DropStrike strike = Strike(player);
        // Energy refills over three updates up to 1000 and does not go past it.
        strike.Energy = 998;
        for (int i = 0; i < 3; i++) player.Update(false);
        Assert.Equal(1000, strike.Energy);
        // Up plus jump plus pickup in the air gives an upward jump of 30 costing 250, taking
        // energy from 1000 to 750.
        Press(player, y: 1, jump: true, pickup: true);
        player.Update(false);
        Assert.Equal(new Vector2(0f, 30f), player.mainBodyChunk.vel);
        Assert.Equal(750, strike.Energy);
        // The same input is still held, yet there is no second jump while the player stays
        // airborne.
        player.mainBodyChunk.vel = Vector2.zero;
        player.Update(false);
        Assert.Equal(Vector2.zero, player.mainBodyChunk.vel);
        // Standing ends the airborne stretch; with x: 1 the jump comes out as (15, 20).
        player.bodyMode = Player.BodyModeIndex.Stand;
        Press(player, x: 1, y: 1, jump: true, pickup: true);
        player.Update(false);
        Assert.Equal(new Vector2(15f, 20f), player.mainBodyChunk.vel);
    }

    [Fact]
    public void AnAirJumpNeedsPickupUnlessSimplifiedAndEnoughEnergy()
    {
        Player player = AddPlayer();
        Press(player, y: 1, jump: true);
        // With simplified rush off, jump without pickup does nothing. With it on, 100 energy is
        // too little and 300 gives a jump of 30.
        player.Update(false);
        Assert.Equal(0f, player.mainBodyChunk.vel.y);
        Plugin.option.cfgsimplifiedrush.Value = true;
        Strike(player).Energy = 100;
        player.Update(false);
        Assert.Equal(0f, player.mainBodyChunk.vel.y);
        Strike(player).Energy = 300;
        player.Update(false);
        Assert.Equal(30f, player.mainBodyChunk.vel.y);
    }

    [Fact]
    public void SparksShowWhichCostsAreAffordable()
    {
        Player player = AddPlayer();
        // Runs 40 updates at a fixed energy and collects the distinct spark colours. Earlier
        // sparks are removed first, so each call sees only its own.
        Color[] SparkColours(int energy)
        {
            room.updateList.RemoveAll(obj => obj is Spark);
            for (int i = 0; i < 40; i++)
            {
                Strike(player).Energy = energy;
                player.Update(false);
            }
            return room.updateList.OfType<Spark>().Select(spark => spark.color).Distinct().ToArray();
        }
        // At 100 energy no sparks appear. At 300, which covers the 250 air jump, they are light
        // blue. At 600 they are cyan.
        Assert.Empty(SparkColours(100));
        Assert.Equal(new[] { new Color(0.11764706f, 0.78431374f, 1f) }, SparkColours(300));
        Assert.Equal(new[] { Color.cyan }, SparkColours(600));
    }

    [Fact]
    public void Job7_ADiveStrikesANearbyCreatureWithTheDiveDamageAndLeavesCyanSparks()
    {
        // A strike damage of 0.25 takes a fresh fly from 1 to 0.75.
        Plugin.option.cfgstrikedmg.Value = 0.25f;
        Player player = AddPlayer();
        Fly fly = Host.AddCreature<Fly>(room, player.mainBodyChunk.pos + new Vector2(0f, -40f));
        Strike(player).Energy = 600;
        Press(player, jump: true, pickup: true);
        room.Update();
        // Jump and pickup with no up direction make a dive. Every chunk goes to -30, energy falls
        // from 600 to 101, and the strike ends on the hit.
        Assert.All(player.bodyChunks, chunk => Assert.Equal(-30f, chunk.vel.y));
        Assert.Equal(101, Strike(player).Energy);
        Assert.Equal(0.75f, ((HealthState)fly.State).health, 3);
        Assert.Same(player.abstractCreature, fly.killTag);
        Assert.False(Strike(player).onStrike);
        // Old sparks are cleared so the next update's sparks can be checked: they are plain cyan
        // Sparks, with no CyanSpark objects.
        room.updateList.RemoveAll(obj => obj is Spark);
        room.Update();
        Assert.Empty(room.updateList.OfType<CyanSpark>());
        Assert.Equal(new[] { Color.cyan }, room.updateList.OfType<Spark>().Select(spark => spark.color).Distinct());
    }

    [Fact]
    public void ADiveKillsAWeakCreatureAndLandingCancelsAStrikeThatMissed()
    {
        Player player = AddPlayer();
        Fly weak = Host.AddCreature<Fly>(room, player.mainBodyChunk.pos);
        ((HealthState)weak.State).health = 0.2f;
        Press(player, jump: true, pickup: true);
        player.Update(false);
        // A fly at 0.2 health dies on the dive and carries the player's kill tag.
        Assert.True(weak.dead);
        Assert.Same(player.abstractCreature, weak.killTag);
        player.Update(false);
        // A dive that has hit nothing stays active. canJump 5 counts as landing and ends it.
        Assert.True(Strike(player).onStrike);
        player.canJump = 5;
        Press(player);
        player.Update(false);
        Assert.False(Strike(player).onStrike);
    }

    [Fact]
    public void ADiveStrikesACreatureThatHasNoHealthState()
    {
        Player player = AddPlayer();
        Fly fly = Host.AddCreature<Fly>(room, player.mainBodyChunk.pos);
        // The creature's state is a plain CreatureState, so the strike only tags the fly and does
        // not kill it.
        fly.abstractCreature.state = new CreatureState();
        Press(player, jump: true, pickup: true);
        player.Update(false);
        Assert.Same(player.abstractCreature, fly.killTag);
        Assert.False(fly.dead);
    }

    [Fact]
    public void AStrikeCheaperThanTheJumpIsAffordableOnItsOwn()
    {
        // The jump costs 500 and the strike 250, so 400 energy pays for the strike but not for the
        // jump.
        Plugin.option.cfgjumpenergy.Value = 500;
        Plugin.option.cfgstrikeenergy.Value = 250;
        Player player = AddPlayer();
        Strike(player).Energy = 400;
        Press(player, y: 1, jump: true, pickup: true);
        player.Update(false);
        Assert.Equal(Vector2.zero, player.mainBodyChunk.vel);
        Press(player, jump: true, pickup: true);
        player.Update(false);
        Assert.Equal(-30f, player.mainBodyChunk.vel.y);
        // 400 less the 250 strike is 150; the expected 152 includes the refill over the two
        // updates.
        Assert.Equal(152, Strike(player).Energy);
    }

    [Fact]
    public void Job8_AnUnderwaterDischargeAfterFiveSecondsHurtsCreaturesWithin100()
    {
        Player player = AddPlayer();
        Fly near = Host.AddCreature<Fly>(room, player.mainBodyChunk.pos + new Vector2(80f, 0f));
        Fly far = Host.AddCreature<Fly>(room, player.mainBodyChunk.pos + new Vector2(150f, 0f));
        player.bodyMode = Player.BodyModeIndex.Swimming;
        // In water, jump and pickup do not spend energy at once. Energy stays at 1000 until
        // TimeStacker reaches 5, and then the discharge costs 500.
        Press(player, jump: true, pickup: true);
        player.Update(false);
        Assert.Equal(1000, Strike(player).Energy);
        Strike(player).TimeStacker = 5f;
        player.Update(false);
        Assert.Equal(500, Strike(player).Energy);
        // The fly 80 away, inside 100, drops from 1 to -4; the fly 150 away is untouched.
        Assert.Equal(-4f, ((HealthState)near.State).health, 3);
        Assert.Equal(1f, ((HealthState)far.State).health);
    }

    [Fact]
    public void Job9_AZeroGBoostFollowsTheInputAtMostOnceASecondAndNotOnAPole()
    {
        Player player = AddPlayer();
        player.bodyMode = Player.BodyModeIndex.ZeroG;
        // TimeStacker 1 lets the boost fire. It follows x: 1 to a velocity of (20, 0) and costs
        // 250.
        Strike(player).TimeStacker = 1f;
        Press(player, x: 1, jump: true, pickup: true);
        player.Update(false);
        Assert.Equal(new Vector2(20f, 0f), player.mainBodyChunk.vel);
        Assert.Equal(750, Strike(player).Energy);
        player.mainBodyChunk.vel = Vector2.zero;
        player.bodyMode = Player.BodyModeIndex.ZeroG;
        // The input is the same, but TimeStacker is no longer at 1, so no boost is given. ZeroG is
        // set again before this update.
        player.Update(false);
        Assert.Equal(Vector2.zero, player.mainBodyChunk.vel);
        Strike(player).TimeStacker = 1f;
        player.animation = Player.AnimationIndex.ZeroGPoleGrab;
        // Even with TimeStacker at 1, grabbing a zero-g pole gives no boost.
        player.Update(false);
        Assert.Equal(Vector2.zero, player.mainBodyChunk.vel);
    }

    [Fact]
    public void Job11_MLCatHoldsTheListedCreaturesUnstunnedInOneHand()
    {
        Player player = AddPlayer(), other = AddPlayer("White");
        Fly fly = Host.AddCreature<Fly>(room, Vector2.zero);
        // A base Creature is not on the list, so MLCat can't grab it at all.
        Creature unlisted = Host.AddCreature<Creature>(room, Vector2.zero);
        Assert.True(player.IsCreatureLegalToHoldWithoutStun(fly));
        Assert.Equal(Player.ObjectGrabability.OneHand, player.Grabability(fly));
        Assert.False(player.IsCreatureLegalToHoldWithoutStun(unlisted));
        Assert.Equal(Player.ObjectGrabability.CantGrab, player.Grabability(unlisted));
        Assert.False(other.IsCreatureLegalToHoldWithoutStun(fly));
        Assert.Equal(Player.ObjectGrabability.CantGrab, other.Grabability(fly));
    }

    [Fact]
    public void Job12_MaulingGivesMLCatHalfAFoodPipEvery40Ticks()
    {
        Player player = AddPlayer(), other = AddPlayer("White");
        for (int i = 0; i < 80; i++)
        {
            // 80 ticks at 40 each give two half pips, which make one full food pip. The White
            // player gets no food and no quarter pips.
            player.MaulingUpdate(0);
            other.MaulingUpdate(0);
        }
        Assert.Equal(1, player.playerState.foodInStomach);
        Assert.Equal(0, other.playerState.foodInStomach + other.playerState.quarterFoodPoints);
    }

    [Fact]
    public void Job13_MLCatTossesASpearLetsGoOfAnyWeaponAndPaysBreath()
    {
        Player player = AddPlayer(), other = AddPlayer("White");
        Spear spear = new Spear(), othersSpear = new Spear();
        Weapon rock = new Weapon();
        player.Grab(spear, 0);
        player.Grab(rock, 1);
        other.Grab(othersSpear, 0);
        // MLCat's two throws together raise aerobicLevel to 1.5. The spear is not thrown but
        // released with a velocity of (0, 4), the rock is thrown, and both hands end empty.
        player.ThrowObject(0, false);
        player.ThrowObject(1, false);
        other.ThrowObject(0, false);
        Assert.Equal(1.5f, player.aerobicLevel);
        Assert.NotEqual(Weapon.Mode.Thrown, spear.mode);
        Assert.Equal(new Vector2(0f, 4f), spear.firstChunk.vel);
        Assert.Equal(Weapon.Mode.Thrown, rock.mode);
        Assert.All(player.grasps, Assert.Null);
        Assert.Equal(Weapon.Mode.Thrown, othersSpear.mode);
        Assert.Equal(0f, other.aerobicLevel);
    }

    [Fact]
    public void Job14_SlidesRocketJumpsAndSwimmingAreFaster()
    {
        Player player = AddPlayer();
        player.animation = Player.AnimationIndex.BellySlide;
        player.mainBodyChunk.vel = new Vector2(10f, 0f);
        // A belly slide raises the speed from 10 to 12, and a rocket jump from 10 to 10.5.
        player.Update(false);
        Assert.Equal(12f, player.mainBodyChunk.vel.x, 3);
        player.animation = Player.AnimationIndex.RocketJump;
        player.mainBodyChunk.vel = new Vector2(10f, 0f);
        player.Update(false);
        Assert.Equal(10.5f, player.mainBodyChunk.vel.x, 3);
        player.animation = Player.AnimationIndex.None;
        player.bodyMode = Player.BodyModeIndex.Swimming;
        Press(player, x: 1, y: 1);
        player.mainBodyChunk.vel = Vector2.zero;
        player.Update(false);
        // Swimming up and to the right from rest adds 0.5 on each axis; at 7 along x nothing is
        // added.
        Assert.Equal(new Vector2(0.5f, 0.5f), player.mainBodyChunk.vel);
        player.mainBodyChunk.vel = new Vector2(7f, 0f);
        player.Update(false);
        Assert.Equal(new Vector2(7f, 0f), player.mainBodyChunk.vel);
    }

    [Fact]
    public void Job18_AnMLCatPlayerWithinASporeCloudsReachLosesAir()
    {
        Player player = AddPlayer(), other = AddPlayer("White");
        // The cloud sits 30 units away with radius 10, and the player is checked for being in
        // reach only after the cloud's update.
        SporeCloud cloud = new SporeCloud(player.mainBodyChunk.pos + new Vector2(30f, 0f), 10f);
        room.AddObject(cloud);
        cloud.Update(false);
        player.Update(false);
        other.Update(false);
        // Air goes from 1 to 0 for MLCat only.
        Assert.Equal(0f, player.airInLungs);
        Assert.Equal(1f, other.airInLungs);
        cloud.pos += new Vector2(100f, 0f);
        cloud.Update(false);
        player.Update(false);
        // After the cloud moves 100 further away and updates, no air is lost.
        Assert.Equal(0f, player.airInLungs);
        cloud.pos -= new Vector2(100f, 0f);
        cloud.Update(false);
        player.Update(false);
        player.Update(false);
        // Back in reach, one cloud update costs one unit, even over two player updates.
        Assert.Equal(-1f, player.airInLungs);
        SporeCloud far = new SporeCloud(cloud.pos + new Vector2(300f, 0f), 10f);
        room.AddObject(far);
        cloud.Update(false);
        far.Update(false);
        player.Update(false);
        // A second cloud 300 away adds no extra loss: the one more unit lost takes air to -2.
        Assert.Equal(-2f, player.airInLungs);
    }
}
