using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// Each test runs RMScript as the host joins it: its variables set, Main() called, then what the engine stand-in recorded.
public class MapScriptTests
{
    static RMScript Start(params string[] variables)
    {
        string scenarioFile = Path.Combine(AppContext.BaseDirectory, "harbor.scn");
        // The file is rewritten on each call. Its size line sets the divisors for
        // XMetersToFraction (200) and ZMetersToFraction (100).
        File.WriteAllText(scenarioFile, "size 200 100\narea Harbor 50 40 10\n");
        RMScript script = new RMScript();
        script.Variables["scenarioFile"] = scenarioFile;
        foreach (string variable in variables)
        {
            string[] pair = variable.Split('=');
            // Pairs are applied after scenarioFile, so a pair with that name replaces the path of
            // the file written above.
            script.Variables[pair[0]] = pair[1];
        }
        script.Main();
        return script;
    }

    static string[] Effects(RMScript script)
    {
        // Effects are listed trigger by trigger in creation order, then in the order each trigger
        // received them.
        return script.Triggers.SelectMany(t => t.Effects.Select(e => t.Name + ": " + e)).ToArray();
    }

    [Fact]
    public void MainSetsUpTheQuestMapForTheMainPlayersCivInCoop()
    {
        // Player3Human marks player 3 as human, and the log is expected to name it as
        // CoopPlayerID. PlayerLevel=32 is expected to give tier 2.
        RMScript script = Start("Player1Civ=1", "Player3Human=true", "PlayerLevel=32", "IsREPEAT=true");

        // With Player1Civ=1, exactly four Gr_ units are expected to be swapped for Eg_ ones. With
        // no variables set, the civ defaults to 0 and no swaps are expected.
        Assert.Equal(4, script.Log.Count(l => l.StartsWith("ReplaceProtoUnit: Gr_") && l.Contains(" -> Eg_")));
        Assert.Contains(script.Log, l => l.StartsWith("Info: MAP SETTINGS: bIsREPEAT:[True]") && l.Contains("region:[Greek Inland]") && l.EndsWith("CoopPlayerID:[3]"));
        Assert.Equal("SetStatusText: Done. (1)", script.Log.Last());
        string[] effects = Effects(script);
        Assert.Contains("GT_PlayerTier: QuestVarSet(QuestVar=GT_PlayerTier, Value=2)", effects);
        Assert.Contains("CommonMapSetup: QuestVarSet(QuestVar=IsREPEAT, Value=1)", effects);
        Assert.Contains("Force_Age_2_P1: SetTechStatus(PlayerID=1, TechID=111, Status=2)", effects);
        Assert.Contains("Force_Age_2_P1: SetTechStatus(PlayerID=1, TechID=112, Status=2)", effects);
        Assert.Contains(effects, e => e.EndsWith("ForbidAllUnits(PlayerID=1)"));
        Assert.Contains(effects, e => e.EndsWith("DisableAllCivTech(PlayerID=1)"));
        // Assert.Equal compares sequences, so the order of the UnforbidUnit effects across all
        // triggers matters here, not just their presence.
        Assert.Equal(new[] { "Eg_Civ_FishingBoat", "Eg_Civ_UtilityBoat", "Eg_Bldg_Dock", "Eg_Bldg_LookoutTower" },
            script.Triggers.SelectMany(t => t.Effects).Where(e => e.Name == "UnforbidUnit").Select(e => e.Params["ProtoUnit"]));
    }

    [Fact]
    public void AnEmptyScenarioFileStopsTheSetUp()
    {
        // An empty value replaces the written path. Set-up is expected to stop before any unit
        // swap, scenario load or trigger.
        RMScript script = Start("scenarioFile=");

        Assert.Equal("SetStatusText: Failed to load. Invalid scenarioFile. (1)", script.Log.Last());
        Assert.DoesNotContain(script.Log, l => l.StartsWith("ReplaceProtoUnit") || l.StartsWith("InitializeFromScenario"));
        Assert.Empty(script.Triggers);
    }

