// Stand-in for fastJSON's JsonParser (the JSON reader the game uses for server replies, Facebook
// answers, locales and the phone's billing answers): it hands the text to System.Text.Json and
// gives back the plain values the callers cast to: Dictionary<string, object> for objects,
// ArrayList for arrays, string, double for numbers, bool, and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace fastJSON {
	public static class JsonParser {
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		/// <summary>The decoded value, or null when the text is not JSON.</summary>
		public static object JsonDecode(string json) {
			bool success;
			return JsonDecode(json, out success);
		}

		/// <summary>The decoded value; success tells whether the text was JSON.</summary>
		public static object JsonDecode(string json, out bool success) {
			success = false;
			if (string.IsNullOrEmpty(json)) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json, options)) {
					object value = Convert(doc.RootElement);
					success = true;
					return value;
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object Convert(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Convert(p.Value);
					return obj;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

// FacebookRunner.cs and UIHighScoreController.cs name JsonParser with no `using fastJSON;`: the
// game saw a JsonParser in the global namespace too. This one hands on to fastJSON.JsonParser.
public static class JsonParser {
	public static object JsonDecode(string json) { return fastJSON.JsonParser.JsonDecode(json); }
	public static object JsonDecode(string json, out bool success) { return fastJSON.JsonParser.JsonDecode(json, out success); }
}
