/*
 * Describes a player, either the signed-in user or a friend, with per-game scores in scores keyed
 * by game index and a picture URL built from the id. The static factories fill these fields for
 * friend and user profiles.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBprofile {

	public string name;
	public string id;
    public string score = "0";
	public string picture;
	public Texture2D photo;
	public List<FBprofile> friends;
	public bool isFriend;
    public Dictionary<int, string> scores;
    public int rank;

    public FBprofile(bool _isFriend)
    {
        isFriend = _isFriend;        
        // Only non-friend profiles get a friend list, so friends stays null on every profile built
        // with true, including all FBfriend results.
        if (!isFriend) friends = new List<FBprofile>();
        scores = new Dictionary<int, string>();
        id = string.Empty;
        name = string.Empty;
        picture = string.Empty;
        score = "0";
        rank = -1;
    }

    public static FBprofile FBfriend(string i, string n, string s, int rank = -1)
    {
        FBprofile data = new FBprofile(true);        
        data.scores = new Dictionary<int, string>();
        data.id = i;
        data.name = n;
        data.score = s;
        data.picture = "https://graph.facebook.com/" + data.id + "/picture?width=100&height=100";
        data.rank = rank;
		return data;
	}

    /// <summary>
    /// Sets score to an empty string rather than "0" and leaves rank at the constructor's -1.
    /// </summary>
    public static FBprofile FBfriend(string i, string n)
    {
        FBprofile data = new FBprofile(true);
        data.scores = new Dictionary<int, string>();
        data.id = i;
        data.name = n;
        data.score = string.Empty;
        data.picture = "https://graph.facebook.com/" + data.id + "/picture?width=100&height=100";
        return data;
    }
    
    public static FBprofile FBUser(string i, string n, string s, int rank = -1)
    {
        FBprofile data = new FBprofile(false);
        data.scores = new Dictionary<int, string>();
        data.id = i;
        data.name = n;
        data.score = s;
        data.picture = "https://graph.facebook.com/" + data.id + "/picture?width=100&height=100";
        data.rank = rank;
        return data;
    }
}
