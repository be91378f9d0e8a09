using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PELNEZA
{
    /// <summary>
    /// Gift codes and the newsletter: checks the player's input, asks the server and raises the
    /// server's answer as an event. A redeemed gift is paid into the balance before the event.
    /// </summary>
    public class SocialManager
    {
        // Gift and friend codes are letters and digits.
        private static readonly Regex GiftCodePattern = new Regex("^[A-Za-z0-9]{4,32}$");
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        private GameServer _server;
        private Balance _balance;

        public delegate void RedeemGiftResultEventHandler(string code, RedeemGiftResult result, Currencies rewardedGift);

        public event RedeemGiftResultEventHandler RedeemGiftResultEvent;

        private void FireRedeemGiftResultEvent(string code, RedeemGiftResult result, Currencies rewardedGift)
        {
            if (RedeemGiftResultEvent != null)
                RedeemGiftResultEvent(code, result, rewardedGift);
        }

        public delegate void NewsletterRegistrationResultEventHandler(string email, bool success);

        public event NewsletterRegistrationResultEventHandler NewsletterRegistrationResultEvent;

        private void FireNewsletterRegistrationResultEvent(string email, bool success)
        {
            if (NewsletterRegistrationResultEvent != null)
                NewsletterRegistrationResultEvent(email, success);
        }

        public SocialManager(GameServer server, Balance balance)
        {
            _server = server;
            _balance = balance;
        }

        /// <summary>
        /// Returns false, and asks nothing, for an empty or malformed code; otherwise sends it and
        /// returns true. The answer comes as RedeemGiftResultEvent, with the gift (empty unless
        /// the result is Success).
        /// </summary>
        public bool RedeemGiftCode(string code)
        {
            if (!GiftCodePattern.IsMatch(code))
                return false;

            _server.EdwinServer.RedeemGiftCode(code, (result, gift) =>
            {
                Currencies rewardedGift = new Currencies();
                if (result == RedeemGiftResult.Success)
                {
                    List<Currency> amounts = new List<Currency>();
                    foreach (KeyValuePair<string, object> entry in gift)
                    {
                        amounts.Add(new Currency(entry.Key, Convert.ToInt64(entry.Value)));
                    }
                    rewardedGift = new Currencies(amounts);
                    _balance.EarnCurrencies(rewardedGift, this);
                }
                FireRedeemGiftResultEvent(code, result, rewardedGift);
            });
            return true;
        }

        /// <summary>
        /// Returns false, and asks nothing, for an empty or malformed address; otherwise sends it
        /// and returns true. The answer comes as NewsletterRegistrationResultEvent.
        /// </summary>
        public bool RegisterNewsletter(string email)
        {
            if (!EmailPattern.IsMatch(email))
                return false;

            _server.EdwinServer.RegisterNewsletter(email, (success) => FireNewsletterRegistrationResultEvent(email, success));
            return true;
        }
    }
}
