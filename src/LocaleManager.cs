/*
 * Picks a translation file and number separators from the device language, then serves translated
 * strings and formatted numbers to the UI. loadCurrentLocale sets the thousands and decimal
 * separators and calls loadLocale. loadLocale parses a JSON resource into the shared locale
 * dictionary and falls back to "en" when a file is missing or unparsable. formatNumber groups
 * digits with the separator chosen there. The getLiteral overloads look up a key and replace
 * [label] placeholders, returning the key itself when no translation exists.
 */
using System;
using System.Collections.Generic;

public class LocaleManager
{
	/// <summary>
	/// These are the defaults until loadCurrentLocale runs; formatNumber reads them on every call.
	/// </summary>
	private static string mile_separator = ",";
	private static string decimal_separator = ".";

    /// <summary>
    /// Stays null until a JSON file parses, and while it is null getLiteral returns keys unchanged.
    /// </summary>
    private static Dictionary<string, object> locale = null;
    public static string current_locale;

    public static void loadCurrentLocale() {
		// Catalan reuses the Spanish file; any language not listed gets English text but "." for
		// thousands and "," for decimals.
		if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.English) {
			mile_separator = ",";
			decimal_separator = ".";
			loadLocale ("en");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Catalan) {
			mile_separator = ".";
			decimal_separator = ",";
			loadLocale ("es");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Spanish) {
			mile_separator = ".";
			decimal_separator = ",";
			loadLocale ("es");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.French) {
			mile_separator = ".";
			decimal_separator = ",";
			loadLocale ("fr");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Portuguese) {
			mile_separator = ".";
			decimal_separator = ",";
			loadLocale ("pt");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Chinese) {
			mile_separator = ",";
			decimal_separator = ".";
            loadLocale("cn");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Arabic) {
			mile_separator = " ";
			decimal_separator = ".";
			loadLocale ("ar");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.German) {
			mile_separator = " ";
			decimal_separator = ".";
			loadLocale ("de");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Italian) {
			mile_separator = " ";
			decimal_separator = ".";
			loadLocale ("it");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Japanese) {
			mile_separator = " ";
			decimal_separator = ".";
			loadLocale ("jp");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Korean) {
			mile_separator = " ";
			decimal_separator = ".";
			loadLocale ("ko");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Polish) {
			mile_separator = " ";
			decimal_separator = ".";
			loadLocale ("po");
		} else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.Russian) {
			mile_separator = " ";
			decimal_separator = ".";
			loadLocale ("ru");
		} else {
			mile_separator = ".";
			decimal_separator = ",";
			loadLocale ("en"); // default language english
		}
    }

	public static string formatNumber(int number) {
		// Only the integer part is grouped; for example, 1234567 with "," becomes "1,234,567".
		string[] parts = number.ToString().Split (".,".ToCharArray());
		string s1 = parts [0];
		string result = string.Empty;
		for(int i = s1.Length-1; i >= 0; i--) {
			// Before each character is prepended, a separator goes in when a nonzero multiple of
			// three characters is already in result, unless that character is the minus sign, so
			// -123456 gives "-123,456" rather than "-,123,456".
			if((s1.Length-i-1)%3 == 0 && s1.Length-i-1 > 0 && s1[i]!='-') result = mile_separator + result;
			result = s1 [i] + result;
		}
		if (parts.Length > 1) {
			result = result + decimal_separator + parts[1];
		}
		return result;
	}

	public static void loadLocale(string locale_name) {
		UnityEngine.Debug.Log ("Locale load " + locale_name);
		bool success = false;
		// Loads the text asset at Resources path locales/<name>, e.g. locales/fr for "fr".
		UnityEngine.TextAsset data = (UnityEngine.TextAsset) UnityEngine.Resources.Load ("locales/"+locale_name);
		// A missing file for any other language retries once with "en" and stops there.
		if (data == null && locale_name != "en") {
			UnityEngine.Debug.Log ("Locale load " + locale_name + " not found");
			loadLocale ("en"); // default language english
			return;
		}
		// The file must decode to a JSON object; its values are turned into text later with
		// ToString.
		Dictionary<string, object> local = (Dictionary<string, object>)fastJSON.JsonParser.JsonDecode (data.text, out success);
		// On failure the previous locale and current_locale stay as they were, and a non-English
		// file falls back to "en".
		if (success) {
			locale = local;
			current_locale = locale_name;
		} else {
			if (locale_name != "en") {
				UnityEngine.Debug.Log ("Locale load " + locale_name + " no success");
				loadLocale ("en"); // default language english
				return;
			}
		}
    }

    /// <summary>
    /// Each label/value pair fills one placeholder: with text "You have [n] coins", lab1 "n" and
    /// val1 "5" give "You have 5 coins". Labels must differ, since Dictionary.Add throws on a
    /// duplicate.
    /// </summary>
    public static string getLiteral(String key, String lab1, String val1)
    {
        string trans = key;
        System.Collections.Generic.Dictionary<string, string> labels = new System.Collections.Generic.Dictionary<string, string>();
        labels.Add(lab1, val1);
        trans = getLiteral(trans, labels);
        return trans;
    }

    public static string getLiteral(String key, String lab1, String val1, String lab2, String val2)
    {
        string trans = key;
        System.Collections.Generic.Dictionary<string, string> labels = new System.Collections.Generic.Dictionary<string, string>();
        labels.Add(lab1, val1);
        labels.Add(lab2, val2);
        trans = getLiteral(trans, labels);
        return trans;
    }

    public static string getLiteral(String key, String lab1, String val1, String lab2, String val2, String lab3, String val3)
    {
        string trans = key;
        System.Collections.Generic.Dictionary<string, string> labels = new System.Collections.Generic.Dictionary<string, string>();
        labels.Add(lab1, val1);
        labels.Add(lab2, val2);
        labels.Add(lab3, val3);
        trans = getLiteral(trans, labels);
        return trans;
    }

    /// <summary>
    /// With no labels, any [label] text in the translation is left as it is.
    /// </summary>
    public static string getLiteral(String key)
    {
        return getLiteral(key, null);
    }

    public static string getLiteral(String key, Dictionary<string, string> labels) {
        // Untranslated keys come back unchanged, so a label's own text can serve as the key.
        if (locale == null) return key;
        if (!locale.ContainsKey(key)) return key;
        
        string text = locale[key].ToString();
        if (text == null) text = key;

        if (labels != null) {
            foreach (string label in labels.Keys) {
                // Replace swaps every occurrence of the bracketed label, and labels are applied in
                // dictionary order.
                text = text.Replace("[" + label + "]", labels[label]);
            }
        }

        return text;
    }
}
