/*
 * Wraps PlayerPrefs so that both keys and values are stored encrypted with EncDec under one static
 * key. Ints and bools are turned into strings and go through the same string path, so GetInt and
 * GetBool depend on the text that GetString decrypts.
 */
using UnityEngine;

public class PlayerPrefsEncrypted {
    private static string encryption_key = "--%%$$(o)l3et(o)$$%%--x";
    
    public static string GetString(string keyenc, string default_value)
    {
        // Reads encrypt the plain key with the same call SetString uses, so a name that was
        // written can be found again.
        string key = EncDec.Encrypt(keyenc, encryption_key);
        if(!PlayerPrefs.HasKey(key))
        {
            return default_value;
        }
        string result_enc = PlayerPrefs.GetString(key, default_value);
        if(result_enc == default_value)
        {
            return result_enc;
        }
        return EncDec.Decrypt(result_enc, encryption_key);
    }
    
    public static void SetString(string keyenc, string value)
    {
        string key = EncDec.Encrypt(keyenc, encryption_key);
        PlayerPrefs.SetString(key, EncDec.Encrypt(value, encryption_key));
    }
    
    public static int GetInt(string key, int default_value)
    {
        string value_str = GetString(key, "" + default_value);
        return int.Parse(value_str);
    }
    
    public static void SetInt(string key, int value)
    {
        SetString(key, "" + value);
    }
    
    public static bool GetBool(string key, bool default_value)
    {
        string bool_str = GetString(key, "" + (default_value ? 1 : 0));
        return (bool_str.Substring(0,1) == "1"); 
    }
    
    public static void SetBool(string key, bool value)
    {
        // The stored text is 1 or 0 followed by a random six-digit number, for example "1483920".
        // GetBool reads only the first character.
        SetString(key, "" + (value ? 1 : 0) + Random.Range(100000, 999999));
    }
}
