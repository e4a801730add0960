/*
 * Exercises the oracle behaviour when it meets an MLCat in the room named DM_AI. It covers which
 * action SeePlayer picks, the staged curious meeting, the replaced give-mark conversation, the
 * first dialog's feeding and the sleepover redirect. The choices depend on SSaiConversationsHad
 * and SLOracleState.playerEncounters in the story save, read through Save. Tests set
 * inActionCounter to a frame and call Update once to reach each scripted step.
 */
using System.Linq;
using MoreSlugcats;
using UnityEngine;
using Xunit;
using Actions = MoreSlugcats.MoreSlugcatsEnums.SSOracleBehaviorAction;

public class OracleTests : Scene
{
    readonly Player player;
    readonly SSOracleBehavior behavior;
    MiscWorldSaveData Save => room.game.GetStorySession.saveState.miscWorldSaveData;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with a fresh room name,
    /// player, DM oracle, and a behaviour whose player is set directly.
    /// </summary>
    public OracleTests()
    {
        room.abstractRoom.name = "DM_AI";
        player = AddPlayer();
        Oracle oracle = new Oracle(MoreSlugcatsEnums.OracleID.DM);
        room.AddObject(oracle);
        behavior = new SSOracleBehavior(oracle) { player = player };
    }

    [Fact]
    public void Job21_SeeingMLCatChoosesTheMeetingByConversationsAndEncounters()
    {
        // With no conversations and no encounters, SeePlayer starts the slumber party. One
        // encounter moves it to the after-give-mark talk. One conversation with no encounters
        // picks the curious meeting.
        behavior.SeePlayer();
        Assert.Equal(Actions.Moon_SlumberParty, behavior.action);
        Save.SLOracleState.playerEncounters = 1;
        behavior.SeePlayer();
        Assert.Equal(Actions.Moon_AfterGiveMark, behavior.action);
        Save.SSaiConversationsHad = 1;
        Save.SLOracleState.playerEncounters = 0;
        behavior.SeePlayer();
        Assert.Equal(Actions.MeetWhite_ThirdCurious, behavior.action);
        // In SS_AI the behaviour leaves action as it was, which is null here.
        room.abstractRoom.name = "SS_AI";
        behavior.action = null;
        behavior.SeePlayer();
        Assert.Null(behavior.action);
    }

    [Fact]
    public void Job21_TheCuriousMeetingGreetsDrawsACircleAndShowsItsImages()
    {
        SSOracleBehavior.SSOracleMeetWhite meet = new SSOracleBehavior.SSOracleMeetWhite(behavior);
        behavior.NewAction(Actions.MeetWhite_ThirdCurious);
        // Each counter value is one scripted frame. At 180 it greets with two lines, at 460 it
        // adds the projection circle to the room, at 535 the circle has radius 18, and at 771 it
        // moves on to the images action.
        behavior.inActionCounter = 180;
        meet.Update();
        Assert.Equal(new[] { "Hello there.", "Are my words reaching you?" }, behavior.dialogBox.messages);
        behavior.inActionCounter = 460;
        meet.Update();
        Assert.Contains(meet.myProjectionCircle, room.updateList);
        behavior.inActionCounter = 535;
        meet.Update();
        Assert.Equal(18f, meet.myProjectionCircle.radius, 3);
        behavior.inActionCounter = 771;
        meet.Update();
        Assert.Equal(Actions.MeetWhite_SecondImages, behavior.action);
        // From index 1, NextCommunication shows the two images, sets a pause of 330 and advances
        // to index 2.
        meet.communicationIndex = 1;
        meet.NextCommunication();
        Assert.Equal(new[] { "AIimg3a_m", "AIimg3d_DM" }, meet.showImage.imageNames);
        Assert.Equal(330, meet.communicationPause);
        Assert.Equal(2, meet.communicationIndex);
        // With the session switched to White, an Update leaves both pearl flags set.
        room.game.session.characterStats.name = SlugcatStats.Name.White;
        behavior.pearlPickupReaction = behavior.lastPearlPickedUp = true;
        meet.Update();
        Assert.True(behavior.pearlPickupReaction && behavior.lastPearlPickedUp);
    }

