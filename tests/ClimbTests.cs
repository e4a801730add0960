/*
 * Drives MLCat players through the two climb modes and checks the hands during a climb. A solid
 * tile 20 units above the head chunk lets the player climb the ceiling. A wall behind the player
 * plus that player's own held key lets it climb the back wall. Each test sets tiles, input and
 * options on the shared scene, then calls Player.Update or PlayerGraphics.Update by hand. It then
 * reads bodyMode, chunk velocities and hand hunt positions.
 */
using MLCat;
using SlugTemplate;
using UnityEngine;
using Xunit;

public class ClimbTests : Scene
{
    /// <summary>
    /// Reads the tile 20 units straight above bodyChunks[0], so a test can add or remove the
    /// ceiling that the climb looks for.
    /// </summary>
    Room.Tile CeilingAbove(Player player) => room.GetTile(player.bodyChunks[0].pos + new Vector2(0f, 20f));

    [Fact]
    public void Job10_CeilingClimbHoldsUnderASolidTileMovesSidewaysAndEndsWithoutIt()
    {
        Player player = AddPlayer();
        CeilingAbove(player).Solid = true;
        Press(player, x: 1, y: 1);
        player.Update(false);
        Assert.Equal(MantisEnum.CeilingClimb, player.bodyMode);
        // Both chunks get the same velocity, so the body moves as one piece along the ceiling;
        // with x: 1 that movement is to the right with no vertical part.
        Assert.Equal(player.bodyChunks[0].vel, player.bodyChunks[1].vel);
        Assert.True(player.mainBodyChunk.vel.x > 0f && player.mainBodyChunk.vel.y == 0f);
        CeilingAbove(player).Solid = false;
        player.Update(false);
        Assert.Equal(Player.BodyModeIndex.Default, player.bodyMode);
    }

    [Fact]
    public void NoCeilingClimbWhileSwimmingOrWithTheOptionOff()
    {
        Player player = AddPlayer();
        CeilingAbove(player).Solid = true;
        Press(player, y: 1);
        player.bodyMode = Player.BodyModeIndex.Swimming;
        player.Update(false);
        Assert.Equal(Player.BodyModeIndex.Swimming, player.bodyMode);
        // The option is turned off only after the swimming check, so the first assertion shows
        // that swimming alone blocks the climb.
        Plugin.option.cfgceilingclimb.Value = false;
        player.bodyMode = Player.BodyModeIndex.Default;
        player.Update(false);
        Assert.Equal(Player.BodyModeIndex.Default, player.bodyMode);
    }

    [Fact]
    public void Job10_BackWallClimbFollowsEachPlayersOwnKeyAndEndsWhenReleased()
    {
        // The second player, number 1, uses cfgclimbkey2, and that key is held. The first player's
        // key is not held, so it stays in Default.
        Plugin.option.cfgclimbkey2.Value = KeyCode.RightShift;
        Player first = AddPlayer(), second = AddPlayer(playerNumber: 1);
        room.GetTile(first.mainBodyChunk.pos).wallbehind = true;
        Input.held.Add(KeyCode.RightShift);
        Press(second, y: -1);
        first.Update(false);
        second.Update(false);
        Assert.Equal(Player.BodyModeIndex.Default, first.bodyMode);
        Assert.Equal(MantisEnum.BackWallClimb, second.bodyMode);
        Assert.True(second.mainBodyChunk.vel.y < 0f && second.mainBodyChunk.vel.x == 0f);
        // With no direction pressed the climber holds still, so the lower chunk's velocity is
        // zero.
        Press(second);
        second.Update(false);
        Assert.Equal(Vector2.zero, second.bodyChunks[1].vel);
        Input.held.Clear();
        second.Update(false);
        Assert.Equal(Player.BodyModeIndex.Default, second.bodyMode);
    }

    [Fact]
    public void Job10_ACeilingClimbersHandsHoldTheirGripThenStepAhead()
    {
        Player player = AddPlayer();
        PlayerGraphics graphics = new PlayerGraphics(player);
        Sprites(graphics);
        CeilingAbove(player).Solid = true;
        Press(player, x: 1, y: 1);
        player.Update(false);
        graphics.Update();
        Assert.Equal(Limb.Mode.HuntAbsolutePosition, graphics.hands[0].mode);
        // The two hands grip 20 units apart on the same row, with the leading hand at x 530.
        Assert.Equal(new Vector2(530f, 320f), graphics.hands[0].absoluteHuntPos);
        Assert.Equal(new Vector2(510f, 320f), graphics.hands[1].absoluteHuntPos);
        foreach (BodyChunk chunk in player.bodyChunks) chunk.pos.x += 10f;
        // A 10 unit shift leaves the grip where it was. The further 15, 25 in all, makes the
        // leading hand step ahead by the same 25, to 555.
        graphics.Update();
        Assert.Equal(new Vector2(530f, 320f), graphics.hands[0].absoluteHuntPos);
        foreach (BodyChunk chunk in player.bodyChunks) chunk.pos.x += 15f;
        graphics.Update();
        Assert.Equal(new Vector2(555f, 320f), graphics.hands[0].absoluteHuntPos);
        // Once out of the climb, the hand no longer engages in movement.
        player.bodyMode = Player.BodyModeIndex.Default;
        Assert.False(graphics.hands[0].EngageInMovement());
    }
}
