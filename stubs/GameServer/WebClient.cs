// Stand-in for the game's download client (the servers are not reachable from this machine): every
// download fails as without a connection, unless a test's own call serves it (no game code does).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	public static class WebClient
	{
		public const string BannerPromoItemsKey = "bannerPromoItems";

		/// <summary>
		/// Downloads that a test serves: the banner list under BannerPromoItemsKey, as its parsed
		/// JSON, and pictures under their url. They arrive at once.
		/// </summary>
		public static readonly Dictionary<string, object> Served = new Dictionary<string, object>();

		/// <summary>Downloads the cross-promotion banner list in the given format version.</summary>
		public static void DownloadBannerPromoItems(Action<WWWResult> onDone, int version)
		{
			object data;
			if (Served.TryGetValue(BannerPromoItemsKey, out data))
			{
				onDone(new WWWResult(true, null, data));
				return;
			}
			ServerConnection.Fail("download of the banner promo items", () => onDone(new WWWResult(false, "no connection", null)));
		}

		/// <summary>Downloads a picture; the answer tells whether it arrived.</summary>
		public static void DownloadTexture2D(Action<bool, Texture2D> onDone, string url, int timeoutSeconds)
		{
			if (url != null && Served.ContainsKey(url))
			{
				onDone(true, new Texture2D(1, 1));
				return;
			}
			ServerConnection.Fail("download of " + url, () => onDone(false, null));
		}
	}
}
