/*
 * Checks what loading and unloading the mod leaves behind: hook subscriber counts, atlas elements,
 * the registered options interface and the added enum values. It also checks which players get
 * MLCat modules and how the options menu is laid out. Job1 calls OnModsInit a second time to show
 * that hooks are not added twice. Job22 registers the enum values again in finally, so tests run
 * after it still find them.
 */
using System.Linq;
using Menu.Remix.MixedUI;
using MLCat;
using SlugTemplate;
using Xunit;

public class LoadTests : Scene
{
    [Fact]
    public void Job1_LoadingTheModRegistersHooksArtOptionsAndEnumsOnce()
    {
        // Player.Update has five separate subscribers; each of the other hooked methods has one.
        Assert.Equal(5, Subscribers(typeof(On.Player), "Update"));
        Assert.Equal(1, Subscribers(typeof(On.Player), "Grabability"));
        Assert.Equal(1, Subscribers(typeof(On.SlugcatHand), "EngageInMovement"));
        Assert.Equal(1, Subscribers(typeof(On.SporeCloud), "Update"));
        Assert.Equal(1, Subscribers(typeof(On.SSOracleBehavior), "SeePlayer"));
        foreach (string element in new[] { "ML-HeadA0", "ML-FaceDead", "ML-BodyA", "ML-HipsA", "ML-LegsA0", "ML-PlayerArm0", "ML-Tail", "WhiskerML-HeadA0",
            "WhiskerML-HeadC0", "ML-HeadC0", "ClimbML-HeadA0", "ClimbML-HeadC0", "ClimbML-PlayerArm0", "atlases/ML-BackTail", "atlases/ML-TailGlow" })
            Assert.Equal(element, Futile.atlasManager.GetElementWithName(element).name);
        // The options interface is registered under this mod id.
        Assert.IsType<MLOption>(MachineConnector.GetRegisteredOI("BelmeTix.MLCat"));
        Assert.Contains("BackWallClimb", Player.BodyModeIndex.values);
        Assert.Contains("MeetMantis_Talk", SSOracleBehavior.Action.values);
        Assert.Contains("MLCat", SlugcatStats.Name.values);

        // Running mod init again must leave the SeePlayer subscriber count at 1.
        Host.rainWorld.OnModsInit();
        Assert.Equal(1, Subscribers(typeof(On.SSOracleBehavior), "SeePlayer"));
    }

    [Fact]
    public void Job2_OnlyAnMLCatPlayerGetsTheCharacterModules()
    {
        // AddPlayer with no name gives an MLCat player; the White player is the comparison.
        Player ml = AddPlayer(), other = AddPlayer("White");
        Assert.True(Plugin.modules.TryGetValue(ml, out MLModule module) && module.IsMantis);
        Assert.True(Plugin.dropStrike.TryGetValue(ml, out _) && Plugin.wallClimb.TryGetValue(ml, out _));
        Assert.False(Plugin.modules.TryGetValue(other, out _) || Plugin.dropStrike.TryGetValue(other, out _) || Plugin.wallClimb.TryGetValue(other, out _));
    }

    [Fact]
    public void Job20_TheOptionsMenuHasABalanceAndAControlTab()
    {
        MLOption option = Plugin.option;
        option.Initialize();
        Assert.Equal(new[] { "Balance", "Control" }, option.Tabs.Select(tab => tab.name));
        var balance = option.Tabs[0].items;
        Assert.Same(option.cfgceilingclimb, balance.OfType<OpCheckBox>().Single().cfgEntry);
        // The slider maxima follow their entries in order: jump energy 1000, strike energy 1000,
        // glow 900. The one float slider caps at 5.
        Assert.Equal(new[] { 1000, 1000, 900 }, balance.OfType<OpSlider>().Select(slider => slider.max));
        Assert.Equal(new object[] { option.cfgjumpenergy, option.cfgstrikeenergy, option.cfgglow }, balance.OfType<OpSlider>().Select(slider => slider.cfgEntry));
        Assert.Equal(5f, balance.OfType<OpFloatSlider>().Single().max);
        var control = option.Tabs[1].items;
        Assert.Same(option.cfgsimplifiedrush, control.OfType<OpCheckBox>().Single().cfgEntry);
        Assert.Equal(new object[] { option.cfgclimbkey1, option.cfgclimbkey2, option.cfgclimbkey3, option.cfgclimbkey4 }, control.OfType<OpKeyBinder>().Select(binder => binder.cfgEntry));
    }

    [Fact]
    public void Job22_TurningTheModOffUnregistersItsEnumValues()
    {
        try
        {
            Host.Disable();
            // After Disable, the added body mode and oracle action are gone and MantisEnum reports
            // that nothing is registered.
            Assert.DoesNotContain("CeilingClimb", Player.BodyModeIndex.values);
            Assert.DoesNotContain("MeetMantis_Init", SSOracleBehavior.Action.values);
            Assert.False(MantisEnum.isReg);
        }
        finally
        {
            MantisEnum.RegisterValues();
        }
    }
}
