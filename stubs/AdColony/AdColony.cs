// Stand-in for the AdColony SDK: every zone is ready, and showing a video plays it through at
// once: OnVideoStarted, OnVideoFinished(true) and, for a rewarded (V4VC) zone, OnV4VCResult(true).
using System.Collections.Generic;
using UnityEngine;

public static class AdColony {
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool adShown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;

	/// <summary>The reward a V4VC zone reports: no amount is set up here (0).</summary>
	public static int V4VCAmount = 0;
	public static string V4VCName = "coins";

	/// <summary>Every video shown (zone ids, in order).</summary>
	public static readonly List<string> Shown = new List<string>();

	public static void Configure(string appVersion, string appId, params string[] zoneIds) {
		Debug.Log("[AdColony] Configure " + appId + " zones " + string.Join(",", zoneIds));
	}

	public static int GetV4VCAmount(string zoneId) { return V4VCAmount; }
	public static bool IsV4VCAvailable(string zoneId) { return true; }
	public static bool IsVideoAvailable() { return true; }

	public static bool ShowV4VC(bool popup, string zoneId) {
		Play(zoneId);
		if (OnV4VCResult != null) OnV4VCResult(true, V4VCName, V4VCAmount);
		return true;
	}

	public static bool ShowVideoAd(string zoneId) {
		Play(zoneId);
		return true;
	}

	static void Play(string zoneId) {
		Shown.Add(zoneId);
		Debug.Log("[AdColony] video " + zoneId + " watched");
		if (OnVideoStarted != null) OnVideoStarted();
		if (OnVideoFinished != null) OnVideoFinished(true);
	}
}
