/*
 * Loads key-value game settings as JSON, first from a PlayerPrefs cache and then from a web
 * request, and serves them through static getters with fallbacks. Awake parses the cached copy
 * first, so values exist even offline, then blocks on a download whose query carries platform,
 * version and locale. Each successful parse replaces the whole shared dictionary and becomes the
 * new cache.
 */
using System;
using System.Collections.Generic;
using System.Net;
using fastJSON;

using UnityEngine;


// For every field in the configuration system add one public static method in this class that gets it's value.

public class RemoteSettings : MonoBehaviour {

	private static Dictionary<string, string> settings ;
	
	public string game_settings_name;
	public string baseURL = "http://cloudsave.example/settings/";
	
	void Awake () {
		
		Debug.Log ("RemoteSettings start Awake");
		// first we check if it's already cached
		string cached = PlayerPrefs.GetString("settings_cache", String.Empty);
		if (! String.IsNullOrEmpty(cached)) {
			parseSettings(cached);
		}
		
		
		// Only WebException is caught; when the request fails, the cached values stay in place.
		try {
			WebClient client = new WebClient();
			string s = client.DownloadString(baseURL+game_settings_name+".php?platform="+mobileIntegration.GetCrossPromotionPlatform()+"&version="+mobileIntegration.getVersionCode()+"&lang="+ LocaleManager.current_locale);
			if (! String.IsNullOrEmpty(s)) {
				parseSettings(s);
			}
		} catch (WebException) {
		}
		
		Debug.Log ("RemoteSettings end Awake");
	}
	
	void Update () {
	
	}

	private void parseSettings (String data) {
		
		Debug.Log ("RemoteSettings start Parse");
		object parsedObj = JsonParser.JsonDecode(data);
		Dictionary<string, object> resp = parsedObj as Dictionary<string, object>;
		if (resp == null) {
			return;
		}
		// Only string values are kept and numbers or other JSON types are dropped, so every
		// setting has to arrive as a string.
		settings = new Dictionary<string, string>();
		foreach (string key in resp.Keys) {
			if (resp[key] is string) {
				settings.Add(key, (string)resp[key]);
			}
		}
		PlayerPrefs.SetString("settings_cache", data);
		PlayerPrefs.Save();
		Debug.Log ("RemoteSettings end Parse");
	}

	
	/// <summary>
	/// A missing key, an empty value or text that Int32.TryParse rejects all give default_value:
	/// "42" gives 42, while "4.2" gives the default.
	/// </summary>
	public static int getInt(string key, int default_value)
	{
		if (settings == null || !settings.ContainsKey(key)) {
			return default_value;
		}
		string v = settings[key];
		if (String.IsNullOrEmpty(v)) {
			return default_value;
		}
		int val = 0;
		bool success = Int32.TryParse(v, out val);
		if (!success) {
			return default_value;
		}
		return val;
	}

	public static string getString(string key, string default_value) {
		if (settings == null || !settings.ContainsKey(key)) {
			return default_value;
		}
		return settings[key];
	}


}
