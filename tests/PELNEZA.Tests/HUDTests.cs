/*
 * Tests the HUD on a new city. LoadHUD shows the HUD view, initialises it with the city and the
 * grid and camera views found in the scene, and runs one frame. Tests read the HUD's private label
 * fields with Get and compare their text with the same localized formatting of model values, so
 * the checks hold in any language. One test sends button messages and records the popup types
 * requested; another shows that cash earned with a flying source appears only once the animation
 * arrives.
 */
using System;
using System.Collections.Generic;
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestCity;

public class HUDTests
{
    private static string Label(object view, string field)
    {
        // Each label field holds a LocalizedText whose GameObject also carries the Text showing
        // the string.
        return ((LocalizedText)Get(view, field)).GetComponent<Text>().text;
    }

    private static string Integer(long value)
    {
        // Formats a number as the HUD does, so the comparisons do not depend on digit grouping.
        return Localization.Integer(value).Translate();
    }

    // The HUD as the game scene holds it, initialised with a new game's city.
    private static HUDView LoadHUD(out Game game)
    {
        CityIsland city = TestCity.New();
        game = city.Game;
        HUDView hud = TestCity.Show<HUDView>();
        hud.Init(city, UnityEngine.Object.FindObjectOfType<GridView>(), UnityEngine.Object.FindObjectOfType<CameraOperator2DView>());
        PlayerLoop.RunFrame(0.1f);
        return hud;
    }

    [Fact]
    public void HUDButtonsOpenTheirPopups()
    {
        HUDView hud = LoadHUD(out Game game);
        List<Type> requested = new List<Type>();
        game.PopupManager.PopupRequestedEvent += request => requested.Add(request.PopupType);

        // SendMessage calls the method of that name on the HUD's components; the buttons are
        // pressed in the same order as the expected list.
        foreach (string button in new[] { "OnShopButtonClicked", "OnRoadButtonClicked", "OnSettingsButtonClicked", "OnDemolishButtonClicked",
            "OnRewardsButtonClicked", "OnTimewarpButtonClicked", "OnSocialButtonClicked", "OnAdvisorButtonClicked" })
            hud.gameObject.SendMessage(button);

        // One request per button, in press order; a missing or extra request fails the comparison.
        Assert.Equal(new[] { typeof(ShopPopup), typeof(RoadConfirmPopup), typeof(SettingsPopup), typeof(DemolishConfirmPopup),
            typeof(RewardListPopup), typeof(TimewarpPopup), typeof(SocialPopup), typeof(BigCityAdvisorPopup) }, requested);
    }

    [Fact]
    public void HUDShowsTheBalanceAndFollowsItsChanges()
    {
        HUDView hud = LoadHUD(out Game game);
        HUDCurrencyView[] currencies = (HUDCurrencyView[])Get(hud, "_currencyViews");
        HUDCurrencyView cash = currencies[0];
        object xp = Get(hud, "_xpLevelView"), population = Get(hud, "_populationview");
        object happiness = Get(hud, "_happinessView"), employees = Get(hud, "_employeesView");
        Population residents = game.Island.Population;
        // Happiness as a rounded percentage of the cap: 3 happy of a cap of 5 gives 100 * 3 / 5 =
        // 60.
        Func<string> happinessText = () => Localization.Percentage(Mathf.RoundToInt(100f * residents.CurrentHappiness / residents.PopulationCap)).Translate();
        Assert.Equal(Integer(game.Balance.GetValue(CurrencyType.Cash)), Label(cash, "_amountLabel"));
        Assert.Equal(Integer(game.Balance.GetValue(CurrencyType.Gold)), Label(currencies[1], "_amountLabel"));
        Assert.Equal("1", Label(xp, "_levelLabel"));
        // A new city shows no residents out of a cap of 5.
        Assert.Equal("0/5", Label(population, "_populationLabel"));
        Assert.Equal(happinessText(), Label(happiness, "_populationLabel"));
        Assert.Equal("0/" + residents.TotalJobs, Label(employees, "_populationLabel"));

        // An upgrade is paid, then raises the cap; residents and staff arrive as time passes.
        game.Island.GetFirstBuilding(b => b.Residential != null).UpgradeLevel.StartUpgrade();
        for (int i = 0; i < 60; i++)
            game.Time.Tick(1);
        // Earning exactly the XP of the next level lifts the player to level 2.
        game.Balance.EarnCurrencies(new Currency(CurrencyType.XP, game.Props.GameProperties.NextLevelProperties.XP), null);

        Assert.Equal(Integer(game.Balance.GetValue(CurrencyType.Cash)), Label(cash, "_amountLabel"));
        Assert.Equal("2", Label(xp, "_levelLabel"));
        // The upgraded cap of 8 is filled.
        Assert.Equal("8/8", Label(population, "_populationLabel"));
        Assert.Equal(happinessText(), Label(happiness, "_populationLabel"));
        Assert.Equal(residents.CurrentEmployees + "/" + residents.TotalJobs, Label(employees, "_populationLabel"));
        Assert.NotEqual(0, residents.CurrentEmployees);
    }

    [Fact]
    public void CurrencyEarnedWithAFlyingSourceCountsOnceItArrives()
    {
        HUDView hud = LoadHUD(out Game game);
        HUDCurrencyView cash = ((HUDCurrencyView[])Get(hud, "_currencyViews"))[0];
        // The animator must be bound to the balance before the source is registered, so it can
        // hold back earnings tied to a source.
        CurrencyAnimator.Instance.Init(game.Balance);
        object kiosk = new object();
        // Registers a flying source for the kiosk key, so earnings passed with that key animate
        // before they count.
        new GameObject("Kiosk").AddComponent<CurrencyAnimationSource>().Init(kiosk);
        long held = game.Balance.GetValue(CurrencyType.Cash);

        game.Balance.EarnCurrencies(new Currency(CurrencyType.Cash, 20), kiosk);
        // The label still shows the old amount while the currency is in flight; one second of
        // frames lets it arrive.
        Assert.Equal(Integer(held), Label(cash, "_amountLabel"));
        PlayerLoop.RunFor(1f);
        Assert.Equal(Integer(held + 20), Label(cash, "_amountLabel"));
    }
}
