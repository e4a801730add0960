// Stand-in for MonoMod's generated hook events (On.*): each event chains its hooks around the stand-in's own body.
using System;

namespace On
{
    internal static class HookChain
    {
        // The first hook added wraps the body and the last added runs first, each handed the next as orig.
        internal static TOrig Build<THook, TOrig>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> bind) where THook : Delegate
        {
            // The innermost orig is the stub's own body passed in, so a hook that calls orig
            // reaches only what that stub does, not the game's method.
            TOrig orig = body;
            if (hooks != null)
                foreach (THook hook in hooks.GetInvocationList()) orig = bind(hook, orig);
            return orig;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        internal static orig_OnModsInit Chain_OnModsInit(orig_OnModsInit body) => HookChain.Build(OnModsInit, body, (h, o) => s => h(o, s));
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, AbstractCreature abstractCreature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, AbstractCreature abstractCreature, World world);
        public static event hook_ctor ctor;
        internal static orig_ctor Chain_ctor(orig_ctor body) => HookChain.Build(ctor, body, (h, o) => (s, a, w) => h(o, s, a, w));

        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, o) => (s, e) => h(o, s, e));

        public delegate global::Player.ObjectGrabability orig_Grabability(global::Player self, PhysicalObject obj);
        public delegate global::Player.ObjectGrabability hook_Grabability(orig_Grabability orig, global::Player self, PhysicalObject obj);
        public static event hook_Grabability Grabability;
        internal static orig_Grabability Chain_Grabability(orig_Grabability body) => HookChain.Build(Grabability, body, (h, o) => (s, p) => h(o, s, p));

        public delegate bool orig_IsCreatureLegalToHoldWithoutStun(global::Player self, Creature grabCheck);
        public delegate bool hook_IsCreatureLegalToHoldWithoutStun(orig_IsCreatureLegalToHoldWithoutStun orig, global::Player self, Creature grabCheck);
        public static event hook_IsCreatureLegalToHoldWithoutStun IsCreatureLegalToHoldWithoutStun;
        internal static orig_IsCreatureLegalToHoldWithoutStun Chain_IsCreatureLegalToHoldWithoutStun(orig_IsCreatureLegalToHoldWithoutStun body) => HookChain.Build(IsCreatureLegalToHoldWithoutStun, body, (h, o) => (s, c) => h(o, s, c));

        public delegate void orig_MaulingUpdate(global::Player self, int graspIndex);
        public delegate void hook_MaulingUpdate(orig_MaulingUpdate orig, global::Player self, int graspIndex);
        public static event hook_MaulingUpdate MaulingUpdate;
        internal static orig_MaulingUpdate Chain_MaulingUpdate(orig_MaulingUpdate body) => HookChain.Build(MaulingUpdate, body, (h, o) => (s, g) => h(o, s, g));

        public delegate void orig_ThrowObject(global::Player self, int grasp, bool eu);
        public delegate void hook_ThrowObject(orig_ThrowObject orig, global::Player self, int grasp, bool eu);
        public static event hook_ThrowObject ThrowObject;
        internal static orig_ThrowObject Chain_ThrowObject(orig_ThrowObject body) => HookChain.Build(ThrowObject, body, (h, o) => (s, g, e) => h(o, s, g, e));
    }

    public static class Centipede
    {
        public delegate void orig_Shock(global::Centipede self, PhysicalObject shockObj);
        public delegate void hook_Shock(orig_Shock orig, global::Centipede self, PhysicalObject shockObj);
        public static event hook_Shock Shock;
        internal static orig_Shock Chain_Shock(orig_Shock body) => HookChain.Build(Shock, body, (h, o) => (s, p) => h(o, s, p));
    }

    public static class PlayerGraphics
    {
        public delegate void orig_ctor(global::PlayerGraphics self, PhysicalObject ow);
        public delegate void hook_ctor(orig_ctor orig, global::PlayerGraphics self, PhysicalObject ow);
        public static event hook_ctor ctor;
        internal static orig_ctor Chain_ctor(orig_ctor body) => HookChain.Build(ctor, body, (h, o) => (s, w) => h(o, s, w));

        public delegate void orig_InitiateSprites(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
        public delegate void hook_InitiateSprites(orig_InitiateSprites orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
        public static event hook_InitiateSprites InitiateSprites;
        internal static orig_InitiateSprites Chain_InitiateSprites(orig_InitiateSprites body) => HookChain.Build(InitiateSprites, body, (h, o) => (s, l, c) => h(o, s, l, c));

        public delegate void orig_AddToContainer(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
        public delegate void hook_AddToContainer(orig_AddToContainer orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner);
        public static event hook_AddToContainer AddToContainer;
        internal static orig_AddToContainer Chain_AddToContainer(orig_AddToContainer body) => HookChain.Build(AddToContainer, body, (h, o) => (s, l, c, n) => h(o, s, l, c, n));

        public delegate void orig_DrawSprites(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, UnityEngine.Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, UnityEngine.Vector2 camPos);
        public static event hook_DrawSprites DrawSprites;
        internal static orig_DrawSprites Chain_DrawSprites(orig_DrawSprites body) => HookChain.Build(DrawSprites, body, (h, o) => (s, l, c, t, p) => h(o, s, l, c, t, p));

        public delegate void orig_ApplyPalette(global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
        public delegate void hook_ApplyPalette(orig_ApplyPalette orig, global::PlayerGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
        public static event hook_ApplyPalette ApplyPalette;
        internal static orig_ApplyPalette Chain_ApplyPalette(orig_ApplyPalette body) => HookChain.Build(ApplyPalette, body, (h, o) => (s, l, c, p) => h(o, s, l, c, p));

        public delegate void orig_Update(global::PlayerGraphics self);
        public delegate void hook_Update(orig_Update orig, global::PlayerGraphics self);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, o) => s => h(o, s));

        public delegate string orig_DefaultFaceSprite(global::PlayerGraphics self, float eyeScale);
        public delegate string hook_DefaultFaceSprite(orig_DefaultFaceSprite orig, global::PlayerGraphics self, float eyeScale);
        public static event hook_DefaultFaceSprite DefaultFaceSprite;
        internal static orig_DefaultFaceSprite Chain_DefaultFaceSprite(orig_DefaultFaceSprite body) => HookChain.Build(DefaultFaceSprite, body, (h, o) => (s, e) => h(o, s, e));
    }

    public static class SlugcatHand
    {
        public delegate bool orig_EngageInMovement(global::SlugcatHand self);
        public delegate bool hook_EngageInMovement(orig_EngageInMovement orig, global::SlugcatHand self);
        public static event hook_EngageInMovement EngageInMovement;
        internal static orig_EngageInMovement Chain_EngageInMovement(orig_EngageInMovement body) => HookChain.Build(EngageInMovement, body, (h, o) => s => h(o, s));
    }

    public static class ZapCoil
    {
        public delegate void orig_Update(global::ZapCoil self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::ZapCoil self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, o) => (s, e) => h(o, s, e));
    }

    public static class ElectricDeath
    {
        public delegate void orig_Update(global::ElectricDeath self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::ElectricDeath self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, o) => (s, e) => h(o, s, e));
    }

    public static class SporeCloud
    {
        public delegate void orig_Update(global::SporeCloud self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::SporeCloud self, bool eu);
        public static event hook_Update Update;
        internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, o) => (s, e) => h(o, s, e));
    }

    public static class SSOracleBehavior
    {
        public delegate void orig_SeePlayer(global::SSOracleBehavior self);
        public delegate void hook_SeePlayer(orig_SeePlayer orig, global::SSOracleBehavior self);
        public static event hook_SeePlayer SeePlayer;
        internal static orig_SeePlayer Chain_SeePlayer(orig_SeePlayer body) => HookChain.Build(SeePlayer, body, (h, o) => s => h(o, s));

        public static class SSOracleMeetWhite
        {
            public delegate void orig_Update(global::SSOracleBehavior.SSOracleMeetWhite self);
            public delegate void hook_Update(orig_Update orig, global::SSOracleBehavior.SSOracleMeetWhite self);
            public static event hook_Update Update;
            internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, o) => s => h(o, s));

            public delegate void orig_NextCommunication(global::SSOracleBehavior.SSOracleMeetWhite self);
            public delegate void hook_NextCommunication(orig_NextCommunication orig, global::SSOracleBehavior.SSOracleMeetWhite self);
            public static event hook_NextCommunication NextCommunication;
            internal static orig_NextCommunication Chain_NextCommunication(orig_NextCommunication body) => HookChain.Build(NextCommunication, body, (h, o) => s => h(o, s));
        }

        public static class PebblesConversation
        {
            public delegate void orig_AddEvents(global::SSOracleBehavior.PebblesConversation self);
            public delegate void hook_AddEvents(orig_AddEvents orig, global::SSOracleBehavior.PebblesConversation self);
            public static event hook_AddEvents AddEvents;
            internal static orig_AddEvents Chain_AddEvents(orig_AddEvents body) => HookChain.Build(AddEvents, body, (h, o) => s => h(o, s));
        }

        public static class SSSleepoverBehavior
        {
            public delegate void orig_Update(global::SSOracleBehavior.SSSleepoverBehavior self);
            public delegate void hook_Update(orig_Update orig, global::SSOracleBehavior.SSSleepoverBehavior self);
            public static event hook_Update Update;
            internal static orig_Update Chain_Update(orig_Update body) => HookChain.Build(Update, body, (h, o) => s => h(o, s));
        }
    }
}
