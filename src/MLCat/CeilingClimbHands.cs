/*
 * Holds the state of one hand in ceiling climbing: a direction, three positions that start at
 * zero, and a weak reference to the owning WallClimb so this object does not keep it alive.
 */
using MoreSlugcats;
using RWCustom;
using System;
using Debug = UnityEngine.Debug;
using UnityEngine;
using MonoMod.Cil;
using Expedition;



namespace MLCat
{
    public class CeilingClimbHands
    {
        public WeakReference<WallClimb> WallClimbRef;
        public Vector2 Dir;
        public Vector2 LastGrabPos;
        public Vector2 LastGripBodyPos;
        public Vector2 SwitchHandPos;
        public CeilingClimbHands(Vector2 vector, WallClimb player)
        {
            this.Dir = vector;
            this.LastGrabPos = Vector2.zero;
            this.LastGripBodyPos = Vector2.zero;
            this.SwitchHandPos = Vector2.zero;
            this.WallClimbRef = new WeakReference<WallClimb>(player);
        }
    }
}
