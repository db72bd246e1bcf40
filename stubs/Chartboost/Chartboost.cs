// Stand-in for the Chartboost ad SDK's Chartboost and CBLocation classes: no ad service is
// reached. An interstitial is cached when asked (or after one is shown, while auto-caching is on),
// and showing a cached one prints it on the text screen.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK {
	public sealed class CBLocation {
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public static class Chartboost {
		static bool autoCacheAds;
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();

		public static void setAutoCacheAds(bool autoCacheAds) { Chartboost.autoCacheAds = autoCacheAds; }
		public static bool hasInterstitial(CBLocation location) { return cached.Contains(location); }
		public static void cacheInterstitial(CBLocation location) { cached.Add(location); }

		public static void showInterstitial(CBLocation location) {
			if (!cached.Remove(location)) return;
			Engine.Out.WriteLine("ad: interstitial at " + location);
			if (autoCacheAds) cacheInterstitial(location);
		}
	}
}
