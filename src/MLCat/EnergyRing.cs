/*
 * A HUD part tied to one DropStrike object. The constructor stores the HUD and that object, then
 * calls InitSprite, while Draw and ClearSprites pass straight to the base HudPart.
 */
using SlugBase.Features;
using static SlugTemplate.Plugin;
using RWCustom;
using Expedition;
using static Expedition.Challenge;
using static RWCustom.Custom;
using BepInEx;
using HUD;
using UnityEngine;
using Menu.Remix.MixedUI;
using static HUD.HudPart;
using Menu.Remix;
using MonoMod.RuntimeDetour;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using System.Runtime.CompilerServices;
using Noise;

namespace MLCat
{
    public class EnergyRing : HUD.HudPart
    {
        public DropStrike strikeModule;
        public EnergyRing(HUD.HUD hud, DropStrike dropStrike) : base(hud)
        {
            this.hud = hud;
            this.strikeModule = dropStrike;
            // InitSprite runs after both fields are set, so any sprite setup placed there can read
            // strikeModule.
            InitSprite();
        }
        public void InitSprite()
        {
            
        }
        public override void Draw(float timeStacker)
        {
            base.Draw(timeStacker);
        }
        public override void Update()
        {

        }
        
        public override void ClearSprites()
        {
            base.ClearSprites();
        }

    }
}
