using System;
using System.Collections.Generic;
using PELNEZA;
using UnityEngine;
using Xunit;

/// <summary>The engine's log lines ("Type: message") while it is in use.</summary>
public sealed class CapturedLog : IDisposable
{
    public readonly List<string> Lines = new List<string>();
    public CapturedLog() { Application.logMessageReceived += OnLog; }
    private void OnLog(string condition, string stackTrace, LogType type) { Lines.Add(type + ": " + condition); }
    public void Dispose() { Application.logMessageReceived -= OnLog; }
}

public class PlatformTests
{
    [Fact]
    public void ConsentAnswersTheFallbackValuesAndLogsWhy()
    {
        using (CapturedLog log = new CapturedLog())
        {
            Assert.True(ConsentRequester.IsLocatedInEU);
            Assert.False(ConsentRequester.HasRequestedConsent);
            Assert.False(ConsentRequester.HasConsent);
            Assert.Equal(0, ConsentRequester.ConsentRequestTimeStamp);
            Assert.False(ConsentRequester.IsShowingConsentDialog);
            ConsentRequester.ShowConsentDialog("t", "m", "tos", "ok", "Go", "OnConsent");

            Assert.Equal(6, log.Lines.Count);
            Assert.All(log.Lines, line => Assert.StartsWith("Error: [AndroidConsentRequester] Failed", line));
            Assert.Contains("net.obnevex.consentrequester.ConsentRequester.showConsentDialog", log.Lines[5]);
        }
    }

    [Fact]
    public void StorePageOpensTheMarketAddressOfTheApp()
    {
        using (CapturedLog log = new CapturedLog())
        {
            StorePageOpener.OpenStorePage();
            StorePageOpener.OpenRatingPage();
            Assert.Equal(new[] { "Log: OpenURL market://details?id=" + Constants.AppIdentifier, "Log: OpenURL market://details?id=" + Constants.AppIdentifier }, log.Lines.ToArray());
        }
    }
}
