/*
 * Turns Graph API JSON into the state held by the FacebookCore singleton: the user and friends,
 * pending requests, achievement definitions, earned achievements and top scores. The JSON comes
 * either fresh from a request or replayed from PlayerPrefs. Each parser reads and writes
 * FacebookCore.GetInstance() directly, so that instance, and for ParseMe its me profile, must
 * exist first. Successful parses store the raw text under a PlayerPrefs key that
 * FacebookCore.Preload and loadMYAchievements feed back in later. Achievement definitions must be
 * parsed before earned achievements, because earned entries are only matched against ids already
 * in the dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using fastJSON;

public class FacebookParser {
    public static bool ParseMe(string text)
    {
        bool ok = false;
        Dictionary<string, System.Object> data = (Dictionary<string, System.Object>)JsonParser.JsonDecode(text, out ok);

        if (!ok)
        {            
            return false;
        }

        // The text is cached before any field is read, so it is stored even when the method then
        // returns false for lacking a friends key.
        PlayerPrefs.SetString("Social_FacebookMeCache", text);
        PlayerPrefs.Save();

        Debug.Log("Parsing me...");

		if (data.ContainsKey("id")) {
            FacebookCore.GetInstance().me.id = (string)data["id"];
		}
		if (data.ContainsKey("first_name")) {
            FacebookCore.GetInstance().me.name = (string)data["first_name"];
		}
		// Only a response with a friends object counts as success; id and first_name alone update
		// me but still return false.
		if (data.ContainsKey("friends"))
		{
            Dictionary<string, System.Object> friends = (Dictionary<string, System.Object>)data["friends"];
			ArrayList theData = (ArrayList) friends["data"];

			for (int i = 0; i < theData.Count; i++) 
			{
                Dictionary<string, System.Object> friendData = (Dictionary<string, System.Object>)theData[i];
				if (friendData.ContainsKey("id") && friendData.ContainsKey("name"))
				{
					FBprofile theFriendData = new FBprofile(true);
					theFriendData.id = (string)friendData["id"];
					theFriendData.name = (string)friendData["name"];
					theFriendData.picture = "https://graph.facebook.com/" + theFriendData.id + "/picture?width=100&height=100";
                    // Friends are appended only when me has a friend list and the id is not yet
                    // present, so replaying the cache and then a fresh response does not duplicate
                    // anyone.
                    if (FacebookCore.GetInstance().me.friends != null && !FacebookCore.GetInstance().me.friends.Exists(f => f.id == theFriendData.id))
                        FacebookCore.GetInstance().me.friends.Add(theFriendData);
                }
			}
            return true;
		}
        return false;


    }

    public static void ParseRequests(string text)
    {
        bool ok = false;
        Dictionary<string, System.Object> data = (Dictionary<string, System.Object>)JsonParser.JsonDecode(text, out ok);

        if (ok)
        {
            // Without a data key the existing request list is left untouched; with one, it is
            // cleared and rebuilt.
            if (!data.ContainsKey("data")) return;
            ArrayList theData = (ArrayList)data["data"];

            FacebookCore.GetInstance().requests.Clear();

            for (int i = 0; i < theData.Count; i++)
            {
                if (theData[i] == null)
                {
                    continue;
                }

                FBrequest r = new FBrequest();
                Dictionary<string, System.Object> requestData = (Dictionary<string, System.Object>)theData[i];

                if (requestData.ContainsKey("id"))
                {
                    r.id = (string)requestData["id"];
                }
                if (requestData.ContainsKey("data"))
                {
                    // The request's hidden data payload is stored as its type.
                    r.type = (string)requestData["data"];
                }

                if (requestData.ContainsKey("created_time"))
                {
                    r.when = (string)requestData["created_time"];
                }

                // A request is kept only if it names a sender; entries lacking from are parsed and
                // then dropped.
                if (requestData.ContainsKey("from"))
                {
                    Dictionary<string, System.Object> requestFrom = (Dictionary<string, System.Object>)requestData["from"];
                    r.from_id = (string)requestFrom["id"];
                    r.from_name = SocialUtil.DecodeHtmlChars((string)requestFrom["name"]);
                    r.picture = "https://graph.facebook.com/" + r.from_id + "/picture?width=100&height=100";
                    FacebookCore.GetInstance().requests.Add(r);
                }
            }
        }
    }

    public static void ParseFBAchievements(string text)
    {
        bool ok = false;
        Dictionary<string, System.Object> data = (Dictionary<string, System.Object>)JsonParser.JsonDecode(text, out ok);
        if (!ok) return;
        // Keys are read without checks, so every entry needs id, data with points, title, url,
        // description and at least one image.
        ArrayList theData = (ArrayList)data["data"];
        int count = theData.Count;

        // The dictionary is rebuilt from scratch, keyed by achievement id; a repeated id keeps the
        // last entry.
        FacebookCore.GetInstance().achievements.Clear();

        for (int i = 0; i < count; i++)
        {
            Dictionary<string, System.Object> logro = (Dictionary<string, System.Object>)theData[i];
            string id = (string)logro["id"];
            Dictionary<string, System.Object> theLogro = (Dictionary<string, System.Object>)(logro["data"]);
            //Cogemos la URL de la imagen del logro, que es directa
            ArrayList images = (ArrayList)logro["image"];
            Dictionary<string, object> image = (Dictionary<string, object>)images[0];

            FacebookCore.GetInstance().achievements[id] = new FBlogro(id,
                                                                        logro["title"].ToString(),
                                                                        logro["url"].ToString(),
                                                                        logro["description"].ToString(),
                                                                        image["url"].ToString(),

                                                                        theLogro["points"].ToString());
        }

        PlayerPrefs.SetString("loadAchievements", text);
        PlayerPrefs.Save();

        // With definitions in place, this chains into loadMYAchievements, which replays the cached
        // earned list and, when logged in, requests a fresh one; both land in ParseMYAchievements.
        if (FacebookCore.GetInstance().achievements.Count > 0)
        {
            FacebookCore.GetInstance().loadMYAchievements();
        }

    }

    public static bool ParseMYAchievements(string text)
    {
        bool ok = false;

        Dictionary<string, System.Object> data = (Dictionary<string, System.Object>)JsonParser.JsonDecode(text, out ok);

        if (!ok)
        {
            return false;
        }
        ArrayList theData = (ArrayList)data["data"];
        int count = theData.Count;

        if (theData.Count > 0)
        {
            for (int i = 0; i < count; i++)
            {

                Dictionary<string, System.Object> logro = (Dictionary<string, System.Object>)theData[i];

                // Earned entries carry the achievement either inside a data object or at top
                // level; both shapes are accepted.
                Dictionary<string, System.Object> logroD = logro.ContainsKey("data") ? (Dictionary<string, System.Object>)logro["data"] : null;
                Dictionary<string, System.Object> theLogro;
                if (logroD != null)
                {
                    theLogro = (Dictionary<string, System.Object>)logroD["achievement"];
                }
                else
                {
                    theLogro = (Dictionary<string, System.Object>)logro["achievement"];
                }

                Dictionary<string, System.Object> likes = (Dictionary<string, System.Object>)logro["likes"];
                Dictionary<string, System.Object> comments = (Dictionary<string, System.Object>)logro["comments"];

                if (theLogro != null)
                {
                    string achievementId = theLogro["id"].ToString();
                    // Earned achievements without a matching definition are ignored, which is why
                    // definitions must load first.
                    if (FacebookCore.GetInstance().achievements.ContainsKey(achievementId))
                    {
                        FacebookCore.GetInstance().achievements[achievementId].achieve(logro["id"].ToString(), likes["count"].ToString(), comments["count"].ToString());
                    }
                }
            }
            PlayerPrefs.SetString("loadMYAchievements", text);
        }
        else {
            // An empty list caches an empty string, so loadMYAchievements later skips the cached
            // replay.
            PlayerPrefs.SetString("loadMYAchievements", string.Empty);
        }

        PlayerPrefs.Save();
        // Returns true for any decodable text, including an empty list.
        return true;

    }
    public static bool ParseTopScores(string text)
    {
        bool ok = false;

        Dictionary<string, System.Object> data = (Dictionary<string, System.Object>)JsonParser.JsonDecode(text, out ok);

        if (!ok) return false;
        ArrayList theData = (ArrayList)data["data"];
        int count = theData.Count;

        // The list is replaced, not merged; every entry becomes a friend profile with rank -1 and
        // the score kept as the server's string.
        FacebookCore.GetInstance().scores.Clear();

        for (int i = 0; i < count; i++)
        {
            Dictionary<string, System.Object> score = (Dictionary<string, System.Object>)theData[i];
            Dictionary<string, System.Object> user = (Dictionary<string, System.Object>)score["user"];
            string id = user["id"].ToString();
            string name = SocialUtil.DecodeHtmlChars(user["name"].ToString());
            string theScore = score["score"].ToString();

            FacebookCore.GetInstance().scores.Add(FBprofile.FBfriend(id, name, theScore));
        }
        // Cached under the key that FacebookCore.Preload replays when its scores list is empty.
        PlayerPrefs.SetString("loadTopScores", text);
        PlayerPrefs.Save();
        return true;

    }
}
