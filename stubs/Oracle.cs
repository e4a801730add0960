// Stand-in for the game's oracles: the oracle, its projection screen, its behaviour and sub-behaviours, and its conversations.
using System.Collections.Generic;
using RWCustom;
using UnityEngine;

public class Oracle : PhysicalObject
{
    public OracleID ID;
    public ProjectionScreen myScreen = new ProjectionScreen();
    public Oracle(OracleID id) { ID = id; }

    public class OracleID : ExtEnum<OracleID>
    {
        public OracleID(string value, bool register = false) : base(value, register) { }
    }
}

public class ProjectionScreen
{
    /// <summary>
    /// The cycle time is ignored, and the returned image is put in no room and kept by nothing. The
    /// game's screen keeps each image it adds and places it in the room so that it shows.
    /// </summary>
    public ProjectedImage AddImage(List<string> names, int cycleTime) => new ProjectedImage { imageNames = names };
}

public class ProjectedImage : UpdatableAndDeletable
{
    public List<string> imageNames;
}

public class Conversation
{
    public ID id;
    public List<DialogueEvent> events = new List<DialogueEvent>();
    public Conversation(ID id) { this.id = id; }
    /// <summary>
    /// The text comes back unchanged, while the game looks it up among the translations for the
    /// current language.
    /// </summary>
    public string Translate(string s) => s;

    public class ID : ExtEnum<ID>
    {
        public ID(string value, bool register = false) : base(value, register) { }
    }

    public class DialogueEvent
    {
        public Conversation owner;
        public DialogueEvent(Conversation owner) { this.owner = owner; }
    }

    public class TextEvent : DialogueEvent
    {
        public string text;
        /// <summary>
        /// initialWait and textLinger are dropped, so the event carries no timing. The game's text
        /// event waits and lingers by these counts.
        /// </summary>
        public TextEvent(Conversation owner, int initialWait, string text, int textLinger) : base(owner) { this.text = text; }
    }
}

public class SSOracleBehavior
{
    public Oracle oracle;
    public Player player;
    public RainWorld rainWorld = Custom.rainWorld;
    public Action action;
    public int inActionCounter;
    public MovementBehavior movementBehavior;
    public float investigateAngle;
    public Conversation conversation;
    public HUD.DialogBox dialogBox = new HUD.DialogBox();
    public bool pearlPickupReaction, lastPearlPickedUp;

    public SSOracleBehavior(Oracle oracle) { this.oracle = oracle; }

    public void SeePlayer() => On.SSOracleBehavior.Chain_SeePlayer(s => { })(this);
    public void NewAction(Action nextAction) { action = nextAction; inActionCounter = 0; }
    public void SpecialEvent(string eventName) { }
    public string Translate(string s) => s;

    public class Action : ExtEnum<Action>
    {
        public Action(string value, bool register = false) : base(value, register) { }
    }

    public class MovementBehavior : ExtEnum<MovementBehavior>
    {
        public MovementBehavior(string value, bool register = false) : base(value, register) { }
        public static readonly MovementBehavior Investigate = new MovementBehavior("Investigate", true);
    }

    public class SubBehavior
    {
        public SSOracleBehavior owner;
        public SubBehavior(SSOracleBehavior owner) { this.owner = owner; }
        public Oracle oracle => owner.oracle;
        public Action action => owner.action;
    }

    public class SSOracleMeetWhite : SubBehavior
    {
        public ProjectedImage showImage;
        public int communicationIndex, communicationPause;
        public MoreSlugcats.ProjectionCircle myProjectionCircle;
        public SSOracleMeetWhite(SSOracleBehavior owner) : base(owner) { }
        public void Update() => On.SSOracleBehavior.SSOracleMeetWhite.Chain_Update(s => { })(this);
        public void NextCommunication() => On.SSOracleBehavior.SSOracleMeetWhite.Chain_NextCommunication(s => s.communicationIndex++)(this);
    }

    public class SSSleepoverBehavior : SubBehavior
    {
        public SSSleepoverBehavior(SSOracleBehavior owner) : base(owner) { }
        public void Update() => On.SSOracleBehavior.SSSleepoverBehavior.Chain_Update(s => { })(this);
    }

    public class PebblesConversation : Conversation
    {
        public SSOracleBehavior owner;
        public SubBehavior convBehav;

        // As in the game, a conversation adds its events as it is made.
        public PebblesConversation(SSOracleBehavior owner, SubBehavior convBehav, ID id) : base(id)
        {
            this.owner = owner;
            this.convBehav = convBehav;
            AddEvents();
        }

        public void AddEvents() => On.SSOracleBehavior.PebblesConversation.Chain_AddEvents(s => { })(this);

        public class PauseAndWaitForStillEvent : DialogueEvent
        {
            public PauseAndWaitForStillEvent(Conversation owner, SubBehavior convBehav, int pauseFrames) : base(owner) { }
        }
    }
}

namespace MoreSlugcats
{
    public class ProjectionCircle : UpdatableAndDeletable
    {
        public Vector2 pos;
        public float radius;
        public ProjectionCircle(Vector2 pos, float radius, float speed) { this.pos = pos; this.radius = radius; }
    }

    public static class MoreSlugcatsEnums
    {
        public static class SSOracleBehaviorAction
        {
            public static readonly SSOracleBehavior.Action Moon_AfterGiveMark = new SSOracleBehavior.Action("Moon_AfterGiveMark", true),
                Moon_SlumberParty = new SSOracleBehavior.Action("Moon_SlumberParty", true), MeetWhite_ThirdCurious = new SSOracleBehavior.Action("MeetWhite_ThirdCurious", true),
                MeetWhite_SecondImages = new SSOracleBehavior.Action("MeetWhite_SecondImages", true), MeetWhite_StartDialog = new SSOracleBehavior.Action("MeetWhite_StartDialog", true);
        }

        public static class ConversationID
        {
            public static readonly Conversation.ID MoonGiveMark = new Conversation.ID("MoonGiveMark", true), MoonGiveMarkAfter = new Conversation.ID("MoonGiveMarkAfter", true);
        }

        public static class OracleID
        {
            public static readonly Oracle.OracleID DM = new Oracle.OracleID("DM", true);
        }
    }
}
