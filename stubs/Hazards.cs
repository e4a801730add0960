// Stand-in for the game's electric hazards and spore clouds: zap coils, death lightning, their sound loops and spore clouds.
using System.Collections.Generic;
using RWCustom;
using UnityEngine;

public class DisembodiedDynamicSoundLoop
{
    public SoundID sound;
    public float Volume;
    public DisembodiedDynamicSoundLoop(UpdatableAndDeletable owner) { }
    /// <summary>
    /// The game's loop plays its sound and keeps adjusting it on each update, but this one plays
    /// nothing and never reads sound or Volume.
    /// </summary>
    public void Update() { }
}

public struct FloatRect
{
    public float left, bottom, right, top;
    public FloatRect(float left, float bottom, float right, float top) { this.left = left; this.bottom = bottom; this.right = right; this.top = top; }
    public bool Vector2Inside(Vector2 v) => v.x > left && v.x < right && v.y > bottom && v.y < top;
}

public class ZapCoil : UpdatableAndDeletable
{
    public DisembodiedDynamicSoundLoop soundLoop, disruptedLoop;
    public FloatRect GetFloatRect;
    public bool horizontalAlignment, powered = true;
    public float turnedOn = 1f, lastTurnedOn, disruption, smoothDisruption, zapLit;
    public int turnedOffCounter;
    public float[,] flicker = new float[2, 4];

    public ZapCoil(FloatRect rect)
    {
        GetFloatRect = rect;
        soundLoop = new DisembodiedDynamicSoundLoop(this);
        disruptedLoop = new DisembodiedDynamicSoundLoop(this);
    }

    public override void Update(bool eu) => On.ZapCoil.Chain_Update((s, e) => { })(this, eu);
    /// <summary>
    /// This is empty here, while the game's coil shows its zap effects and plays a sound when it
    /// fires.
    /// </summary>
    public void TriggerZap(Vector2 zapContact, float massRad) { }
}

public class ElectricDeath : UpdatableAndDeletable
{
    public float Intensity, sin, lastSin;
    public DisembodiedDynamicSoundLoop soundLoop, soundLoop2;
    public List<IntVector2> closeToWallTiles = new List<IntVector2>();
    public Flash[] flashes = new Flash[0];
    public Vector3 color, lastColor, getToColor;
    public RainCycle cycle = new RainCycle();

    public override void Update(bool eu) => On.ElectricDeath.Chain_Update((s, e) => { })(this, eu);

    public class Flash
    {
        public void Update() { }
    }

    public class SparkFlash : UpdatableAndDeletable
    {
        public SparkFlash(Vector2 pos, float size) { }
    }
}

public class SporeCloud : UpdatableAndDeletable
{
    public Vector2 pos;
    public float rad;
    public SporeCloud(Vector2 pos, float rad) { this.pos = pos; this.rad = rad; }
    public override void Update(bool eu) => On.SporeCloud.Chain_Update((s, e) => { })(this, eu);
}
