/*
 * Wraps PlayerPrefs so that every Set, Get and Delete also records the key's name, type and last
 * seen value in a static dictionary, which lets all tracked prefs be sent to and restored from
 * cloud storage. The tracked names and types are themselves kept in PlayerPrefs under "Keys List".
 * That list is rewritten after each Set or Delete and read back lazily on the first tracked call.
 * SerializePrefs turns the tracked entries into one string for SaveCloudState. ParsePrefs, reached
 * through the cloud load callback, writes a received string back into PlayerPrefs, saves,
 * optionally pushes the merged result, and then calls GlobalData.LoadState.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Keys
{
    /// <summary>
    /// Runs for every cloud load: null or empty data is ignored, and anything else is merged by
    /// ParsePrefs with the conflict flag passed through.
    /// </summary>
    private static CloudScore.OnCloudDataLoaded callback = delegate(string data, bool conflict)
    {
        if(data != null && data != string.Empty) {
            ParsePrefs(data, conflict); 
        }
    };
    
    /// <summary>
    /// False until the first tracked call; DeleteAll does not reset it, so the stored list is read
    /// at most once per run.
    /// </summary>
    private static bool keys_loaded = false;
    /// <summary>
    /// Separates fields in "Keys List" and also separates whole entries in the cloud string, while
    /// delimiter2 separates the three fields inside one cloud entry; LoadKeys splits on
    /// delimiter[0] only, so it must stay one character.
    /// </summary>
    private static string delimiter = ";";
    private static string delimiter2 = "|";

    /// <summary>
    /// Keyed by pref name, so each name is tracked once; it holds only names seen this run, listed
    /// in "Keys List" or received from the cloud.
    /// </summary>
    private static Dictionary<string, Key> keys = new Dictionary<string, Key>();

    public static void SetInt(string key, int value)
    {
        Refresh(key, Key.Type.Int, value+"", Action.Set);
        PlayerPrefs.SetInt(key, value);
    }
    
    public static int GetInt(string key)
    {
        int value = PlayerPrefs.GetInt(key);
        // A read also records the value, so a key that is only read still appears in
        // SerializePrefs; it reaches "Keys List" only at the next Set or Delete of any key, since
        // Get does not rewrite the list.
        Refresh(key, Key.Type.Int, value+"", Action.Get);
        return value;
    }
    
    public static int GetInt(string key, int default_value)
    {
        // When the key is absent, default_value is what gets recorded, so a never-set key enters
        // the tracked set with its default.
        int value = PlayerPrefs.GetInt(key, default_value);
        Refresh(key, Key.Type.Int, value+"", Action.Get);
        return value;
    }
    
    public static void SetFloat(string key, float value)
    {
        // value+"" formats with the current culture, and this text is what SerializePrefs later
        // sends to the cloud.
        Refresh(key, Key.Type.Float, value+"", Action.Set);
        PlayerPrefs.SetFloat(key, value);
    }
    
    public static float GetFloat(string key)
    {
        float value = PlayerPrefs.GetFloat(key);
        Refresh(key, Key.Type.Float, value+"", Action.Get);
        return value;
    }
    
    public static float GetFloat(string key, float default_value)
    {
        float value = PlayerPrefs.GetFloat(key, default_value);
        Refresh(key, Key.Type.Float, value+"", Action.Get);
        return value;
    }
    
    public static void SetString(string key, string value)
    {
        Refresh(key, Key.Type.String, value, Action.Set);
        PlayerPrefs.SetString(key, value);
    }
    
    public static string GetString(string key)
    {
        string value = PlayerPrefs.GetString(key);
        Refresh(key, Key.Type.String, value, Action.Get);
        return value;
    }
    
    public static string GetString(string key, string default_value)
    {
        string value = PlayerPrefs.GetString(key, default_value);
        Refresh(key, Key.Type.String, value, Action.Get);
        return value;
    }
    
    public static bool HasKey(string key)
    {
        // Not tracked, so checking a key neither loads the stored list nor adds the key.
        return PlayerPrefs.HasKey(key);
    }
    
    public static void DeleteKey(string key)
    {
        // The type passed here is never recorded: a found key is removed from tracking, and an
        // untracked key is not added.
        Refresh(key, Key.Type.String, string.Empty, Action.Delete);
        PlayerPrefs.DeleteKey(key);
    }

    public static void DeleteAll()
    {
        // Only the in-memory tracking is replaced; "Keys List" goes with PlayerPrefs.DeleteAll,
        // and keys_loaded stays true, so the list is not re-read this run.
        keys = new Dictionary<string, Key>();
        PlayerPrefs.DeleteAll();
    }
    
    public static void Save()
    {
        PlayerPrefs.Save();
    }
    
    private static void StoreKeys()
    {
        // Builds name;type pairs, e.g. coins (Int) and player (String) give "coins;0;player;2";
        // the counter i leaves off the trailing delimiter.
        string data = string.Empty;
        int i = 0;
        foreach(string k in keys.Keys) {
            i++;
            Key v = keys[k];
            data += v.key+delimiter;
            data += (int)v.type;
            if(i != keys.Count) data += delimiter;
        }
        if(data == string.Empty) return; // avoid resetting if keys dictionary is not ready
        PlayerPrefs.SetString("Keys List", data);
    }
    
    private static void LoadKeys()
    {
        // Set before reading because the GetInt/GetFloat/GetString calls below go through Refresh,
        // which would otherwise call LoadKeys again.
        keys_loaded = true;
        if(PlayerPrefs.HasKey("Keys List")) {
            string data = PlayerPrefs.GetString("Keys List");
            string[] k = data.Split(delimiter[0]);
            // Entries come in pairs: even indexes hold names, odd ones the numeric Key.Type.
            for(int i = 0; i < k.Length; i+=2) {
                Key key = new Key();
                key.key = k[i];
                key.type = (Key.Type)int.Parse(k[i+1]);

                // A name already tracked, such as the one whose Refresh triggered this load, keeps
                // its existing entry.
                if (!keys.ContainsKey(key.key)){
                    keys[key.key] = key;
                }

                // Reading each listed key through the tracked getters fills in its current value,
                // since the entry created above has none.
                switch(key.type)
                {
                    case Key.Type.Int:
                            GetInt(key.key);
                    break;
                    case Key.Type.Float:
                            GetFloat(key.key);
                    break;
                    case Key.Type.String:
                            GetString(key.key);
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Updates tracking for one access: a tracked name gets the new value and is dropped on Delete;
    /// an untracked name is added for Set or Get; Set and Delete then persist the name list.
    /// </summary>
    private static void Refresh(string key, Key.Type type, string value, Action action)
    {
        if(!keys_loaded) { LoadKeys(); keys_loaded = true; }
        bool found = false;
        // Its name stays null unless a Delete finds a match, which tells the code below whether
        // anything must be removed.
        Key removed = new Key();
        // Names are unique, so at most one entry matches; its recorded type is kept even when the
        // caller passes another, e.g. SetFloat on a name first seen through GetInt stays typed
        // Int.
        foreach(string k in keys.Keys) {
            Key tracked = keys[k];
            if(tracked.key == key) {
                tracked.value = value;
                found = true;
                if(action == Action.Delete) removed = tracked;
                break;
            }
        }
        // Removed after the loop, since removing inside the foreach would invalidate the
        // enumerator.
        if(removed.key != null) keys.Remove(removed.key);
        if(found == false && action != Action.Delete) {
            Key added = new Key();
            added.key = key;
            added.type = type;
            added.value = value;
            if (!keys.ContainsKey(added.key)){
                keys[added.key] = added;
            }
        }
        if(action == Action.Set || action == Action.Delete) StoreKeys();
    }
    
    private class Key
    {
        public string key;
        public string value;
        public Type type;

        public string serialize()
        {
            // Produces name|value|type, e.g. "coins|120|0".
            return key + delimiter2 + value + delimiter2 + (int)type;
        }
        
        public static Key deserialize(string data)
        {
            // A value that itself contains "|" yields more than three parts, and the entry is
            // rejected with null.
            string[] parts = data.Split(delimiter2.ToCharArray());
            if (parts.Length != 3) return null;
            return new Key ()
            {
                key = parts[0],
                type = (Type)int.Parse(parts[2]),
                value = parts[1]
            };
        }
        
        /// <summary>
        /// These numbers are written into "Keys List" and into cloud data, so changing them changes
        /// how saved data is read.
        /// </summary>
        public enum Type
        {
            Int = 0,
            Float = 1,
            String = 2
        }
    }
    
    private enum Action
    {
        Set = 0, 
        Get = 1,
        Delete = 2,
        Event = 3
    }

    // Cloud-related

    public static void LoadCloudState(System.Action loaded)
    {
        Debug.Log("LoadCloudState");
        // The static callback runs first, so prefs are merged before loaded is invoked; loaded
        // runs whether or not data was empty.
        CloudScore.GetInstance().LoadFromCloud(delegate(string data, bool conflict) { callback(data, conflict); loaded(); });
    }

    public static void SaveCloudState()
    {
        Debug.Log("SaveCloudState");
        // Sends only tracked keys; if nothing has been tracked yet, an empty string is sent.
        CloudScore.GetInstance().SaveToCloud(SerializePrefs());
    }

    public static string SerializePrefs() {
        string serial = string.Empty;
        // Entries are joined by ";", e.g. "coins|120|0;player|abc|2", so a value containing ";" is
        // cut into separate pieces on parse.
        foreach (String ki in keys.Keys) {
            Key k = keys[ki];
            if (serial != string.Empty) serial += delimiter;
            serial += k.serialize();
        }
        return serial;
    }
    
    public static void ParsePrefs(string serial, bool conflict)
    {
        string[] k = serial.Split(delimiter.ToCharArray());
        foreach(string kk in k) {
            Key key = Key.deserialize(kk);
            // Pieces without exactly three fields, including the one from an empty string, are
            // skipped.
            if (key == null) continue;
            
            // A key already tracked takes the cloud value too, as PlayerPrefs does below, so a
            // resolved copy sends what was loaded.
            if (!keys.ContainsKey(key.key)){
                keys[key.key] = key;
            }
            else {
                keys[key.key].value = key.value;
            }
            
            switch(key.type) {
                case Key.Type.Int:
                    // The cloud value overwrites the local one for every received key, while keys
                    // present only locally keep their values.
                    PlayerPrefs.SetInt(key.key, int.Parse(key.value));
                    break;
                case Key.Type.Float:
                    // Written with the saving device's culture: "1.5" or "1,5" both read as 1.5.
                    PlayerPrefs.SetFloat(key.key, float.Parse(key.value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case Key.Type.String:
                    PlayerPrefs.SetString(key.key, key.value);
                    break;
             }
        }

        PlayerPrefs.Save();

        // Resolve conflict if needed, push to other devices
        if (conflict) {
            // Sent after merging, so the resolved copy holds the cloud values plus any keys
            // tracked only locally.
            CloudScore.GetInstance().ResolveToCloud(SerializePrefs());
        }

        // Called after PlayerPrefs are saved, so anything read there sees the cloud values.
        GlobalData.LoadState();
    }
}