    [Fact]
    public void Job21_TheGiveMarkTalkIsReplacedAndShortOnLaterVisits()
    {
        // The give-mark conversation is filled with 10 events and an unrelated ID gets none. With
        // two encounters, the after-mark conversation is a single warning line.
        Assert.Equal(10, new SSOracleBehavior.PebblesConversation(behavior, null, MoreSlugcatsEnums.ConversationID.MoonGiveMark).events.Count);
        Assert.Empty(new SSOracleBehavior.PebblesConversation(behavior, null, new Conversation.ID("Other")).events);
        Save.SLOracleState.playerEncounters = 2;
        var later = new SSOracleBehavior.PebblesConversation(behavior, null, MoreSlugcatsEnums.ConversationID.MoonGiveMarkAfter);
        Assert.Equal("I'm sorry, but I'm afraid it's dangerous for you to linger in my structure for too long.", ((Conversation.TextEvent)later.events.Single()).text);
    }

    [Fact]
    public void Job21_TheFirstDialogPullsFeedsAndCountsTheEncounterOnlyOnce()
    {
        var meet = new SSOracleBehavior.SSOracleMeetWhite(behavior) { myProjectionCircle = new ProjectionCircle(Vector2.zero, 0f, 3f) };
        Save.SSaiConversationsHad = 1;
        behavior.NewAction(Actions.MeetWhite_StartDialog);
        meet.Update();
        // The first frame of StartDialog pulls the player, which gives it velocity.
        Assert.NotEqual(Vector2.zero, player.mainBodyChunk.vel);
        behavior.inActionCounter = 48;
        meet.Update();
        // Frame 48 feeds 12 pips. Frame 180 records the encounter and switches to the
        // after-give-mark talk.
        Assert.Equal(12, player.playerState.foodInStomach);
        behavior.inActionCounter = 180;
        meet.Update();
        Assert.Equal(1, Save.SLOracleState.playerEncounters);
        Assert.Equal(Actions.Moon_AfterGiveMark, behavior.action);
        behavior.NewAction(Actions.MeetWhite_StartDialog);
        behavior.inActionCounter = 48;
        meet.Update();
        // The encounter is already counted, so a second pass at frame 48 feeds nothing. Only after
        // encounters is reset to 0 does it feed another 12, for 24 in all.
        Assert.Equal(12, player.playerState.foodInStomach);
        Save.SLOracleState.playerEncounters = 0;
        behavior.NewAction(Actions.MeetWhite_StartDialog);
        behavior.inActionCounter = 48;
        meet.Update();
        Assert.Equal(24, player.playerState.foodInStomach);
    }

    [Fact]
    public void Job21_TheSleepoverIsRedirectedUntilTwoEncountersAndPanicsOnce()
    {
        var sleepover = new SSOracleBehavior.SSSleepoverBehavior(behavior);
        behavior.NewAction(Actions.Moon_SlumberParty);
        sleepover.Update();
        // Without the mark, the sleepover becomes the curious meeting. With theMark set, it
        // becomes the after-give-mark talk.
        Assert.Equal(Actions.MeetWhite_ThirdCurious, behavior.action);
        room.game.GetStorySession.saveState.deathPersistentSaveData.theMark = true;
        behavior.NewAction(Actions.Moon_SlumberParty);
        sleepover.Update();
        Assert.Equal(Actions.Moon_AfterGiveMark, behavior.action);
        behavior.conversation = new Conversation(MoreSlugcatsEnums.ConversationID.MoonGiveMark);
        for (int i = 0; i < 5; i++) behavior.conversation.events.Add(new Conversation.DialogueEvent(behavior.conversation));
        // Two updates over the five-event give-mark conversation raise encounters only to 1, not
        // 2.
        sleepover.Update();
        sleepover.Update();
        Assert.Equal(1, Save.SLOracleState.playerEncounters);
        Save.SLOracleState.playerEncounters = 2;
        behavior.NewAction(Actions.Moon_SlumberParty);
        sleepover.Update();
        // At two encounters the slumber party is kept.
        Assert.Equal(Actions.Moon_SlumberParty, behavior.action);
    }
}
