/*
 * Reads the shipped balance file once through Parser and checks that Properties built from it
 * gives every building kind, start item, level and reward the file's values. Two more tests check
 * error reporting on a hand-made dictionary and that override values replace the file's. Errors
 * collects only error-level Unity log messages raised during an action, and Longs turns a file
 * value into a list of longs for comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELNEZA;
using UnityEngine;
using Xunit;

public class PropertiesTests
{
    /// <summary>
    /// Loaded when the type initializes, and every assertion compares against this raw dictionary.
    /// </summary>
    static readonly Dictionary<string, string> File =
        Parser.ParsePropertyFileFormat(System.IO.File.ReadAllText(Path.Combine(Resources.Folder, "balance.v0.properties")));

    static readonly string[] RewardNames = {
        "rewardCollectProfitCash", "rewardCollectProfitCount", "rewardCommercialBuildings", "rewardCommunityBuildings",
        "rewardDecorationBuildings", "rewardDemolishBuildings", "rewardEmployees", "rewardFacilities",
        "rewardLevel10Upgrades", "rewardPopulation", "rewardResidentialBuildings", "rewardRoads",
        "rewardSpeedupCount", "rewardUpgradeBuildings" };

    /// <summary>
    /// The listener is removed in finally, so an exception thrown by the action cannot leave it
    /// attached for later tests.
    /// </summary>
    static List<string> Errors(Action action)
    {
        var errors = new List<string>();
        Application.LogCallback listener = (condition, stackTrace, type) => { if (type == LogType.Error) errors.Add(condition); };
        Application.logMessageReceived += listener;
        try { action(); }
        finally { Application.logMessageReceived -= listener; }
        return errors;
    }

    static List<long> Longs(string key)
    {
        // Values are comma lists of integers trimmed of spaces; a missing key or a non-number
        // throws and fails the test.
        return File[key].Split(',').Select(s => long.Parse(s.Trim())).ToList();
    }

    [Fact]
    public void ShippedBalanceGivesEveryKindWithTheFilesValues()
    {
        Properties props = null;
        // With no overrides, building from the shipped file must log no errors at all.
        Assert.Empty(Errors(() => props = new Properties(null, 0)));

        var kinds = new[] { props.ResidentialBuildingNames, props.CommercialBuildingNames, props.CommunityBuildingNames, props.DecorationBuildingNames };
        foreach (List<string> names in kinds)
        {
            Assert.NotEmpty(names);
            foreach (string name in names)
            {
                BuildingProperties building = props.GetProperties<BuildingProperties>(name, 1);
                Assert.Equal(name, building.BuildingName);
                Assert.Equal((int)Longs(name + ".maxUpgrades")[0], building.MaxLevel);
                // A zero cost in the file is expected to come out as 1. For example, a file value
                // of "0,50" is expected as amounts 1 and 50.
                Assert.Equal(Longs(name + ".constructionCash").Select(c => Math.Max(c, 1)), building.ConstructionUpgradeCost.Select(c => c.Amount));
                // Every per-level list holds the built level and each upgrade.
                Assert.Equal(building.MaxLevel + 1, building.ConstructionUpgradeTimeSeconds.Count);
                Assert.Equal(building.MaxLevel + 1, building.ConstructionXP.Count);
                Assert.NotNull(building.ConstructionCost);
            }
        }
        foreach (ResidentialBuildingProperties home in props.ResidentialBuildingProperties)
            Assert.Equal(Longs(home.BuildingName + ".populationIncrease"), home.PopulationIncrease.Select(p => (long)p));
        foreach (CommercialBuildingProperties shop in props.CommercialBuildingProperties)
        {
            Assert.Equal(shop.MaxLevel + 1, shop.MaxEmployees.Count);
            // The joined entries must match the raw value with its spaces removed, so each profit
            // entry's string form reproduces its ";"-separated text in the file.
            Assert.Equal(File[shop.BuildingName + ".profit"].Replace(" ", ""), string.Join(";", shop.Profit));
        }
        foreach (HappinessBuildingProperties happiness in props.HappinessBuildingProperties)
            Assert.Equal(happiness.MaxLevel + 1, happiness.HappinessIncrease.Count);
        // Every community and every decoration building is expected to yield one happiness entry,
        // and nothing else does.
        Assert.Equal(props.CommunityBuildingNames.Count + props.DecorationBuildingNames.Count, props.HappinessBuildingProperties.Count);

        Assert.NotEmpty(props.StartBuildings);
        foreach (StartBuildingProperties start in props.StartBuildings)
        {
            Assert.NotNull(props.GetProperties<BuildingProperties>(start.BuildingName));
            // Each start building's position comes from its base key's gridU and gridV.
            Assert.Equal(new GridIndex((int)Longs(start.BaseKey + ".gridU")[0], (int)Longs(start.BaseKey + ".gridV")[0]), start.Position);
        }
        // Each comma entry of "startRoad" is expected to give one road, and each of those roads
        // must be a plain Road.
        Assert.Equal(File["startRoad"].Split(',').Length, props.StartRoads.Count);
        Assert.All(props.StartRoads, road => Assert.Equal(RoadType.Road, road.RoadType));
        Assert.Equal(new GridIndex((int)Longs("startExpansion1.gridU")[0], (int)Longs("startExpansion1.gridV")[0]), props.StartExpansions[0].Index);
        Assert.Equal(Longs("expansion2.cashCost")[0], props.GetProperties<ExpansionProperties>("expansion2").CashCost.Amount);

        GameProperties game = props.GameProperties;
        // The level count equals the number of entries in "game.xpLevels". Level N's XP comes from
        // "levelN.requiredXP", starting at 1.
        Assert.Equal(File["game.xpLevels"].Split(',').Length, game.MaxLevel);
        for (int level = 1; level <= game.MaxLevel; level++)
            Assert.Equal(Longs("level" + level + ".requiredXP")[0], game.GetLevelProperties(level).XP);
        Assert.Equal(new[] { AdProviderType.Vungle }, game.VideoAdProviderSequence);

        foreach (string name in RewardNames)
        {
            RewardProperties reward = props.GetProperties<RewardProperties>(name, 1);
            Assert.Equal(Longs(name + ".targetValues"), reward.RewardTargetValues);
            // Unlike the building lists, which hold MaxLevel + 1 entries, rewards hold exactly one
            // currency per level.
            Assert.Equal(reward.MaxLevel, reward.RewardCurrencies.Count);
        }
        // Both an unknown name and a name of a different kind ("kiosk" is a building) are expected
        // to return null.
        Assert.Null(props.GetProperties<RewardProperties>("rewardUnknown", 1));
        Assert.Null(props.GetProperties<RewardProperties>("kiosk"));
        Assert.Equal("kiosk", props.CommercialTutorialProperties.BuildingName);
    }

    [Fact]
    public void MissingRequiredKeyAndWrongTypeAreReportedWithTheKey()
    {
        // The dictionary holds only a type, a non-numeric sizeU and one XP value. Everything else
        // the residential class reads is missing.
        var dict = new CombinedPropertiesDictionary(new PropertiesDictionary(new Dictionary<string, string> {
            { "hut.type", "residential" }, { "hut.sizeU", "big" }, { "hut.constructionXP", "5" } }));
        ResidentialBuildingProperties hut = null;
        // The multipliers are read from the same dictionary, which has no multiplier keys.
        List<string> errors = Errors(() => hut = new ResidentialBuildingProperties(dict, "hut", new MultipliersProperties(dict, "multipliers")));

        // Each error must quote the full key. A missing key says "missing", and a wrong type
        // includes the bad value.
        Assert.Contains(errors, e => e.Contains("'hut.maxUpgrades'") && e.Contains("missing"));
        Assert.Contains(errors, e => e.Contains("'hut.sizeU'") && e.Contains("big"));
        Assert.Contains(errors, e => e.Contains("'hut.populationIncrease'"));
        // Both fall back to the class's defaults.
        Assert.Equal(2, hut.BuildingSize.U);
        Assert.Equal(0, hut.MaxLevel);
        // No error is expected for "hut.sizeV", although the dictionary does not contain it.
        Assert.DoesNotContain(errors, e => e.Contains("hut.sizeV"));
        // A kind that sets no cost multiplier still costs its first level.
        Errors(() => Assert.Equal(hut.ConstructionUpgradeCost[0].Amount, new HappinessBuildingProperties(dict, "hut").ConstructionCost.Amount));
    }

    [Fact]
    public void OverridingGamePropertiesWinOverTheFile()
    {
        // Keys in the override dictionary are expected to win over the file's values, both for
        // game keys and for a building key.
        var overrides = new Dictionary<string, string> { { "game.startPopulationCap", "999" }, { "kiosk.profitTime", "5" } };
        var props = new Properties(overrides, 0);

        // The value from "game.startPopulationCap" is expected in StartHappiness.
        Assert.Equal(999, props.GameProperties.StartHappiness);
        // The override text "5" is read as 5.0 seconds.
        Assert.Equal(5.0, props.GetProperties<CommercialBuildingProperties>("kiosk").ProfitTimeSeconds);
        // A key that is not overridden still comes from the file.
        Assert.Equal(Longs("game.videoAdDailyWatchLimit")[0], props.GameProperties.VideoAdDailyWatchLimit);
    }
}
