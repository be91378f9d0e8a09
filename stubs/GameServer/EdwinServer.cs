// Stand-in for the game's account server (not reachable from this machine): holds the user, and its
// gift-code, gift and newsletter requests fail as without a connection.
using System;
using System.Collections.Generic;

namespace PELNEZA
{
	public class EdwinServer
	{
		public User User { get; private set; }

		public EdwinServer(User user)
		{
			User = user;
		}

		/// <summary>
		/// Asks the server to redeem a gift or friend code; the answer gives the result and, on
		/// success, the gift's amounts by currency name. Here it is Error with no gift.
		/// </summary>
		public void RedeemGiftCode(string code, Action<RedeemGiftResult, Dictionary<string, object>> onResult)
		{
			ServerConnection.Fail("redeem gift code " + code, () => onResult(RedeemGiftResult.Error, null));
		}

		/// <summary>
		/// Asks the server for the gifts waiting for the player and marks them consumed; the answer
		/// gives each gift's amounts by currency name, or null when the request failed. Here it fails.
		/// </summary>
		public void ConsumeGifts(Action<List<Dictionary<string, object>>> onResult)
		{
			ServerConnection.Fail("consume gifts", () => onResult(null));
		}

		/// <summary>
		/// Asks the server to register the address for the newsletter; here the answer is false.
		/// </summary>
		public void RegisterNewsletter(string email, Action<bool> onResult)
		{
			ServerConnection.Fail("newsletter registration of " + email, () => onResult(false));
		}
	}
}
