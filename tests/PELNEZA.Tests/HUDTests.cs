using System;
using System.IO;
using System.Reflection;
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HUDTests
{
    private static object Get(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(field);
    }

    private static string Label(object view, string field)
    {
        return ((LocalizedText)Get(view, field)).GetComponent<Text>().text;
    }

    private static CityIsland NewCity()
    {
        Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", Path.Combine(Path.GetTempPath(), "PELNEZA-hud-" + Guid.NewGuid().ToString("N")));
        CityIsland city = new CityIsland();
        city.LoadGame();
        return city;
    }

    private static T Load<T>() where T : Component
    {
        SceneManager.Register("HUD-" + typeof(T).Name, typeof(T));
        SceneManager.LoadScene("HUD-" + typeof(T).Name);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    [Fact]
    public void CurrencyEarnedWithAFlyingSourceCountsOnceItArrives()
    {
        CityIsland city = NewCity();
        Balance balance = city.Game.Balance;
        HUDCurrencyView cash = Load<HUDCurrencyView>();
        cash.Init(balance, city.Game.PopupManager);
        CurrencyAnimator.Instance.Init(balance);
        object kiosk = new object();
        new GameObject("Kiosk").AddComponent<CurrencyAnimationSource>().Init(kiosk);
        long held = balance.GetValue(CurrencyType.Cash);

        balance.EarnCurrencies(new Currency(CurrencyType.Cash, 20), kiosk);
        Assert.Equal(Localization.Integer(held).Translate(), Label(cash, "_amountLabel"));
        PlayerLoop.RunFor(1f);
        Assert.Equal(Localization.Integer(held + 20).Translate(), Label(cash, "_amountLabel"));
    }
}
