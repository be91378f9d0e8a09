// Stand-in for the game's download client (the servers are not reachable from this machine): every
// download fails as without a connection.
using System;
using UnityEngine;

namespace PELNEZA
{
	public static class WebClient
	{
		/// <summary>Downloads the cross-promotion banner list in the given format version.</summary>
		public static void DownloadBannerPromoItems(Action<WWWResult> onDone, int version)
		{
			ServerConnection.Fail("download of the banner promo items", () => onDone(new WWWResult(false, "no connection", null)));
		}

		/// <summary>Downloads a picture; the answer tells whether it arrived.</summary>
		public static void DownloadTexture2D(Action<bool, Texture2D> onDone, string url, int timeoutSeconds)
		{
			ServerConnection.Fail("download of " + url, () => onDone(false, null));
		}
	}
}