    [Fact]
    public void AGreekPlayerAloneKeepsTheScenariosUnits()
    {
        RMScript script = Start();

        Assert.DoesNotContain(script.Log, l => l.StartsWith("ReplaceProtoUnit"));
        Assert.Contains(script.Log, l => l.StartsWith("Info: MAP SETTINGS") && !l.Contains("CoopPlayerID"));
        string[] effects = Effects(script);
        // With the default civ, the age techs expected are 1 and 2 rather than 111 and 112.
        Assert.Contains("Force_Age_2_P1: SetTechStatus(PlayerID=1, TechID=1, Status=2)", effects);
        Assert.Contains("Force_Age_2_P1: SetTechStatus(PlayerID=1, TechID=2, Status=2)", effects);
        Assert.Contains(effects, e => e.EndsWith("UnforbidUnit(PlayerID=1, ProtoUnit=Gr_Civ_FishingBoat)"));
    }

    [Theory]
    [InlineData("PlayerLevel=5", 0)]
    [InlineData("PlayerLevel=99", 4)]
    public void ThePlayerTierIsHeldWithinTheLevelRange(string playerLevel, int tier)
    {
        // Levels 5 and 99 are expected to give tiers 0 and 4, the two ends of the tier range.
        Assert.Contains("GT_PlayerTier: QuestVarSet(QuestVar=GT_PlayerTier, Value=" + tier + ")", Effects(Start(playerLevel)));
    }

    [Fact]
    public void ConvertAreaToTriggerStringGivesAPointInsideTheArea()
    {
        RMScript script = Start();

        // Without a radius the point is random, so only its distance from Harbor's centre is
        // checked; the 0.001 slack absorbs float rounding.
        float[] point = script.UtilsAH_ConvertAreaToTriggerString("Harbor").Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        Assert.True(Math.Sqrt((point[0] - 50) * (point[0] - 50) + (point[2] - 40) * (point[2] - 40)) <= 10.001);
        Assert.Equal(0, point[1]);
        // A radius argument of 10, equal to the area's own radius, is expected to give exactly the
        // centre. An unknown area is expected to give 0,0,0.
        Assert.Equal("50,0,40", script.UtilsAH_ConvertAreaToTriggerString("Harbor", 10));
        Assert.Equal("0,0,0", script.UtilsAH_ConvertAreaToTriggerString("NoSuchArea", 5));
    }

    [Fact]
    public void AddGroupingPlacesTheNamedGroupingAtTheLocation()
    {
        RMScript script = Start();

        // An empty grouping name is expected to place nothing.
        script.UtilsAH_AddGrouping(2, "", 50, 40, "Camp", 7, true);
        Assert.DoesNotContain(script.Log, l => l.StartsWith("PlaceAtLoc"));
        script.UtilsAH_AddGrouping(2, "Fish_Camp", 50, 40, "Camp", 7, true);
        // 50 and 40 meters become the fractions 0.25 (50/200) and 0.4 (40/100).
        Assert.Equal("PlaceAtLoc: Camp7_GROUPING_, grouping Fish_Camp, player 2, at 0.25,0.4, rotation GroupingRotationTypeRandom", script.Log.Last());
    }

    [Fact]
    public void SetMaxDeployedTroopCountMakesItsTriggerOnce()
    {
        RMScript script = Start();
        // The count of triggers made by Main lets Skip keep only the triggers these two calls add.
        int triggers = script.Triggers.Count;

        script.UtilsAH_SetMaxDeployedTroopCount(40);
        script.UtilsAH_SetMaxDeployedTroopCount(60);

        Trigger trigger = Assert.Single(script.Triggers.Skip(triggers));
        // A second call makes no new trigger and leaves the first call's 40 in place.
        Assert.Equal("QuestVarCheck(QuestVar=ATTACK_TROOPS_TOTAL, Op=>=, Value=40)", Assert.Single(trigger.Conditions).ToString());
        Assert.Equal("QuestVarSet(QuestVar=ATTACK_COMPLETE, Value=1)", Assert.Single(trigger.Effects).ToString());
    }
}
