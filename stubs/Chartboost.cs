// Stand-in for the Chartboost ad service: not the service. A cache call raises the cached event, or
// the failed one while the service can't be reached; a show call prints the ad and raises its close.
using System;
using UnityEngine;

namespace Chartboost
{
	public static class CBBinding
	{
		/// <summary>Whether the service can be reached; set by tests and by the example's "ads on|off".</summary>
		public static bool reachable = true;
		const string Location = "Default";

		public static void init(string appId, string signature) { }

		public static void cacheInterstitial()
		{
			if (reachable) CBManager.didCacheInterstitialEvent?.Invoke(Location);
			else CBManager.didFailToLoadInterstitialEvent?.Invoke(Location, CBManager.CBImpressionError.NoInternet);
		}

		public static void showInterstitial()
		{
			Debug.Log("Ad: interstitial shown");
			CBManager.didCloseInterstitialEvent?.Invoke(Location);
		}

		public static void cacheMoreApps()
		{
			if (reachable) CBManager.didCacheMoreAppsEvent?.Invoke();
			else CBManager.didFailToLoadMoreAppsEvent?.Invoke(CBManager.CBImpressionError.NoInternet);
		}

		public static void showMoreApps()
		{
			Debug.Log("Ad: more apps shown");
			CBManager.didCloseMoreAppsEvent?.Invoke();
		}
	}

	public static class CBManager
	{
		public enum CBImpressionError { NoInternet }

		public static Action<string> didCacheInterstitialEvent;
		public static Action<string, CBImpressionError> didFailToLoadInterstitialEvent;
		public static Action<string> didCloseInterstitialEvent;
		public static Action didCacheMoreAppsEvent;
		public static Action<CBImpressionError> didFailToLoadMoreAppsEvent;
		public static Action didCloseMoreAppsEvent;
	}
}
