/*
 * Puts MLCat and other players against electric hazards: centipede shocks, a powered ZapCoil and
 * ElectricDeath lightning. Each test asserts that other creatures are hurt or killed while the
 * MLCat player survives.
 */
using System.Linq;
using RWCustom;
using UnityEngine;
using Xunit;

public class HazardTests : Scene
{
    [Fact]
    public void Job15_ACentipedeShocksOthersButOnlyBlastsAndStunsMLCat()
    {
        Player player = AddPlayer(), other = AddPlayer("White");
        Centipede centipede = Host.AddCreature<Centipede>(room, new Vector2(520f, 300f));
        // A plain centipede's shock leaves MLCat untouched. A red one stuns MLCat for 50 and sets
        // off one explosion without killing it. The same red shock kills a White player.
        centipede.Shock(player);
        Assert.False(player.dead);
        Assert.Equal(0, player.stun);
        centipede.Red = true;
        centipede.Shock(player);
        Assert.False(player.dead);
        Assert.Equal(50, player.stun);
        Assert.Single(room.updateList.OfType<Explosion>());
        centipede.Shock(other);
        Assert.True(other.dead);
    }

    [Fact]
    public void Job16_APoweredCoilKillsACreaturePressedAgainstItButNotMLCat()
    {
        // The coil spans x 530 to 560. ContactPoint (1, 0) marks every chunk, the fly's at x 500
        // and the player's alike, as pressing rightward.
        ZapCoil coil = new ZapCoil(new FloatRect(530f, 200f, 560f, 400f));
        room.AddObject(coil);
        Player player = AddPlayer();
        Fly fly = Host.AddCreature<Fly>(room, new Vector2(500f, 250f));
        foreach (BodyChunk chunk in player.bodyChunks.Append(fly.mainBodyChunk)) chunk.ContactPoint = new IntVector2(1, 0);
        coil.Update(false);
        Assert.True(fly.dead);
        Assert.False(player.dead);
    }

    [Fact]
    public void Job17_DeathLightningHurtsCreaturesButSparesMLCat()
    {
        ElectricDeath lightning = new ElectricDeath { Intensity = 1f };
        room.AddObject(lightning);
        Player player = AddPlayer();
        Fly fly = Host.AddCreature<Fly>(room, new Vector2(400f, 300f));
        // ContactPoint (0, -1) marks each chunk as touching the ground below it.
        foreach (BodyChunk chunk in player.bodyChunks.Append(fly.mainBodyChunk)) chunk.ContactPoint = new IntVector2(0, -1);
        // A chunk is sparked in about one update of four, for about 0.95 damage: near 95 in 400
        // updates, and near 24 if the player's sparks ended the update before the fly.
        for (int i = 0; i < 400; i++) lightning.Update(false);
        Assert.True(((HealthState)fly.State).health < -49f);
        // The player's health stays at the full 1 through all 400 updates.
        Assert.Equal(1f, player.playerState.health);
    }
}
