/*
 * Defines the Remix options for the mod. The constructor binds ten config values with their keys
 * and defaults. Initialize builds a Balance tab with a checkbox and sliders, and a Control tab
 * with the simplified air jump checkbox and one climb key binder for each of four players.
 */
using Menu;
using Menu.Remix.MixedUI;
using UnityEngine;
using RWCustom;

namespace MLCat
{
    public class MLOption : OptionInterface
    {
        // cfgs
        public Configurable<bool> cfgceilingclimb;
        /// <summary>
        /// When true, the Pick Up key is not needed for the air jump, as the Control tab label
        /// states.
        /// </summary>
        public Configurable<bool> cfgsimplifiedrush;
        /// <summary>
        /// Energy costs, limited to 0..1000 by the sliders in Initialize.
        /// </summary>
        public Configurable<int> cfgjumpenergy;
        public Configurable<int> cfgstrikeenergy;
        public Configurable<float> cfgstrikedmg;
        public Configurable<int> cfgglow;
        /// <summary>
        /// One background-climb key per player, numbered 1 to 4.
        /// </summary>
        public Configurable<KeyCode> cfgclimbkey1;
        public Configurable<KeyCode> cfgclimbkey2;
        public Configurable<KeyCode> cfgclimbkey3;
        public Configurable<KeyCode> cfgclimbkey4;
        /// <summary>
        /// Passed to every Bind below, so no entry gets extra info such as a range or description.
        /// </summary>
        public ConfigurableInfo configInfo = null;
        /// <summary>
        /// Balance tab elements; Initialize casts entries by position, so their order matters.
        /// </summary>
        UIelement[] UI1;

        public MLOption()
        {
            // The key strings identify each stored value, so renaming one makes it start again
            // from its default.
            cfgceilingclimb = config.Bind<bool>(("Enable_Ceiling_Climb"), defaultValue: true, configInfo);
            cfgsimplifiedrush = config.Bind<bool>(("Enable_Simplified_Rush"), defaultValue: false, configInfo);
            cfgjumpenergy = config.Bind<int>(("Engergy_Needed_For_Air_Jump"), 250, configInfo);
            cfgstrikeenergy = config.Bind<int>(("Engergy_Needed_For_Strike"), 500, configInfo);
            cfgstrikedmg = config.Bind<float>(("Sharp_Dive_Damage"), defaultValue: 1f, configInfo);
            cfgglow = config.Bind<int>(("MLGlow_Range"), 900, configInfo);
            // All four players default to LeftShift.
            cfgclimbkey1 = config.Bind<KeyCode>(("MLClimb_Key1"), KeyCode.LeftShift, configInfo);
            cfgclimbkey2 = config.Bind<KeyCode>(("MLClimb_Key2"), KeyCode.LeftShift, configInfo);
            cfgclimbkey3 = config.Bind<KeyCode>(("MLClimb_Key3"), KeyCode.LeftShift, configInfo);
            cfgclimbkey4 = config.Bind<KeyCode>(("MLClimb_Key4"), KeyCode.LeftShift, configInfo);
        }

        public readonly SlugTemplate.Plugin instance;

        public override void Initialize()
        {
            // Runs the base setup before the tabs are assigned.
            base.Initialize();
            InGameTranslator inGameTranslator = Custom.rainWorld.inGameTranslator;
            OpTab opTab1 = new OpTab(this, inGameTranslator.Translate("Balance"));
            OpTab opTab2 = new OpTab(this, inGameTranslator.Translate("Control"));
            Tabs = new OpTab[2] { opTab1, opTab2 };

            // The casts that follow depend on this order: 4 and 6 are the energy sliders, capped
            // at 1000 to match their labels; 8 is the damage slider, capped at 5; 10 is the glow
            // slider, capped at 900, its default.
            this.UI1 = new UIelement[11]
            {
            new OpLabel(10f, 550f, inGameTranslator.Translate("Balance Adjustment(WIP)"), true),
            new OpLabel(10f, 500f, inGameTranslator.Translate("Enable Ceiling Climb"), false),
            new OpCheckBox(cfgceilingclimb, new Vector2(130f, 500f)),
            new OpLabel(20f, 470f, inGameTranslator.Translate("Adjust the energy needed for air jump (max remained energy = 1000)"), false),
            new OpSlider(cfgjumpenergy, new Vector2(10f, 430f), 5f, false),
            new OpLabel(20f, 400f, inGameTranslator.Translate("Adjust the energy needed for sharp dive (max remained energy = 1000)"), false),
            new OpSlider(cfgstrikeenergy, new Vector2(10f, 360f), 5f, false),
            new OpLabel(20f , 330f, inGameTranslator.Translate("Adjust the damage of sharp dive"), false),
            new OpFloatSlider(cfgstrikedmg, new Vector2(10f, 290f), 450, 0, false),
            new OpLabel(20f, 260f, inGameTranslator.Translate("Adjust the range of cyan glow"), false),
            new OpSlider(cfgglow, new Vector2(10f, 220f), 450, false)
            };
            ((OpSlider)this.UI1[4]).max = 1000;
			((OpSlider)this.UI1[6]).max = 1000;
            ((OpFloatSlider)this.UI1[8]).max = 5;
            // Clears the descriptions of the energy and damage sliders.
            this.UI1[4].description = null;
			this.UI1[6].description = null;
            this.UI1[8].description = null;
            ((OpSlider)this.UI1[10]).max = 900;

            // The Balance tab receives the prepared array in the same order.
            opTab1.AddItems(UI1);
            // Control tab layout: a checkbox with its note, then one label and key binder row per
            // player at y 410, 380, 350 and 320.
            opTab2.AddItems(
                new UIelement[]
                    {
                    new OpLabel(10f, 550f, inGameTranslator.Translate("Control Rebind(WIP)"), true),
                    new OpLabel(60f, 503f, inGameTranslator.Translate("Simplified Air Jump"), false),
                    new OpCheckBox(cfgsimplifiedrush, new Vector2(180f, 500f)),
                    new OpLabel(60f, 470f, inGameTranslator.Translate("When enabled, Pick Up key won't be needed for air jump."), false),
                    new OpLabel(60f, 440f, inGameTranslator.Translate("Backgound Climbing Key Bind"), false),
                    new OpLabel(90f, 410f, inGameTranslator.Translate("Player 1"), false),
                    new OpKeyBinder(cfgclimbkey1, new Vector2(180f, 410f), new Vector2(100f, 30f)),
                    new OpLabel(90f, 380f, inGameTranslator.Translate("Player 2"), false),
                    new OpKeyBinder(cfgclimbkey2, new Vector2(180f, 380f), new Vector2(100f, 30f)),
                    new OpLabel(90f, 350 , inGameTranslator.Translate("Player 3"), false),
                    new OpKeyBinder(cfgclimbkey3, new Vector2(180f, 350f), new Vector2(100f, 30f)),
                    new OpLabel(90f, 320f, inGameTranslator.Translate("Player 4"), false),
                    new OpKeyBinder(cfgclimbkey4, new Vector2(180f, 320f), new Vector2(100f, 30f))
                    }
                );

        }
    }
}
