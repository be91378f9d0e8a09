using System;
using UnityEngine;
using Random = System.Random;

namespace PELNEZA
{
	/// <summary>
	/// Opens the app's store page on Android through a market URI; the rating overloads lead to the
	/// same page.
	/// </summary>
	public static class StorePageOpener
	{
		public static void OpenRatingPage()
		{
			OpenRatingPage(Constants.AppIdentifier);
		}

		public static void OpenRatingPage(string appID)
		{
			OpenStorePage(appID);
		}

		public static void OpenStorePage()
		{
			OpenStorePage(Constants.AppIdentifier);
		}

		public static void OpenStorePage(string appID)
		{
			Application.OpenURL("market://details?id=" + appID);
		}
	}
}
