/*
 * Takes over the DM oracle's meeting in the DM_AI room for the mod's campaign and slugcat, using
 * the save's SLOracleState.playerEncounters as the progress counter. SeePlayer picks the opening
 * action from that counter and SSaiConversationsHad. The MeetWhite Update then steps ThirdCurious
 * and StartDialog by inActionCounter ticks, NextCommunication swaps in custom images during
 * SecondImages, and AddEvents supplies the spoken lines for the give-mark conversations. The
 * sleepover Update redirects a SlumberParty and, once per hook object, bumps the counter and fires
 * the panic event. Hook must run once before any of this applies, and outside the mod's campaign
 * every handler calls the original method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using MoreSlugcats;
using RWCustom;
using SlugTemplate;
using UnityEngine;

namespace MLCat
{
    /// <summary>
    /// One instance's fields are shared by every hooked call, whichever oracle triggers it.
    /// </summary>
    internal class DMOracleHook
    {
        /// <summary>
        /// Copy of the save's SLOracleState.playerEncounters, taken when the StartDialog sequence
        /// ends.
        /// </summary>
        public int MeetCount;

        /// <summary>
        /// Set the first time the sleepover hook fires the panic event and not cleared in this
        /// class, so that event and its encounter increment happen at most once per instance, even
        /// across cycles.
        /// </summary>
        public bool Inited = false;
        public DMOracleHook()
        {
        }
        /// <summary>
        /// Subscribes the five handlers; each call adds another subscription, so calling it twice
        /// runs every handler twice.
        /// </summary>
        public void Hook()
        {
            On.SSOracleBehavior.SeePlayer += DMOraclePatch;
            On.SSOracleBehavior.SSOracleMeetWhite.Update += SSOracleMeetWhite_Update;
            On.SSOracleBehavior.SSOracleMeetWhite.NextCommunication += SSOracleMeetWhite_NextCommunication;		
            On.SSOracleBehavior.PebblesConversation.AddEvents += DMConversation_AddEvents;
            On.SSOracleBehavior.SSSleepoverBehavior.Update += SSSleepoverBehavior_Update;
        }

        /// <summary>
        /// Runs the original sleepover logic first, then, only in the mod's campaign with the mod's
        /// slugcat as first alive player, adds the panic trigger and the SlumberParty redirect.
        /// </summary>
        private void SSSleepoverBehavior_Update(On.SSOracleBehavior.SSSleepoverBehavior.orig_Update orig, SSOracleBehavior.SSSleepoverBehavior self)
        {
            orig.Invoke(self);

            if (self.owner.oracle.room.game.session.characterStats.name.value == Plugin.MLname && (self.owner.oracle.room.game.FirstAlivePlayer.realizedCreature as Player).slugcatStats.name == Plugin.MLStats)
            {

                // Reads the owner's action rather than the sub-behavior's, so it catches the
                // AfterGiveMark conversation whose events AddEvents fills for this campaign.
                if (self.owner.action == MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark)
                {
                    // Fires when the event list holds exactly five entries. The encounter bump it
                    // makes moves a later SeePlayer or ThirdCurious into its repeat-visit branch,
                    // because both test for at least one encounter.
                    if (self.owner.conversation != null &&  self.owner.conversation.events.Count == 5 && !Inited)
                    {
                        Inited = true;
                        self.owner.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters++;


                        self.owner.SpecialEvent("panic");
                    }
                }

                // While fewer than two encounters are recorded, a SlumberParty is replaced. With
                // the mark the oracle goes to AfterGiveMark, and without it to ThirdCurious, so
                // the MeetWhite hooks run the introduction. At two or more the slumber party keeps
                // running.
                if (self.action == MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_SlumberParty)
                {
                    if (self.oracle.room.game.GetStorySession.saveState.deathPersistentSaveData.theMark)
                    {
                        if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters < 2)
                        {
                            self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                        }
                        else
                        {
                            return;
                        }

                    }
                    else
                    {
                        if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters < 2)
                        {
                            self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_ThirdCurious);
                        }
                        else
                        {
                            return;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// When campaign and slugcat match, orig is skipped, so for the two give-mark IDs these are
        /// the only events queued.
        /// </summary>
        private void DMConversation_AddEvents(On.SSOracleBehavior.PebblesConversation.orig_AddEvents orig, SSOracleBehavior.PebblesConversation self)
        {
            if (self.owner.oracle.room.game.session.characterStats.name.value == Plugin.MLname && (self.owner.oracle.room.game.FirstAlivePlayer.realizedCreature as Player).slugcatStats.name == Plugin.MLStats)
            {
                if (self.id == MoreSlugcatsEnums.ConversationID.MoonGiveMark || self.id == MoreSlugcatsEnums.ConversationID.MoonGiveMarkAfter)
                {
                    // At zero or one recorded encounters, the full speech is queued: six text
                    // lines, a pause event of 500, then three more lines. Because the panic bump
                    // only raises the counter from 0 to 1, a repeat of this conversation still
                    // gets the full speech. From two encounters on, only a single warning line is
                    // added.
                    if (self.owner.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters <= 1)
                    {
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Exostic little creature, there are no records of your body's blueprints. If my memory hasn't fallen<LINE>in disorder entirely, you must be the messenger from Fragile Reflection of Moonlight."), 40));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("I wouldn't mind your company, but I must warn you that<LINE>you should keep away from  my structure as soon as possible."), 20));

                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("My neighbor, Five Pebbles, has become dangerous, resulting in significant damage to my structure. <LINE>I have lost access to all communications devices, and all attempts to directly reach him through our tether<LINE> have been met with silence after our last conversation."), 40));

                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("I can sense the collapse of my structure..."), 0));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("My...c0llapssss..."), 0));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Cccoll4pse innnn..."), 60));


                        self.events.Add(new SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent(self, self.convBehav, 500));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("I can sense the collapse of my structure within several cycles."), 10));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("Should I say it's fortunate to meet a second little creature of your kind...<LINE>at the edge of my death, my unfortunate little friend? "), 10));
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("There is not much I can do. At least you can make yourself at home...for now."), 60));
                    }
                    else
                    {
                        self.events.Add(new Conversation.TextEvent(self, 0, self.Translate("I'm sorry, but I'm afraid it's dangerous for you to linger in my structure for too long."), 10));
                    }

                }
            }
            else
            {
                orig.Invoke(self);
            }

        }
        /// <summary>
        /// Handles the SecondImages step in the mod's campaign. With an encounter already recorded,
        /// it returns without calling orig, so no image is shown and the communication index does
        /// not advance.
        /// </summary>
        private void SSOracleMeetWhite_NextCommunication(On.SSOracleBehavior.SSOracleMeetWhite.orig_NextCommunication orig, SSOracleBehavior.SSOracleMeetWhite self)
        {
            if (self.oracle.room.game.session.characterStats.name.value != Plugin.MLname)
            {
                orig.Invoke(self);
                return;
            }

            if (ModManager.MSC && self.owner.action == MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_SecondImages)
            {
                if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                    return;

                // The previous image is removed before either path, whether the custom image or
                // orig follows.
                if (self.showImage != null)
                {
                    self.showImage.Destroy();
                }

                if ((self.oracle.room.game.FirstAlivePlayer.realizedCreature as Player).slugcatStats.name == Plugin.MLStats)
                {
                    // For index 1 with the mod's slugcat, two custom elements are shown (15 passed
                    // to AddImage) with a pause of 330. The index moves to 2, so the next call
                    // falls through to orig.
                    if (self.communicationIndex == 1)
                    {

                        self.showImage = self.owner.oracle.myScreen.AddImage(new List<string>
				    {
				        "AIimg3a_m",
				        "AIimg3d_DM"
				    }, 15);
                        self.communicationPause = 330;
                        self.communicationIndex++;
                    }
                    else
                    {
                        orig.Invoke(self);
                    }
                }
                else
                {
                    orig.Invoke(self);
                }
            }
            else
            {
                orig.Invoke(self);
            }

        }
        /// <summary>
        /// Drives the ThirdCurious and StartDialog actions by tick count for the mod's character,
        /// and clears its pearl flags.
        /// </summary>
        private void SSOracleMeetWhite_Update(On.SSOracleBehavior.SSOracleMeetWhite.orig_Update orig, SSOracleBehavior.SSOracleMeetWhite self)
        {
            if (self.oracle.room.game.session.characterStats.name.value != Plugin.MLname)
            {
                orig.Invoke(self);
                return;
            }
            // Cleared on every tick in this campaign, before any action branch, so each tick
            // starts with both pearl flags off.
            self.owner.pearlPickupReaction = false;
            self.owner.lastPearlPickedUp = false;

            if (ModManager.MSC && self.owner.action == MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_ThirdCurious)
            {
                self.owner.movementBehavior = SSOracleBehavior.MovementBehavior.Investigate;
                // The test inActionCounter % 180 == 1 hits ticks 1, 181, 361 and so on, giving a
                // fresh random investigate angle every 180 ticks.
                if (self.owner.inActionCounter % 180 == 1)
                {
                    self.owner.investigateAngle = UnityEngine.Random.value * 360f;
                }
                // A recorded encounter skips the introduction, switching to AfterGiveMark as soon
                // as this branch runs.
                if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                {
                    self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                }
                else
                {
                    // Only the greeting depends on the slugcat; the circle and the move to
                    // SecondImages below run for any player in this campaign.
                    if ((self.oracle.room.game.FirstAlivePlayer.realizedCreature as Player).slugcatStats.name == Plugin.MLStats)
                    {
                        if (self.owner.inActionCounter == 180)
                        {
                            self.owner.dialogBox.NewMessage(self.owner.Translate("Hello there."), 0);
                            if (self.owner.rainWorld.inGameTranslator.currentLanguage != InGameTranslator.LanguageID.English)
                            {
                                self.owner.dialogBox.NewMessage(self.owner.Translate("...is this reaching you?"), 0);
                            }
                            else
                            {
                                self.owner.dialogBox.NewMessage(self.owner.Translate("Are my words reaching you?"), 0);
                            }
                        }
                    }

                    if (self.owner.inActionCounter == 460)
                    {
                        // The circle starts at zero radius on the player. The StartDialog branch
                        // later shrinks and destroys this same field, so that branch expects it to
                        // be set.
                        self.myProjectionCircle = new MoreSlugcats.ProjectionCircle(self.owner.player.mainBodyChunk.pos, 0f, 3f);
                        self.owner.oracle.room.AddObject(self.myProjectionCircle);
                    }
                    if (self.owner.inActionCounter > 460)
                    {
                        // The radius grows over 75 ticks, then holds at 18. At tick 497, (497 -
                        // 460) / 150 is about 0.247, doubled to 0.493, giving a radius of about
                        // 8.9. From tick 535 the doubled value reaches 1.
                        float circleSize = Mathf.Lerp(0f, 1f, ((float)self.owner.inActionCounter - 460f) / 150f);
                        self.myProjectionCircle.radius = 18f * Mathf.Clamp(circleSize * 2f, 0f, 1f);
                        self.myProjectionCircle.pos = new Vector2(self.owner.player.mainBodyChunk.pos.x - 10f, self.owner.player.mainBodyChunk.pos.y);

                    }
                    // 310 ticks after the circle appears, the oracle moves on to SecondImages.
                    if (self.owner.inActionCounter > 770)
                    {
                        self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_SecondImages);
                    }
                }
            }
            else if (ModManager.MSC && self.owner.action == MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_StartDialog)
            {
                // While the save records an encounter, the first 48 ticks return early, so the
                // pull, circle and food gift do not play a second time.
                if (self.owner.inActionCounter < 48)
                {
                    if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                    {
                        return;
                    }
                    // Pulls the player toward the middle of tile (24, 14). The offset is capped at
                    // length 40 and divided by 40, so the direction has length at most 1. It is
                    // then scaled by 6 - counter / 8, which is 6 at tick 0 and 0.125 at tick 47.
                    self.owner.player.mainBodyChunk.vel += Vector2.ClampMagnitude(self.owner.oracle.room.MiddleOfTile(24, 14) - self.owner.player.mainBodyChunk.pos, 40f) / 40f * ((float)6 - (float)self.owner.inActionCounter / 8f);
                    // The circle shrinks linearly: 18 * 2 = 36 at tick 0, 18 at tick 24 and about
                    // 0.75 at tick 47; the clamp's upper bound of 3 is never reached, since radius
                    // * 2 is at most 2.
                    float radius = 1f - (float)self.owner.inActionCounter / 48f;
                    self.myProjectionCircle.radius = 18f * Mathf.Clamp(radius * 2f, 0f, 3f);
                    self.myProjectionCircle.pos = new Vector2(self.owner.player.mainBodyChunk.pos.x - 10f, self.owner.player.mainBodyChunk.pos.y);
                }
                if (self.owner.inActionCounter == 48)
                {
                    if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                    {
                        return;
                    }
                    // At tick 48 the circle is removed, and 12 food is given only when
                    // SSaiConversationsHad is above zero.
                    self.myProjectionCircle.Destroy();
                    if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad > 0)
                    {
                        self.owner.player.AddFood(12);
                    }
                }
                // Tick 180 ends the sequence by bumping the encounter counter and switching to
                // AfterGiveMark, the same action SeePlayer and ThirdCurious choose on repeat
                // visits.
                if (self.owner.inActionCounter == 180)
                {
                    SLOrcacleState sLOrcacleState = self.owner.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState;
                    self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters++;
                    self.owner.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                    MeetCount = sLOrcacleState.playerEncounters;
                }
            }
            else
            {
                orig.Invoke(self);
            }
        }


        /// <summary>
        /// For the DM oracle in DM_AI, in the mod's campaign with the mod's slugcat, this sets the
        /// opening action without calling orig. With SSaiConversationsHad at 0, a new player gets
        /// Moon_SlumberParty, otherwise MeetWhite_ThirdCurious. Any recorded encounter goes
        /// straight to Moon_AfterGiveMark.
        /// </summary>
        private void DMOraclePatch(On.SSOracleBehavior.orig_SeePlayer orig, SSOracleBehavior self)
        {
            if (ModManager.MSC && self.oracle.ID == MoreSlugcats.MoreSlugcatsEnums.OracleID.DM)
            {
                bool flag2 = ModManager.MSC && self.oracle.ID == MoreSlugcats.MoreSlugcatsEnums.OracleID.DM && self.oracle.room.abstractRoom.name == "DM_AI";
                if (self.oracle.room.game.session.characterStats.name.value == Plugin.MLname & flag2)
                {

                    if ((self.oracle.room.game.FirstAlivePlayer.realizedCreature as Player).slugcatStats.name == Plugin.MLStats)
                    {

                        if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SSaiConversationsHad == 0)
                        {
                            if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                            {
                                self.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                            }
                            else
                            {
                                self.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_SlumberParty);
                            }

                            return;
                        }
                        else
                        {
                            if (self.oracle.room.game.GetStorySession.saveState.miscWorldSaveData.SLOracleState.playerEncounters >= 1)
                            {
                                self.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.Moon_AfterGiveMark);
                            }
                            else
                            {
                                self.NewAction(MoreSlugcatsEnums.SSOracleBehaviorAction.MeetWhite_ThirdCurious);
                            }

                        }



                    }
                    else
                    {
                        orig.Invoke(self);
                    }
                }
                else
                {
                    orig.Invoke(self);
                }
            }
            else
            {
                orig.Invoke(self);
            }
        }
    }
}
