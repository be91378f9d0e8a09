using System;
using System.Collections.Generic;
using System.IO;
using IXBERO.Storage;
using PELNEZA;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void EmptyGiftCodeOrAddressIsRefusedWithoutAskingTheServer()
    {
        SocialManager social = new SocialManager(new GameServer(), new Balance(new Properties(null, 0), new GameStats()));
        using (CapturedLog log = new CapturedLog())
        {
            Assert.False(social.RedeemGiftCode(""));
            Assert.False(social.RedeemGiftCode("no spaces!"));
            Assert.False(social.RegisterNewsletter(""));
            Assert.False(social.RegisterNewsletter("not-an-address"));
            Assert.Empty(log.Lines);
        }
    }

    [Fact]
    public void WellFormedGiftCodeAndAddressReachTheServerAndItsAnswerComesBack()
    {
        SocialManager social = new SocialManager(new GameServer(), new Balance(new Properties(null, 0), new GameStats()));
        var answers = new List<string>();
        social.RedeemGiftResultEvent += (code, result, gift) => answers.Add(code + " " + result + " " + gift.IsEmpty());
        social.NewsletterRegistrationResultEvent += (email, success) => answers.Add(email + " " + success);

        using (CapturedLog log = new CapturedLog())
        {
            Assert.True(social.RedeemGiftCode("ABCD2345"));
            Assert.True(social.RegisterNewsletter("player@example.com"));
            Assert.Contains(log.Lines, l => l.Contains("redeem gift code ABCD2345"));
            Assert.Contains(log.Lines, l => l.Contains("newsletter registration of player@example.com"));
        }
        Assert.Empty(answers);
        PlayerLoop.RunFrame(0.1f);
        Assert.Equal(new[] { "ABCD2345 Error True", "player@example.com False" }, answers);
    }
}
