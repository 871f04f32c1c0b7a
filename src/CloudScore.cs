using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using fastJSON;
using System;


/// <summary>
/// Using this Plugin you can use CloudScore system. This is an internal system similar to a support system, where you can send data to external url with some fields complemented.
/// You need to warm the developers to check this url php file and guarantee that the CloudScore link is correct.
/// 
/// All you need to do is Send scores to this CloudScore system, and the CloudScore system will send it again to the url you told them and get friends scores (or user scores, global...) and send it to you.
/// 
/// You can also use CloudSave via this source code, this will allow your players to play your games everywhere.
/// </summary>
public class CloudScore : MonoBehaviour {

    /// <summary>
    /// The conflict flag is passed through as the server reports it; the data string is empty
    /// whenever nothing usable was loaded.
    /// </summary>
    public delegate void OnCloudDataLoaded(string data, bool conflict);
    public delegate void OnScoreSent(bool ok);
    public delegate void OnFriendsScoresLoaded(bool ok);
    public delegate void OnGlobalScoresLoaded(bool ok);
    
    /// <summary>
    /// CloudScore URL. You need to warm the server for this to be the CloudScore oficial URL.
    /// </summary>
    public string GlobalScoresURL = "http://scores-server.example/scores.php";
    public string RenmetraCloudSaveURL = "http://scores-server.example/do.php";

    /// <summary>
    /// ID for your game in CloudScore system, also warm the server about this.
    /// </summary>
    public string[] RenmetraGameID;
    
    /// <summary>
    /// The amount of scores you want to get for GlobalScores. Also as number of friends will grow, you can change this number manually later.
    /// </summary>
	public int globalScoresResults = 100;
	
	/// <summary>
    /// Indicate which page you want to display. You can make next and back buttons changing this value.
    /// </summary>
	public int globalScoresPage = 0;
	
	/// <summary>
    /// Key for verification from CloudScore system.
    /// </summary>
	public string CloudSaveSecret = "YOUR_CLOUDSAVE_SECRET";
	
	/// <summary>
    /// Static instance from CloudScore.
    /// </summary>
    public static CloudScore instance;

    /// <summary>
    /// Container for all global scores.
    /// </summary>
	public static List<FBprofile> m_GlobalScores = new List<FBprofile>();

    /// <summary>
    /// Container for all friends scores.
    /// </summary>
	public static List<FBprofile> m_FriendScores = new List<FBprofile>();
    /// <summary>
    /// Countdown for the pending-score retry loop. It starts at 2 and drops only on ticks where the
    /// last game ID still has a pending score.
    /// </summary>
    private int timeOut;
	
    public static CloudScore GetInstance()
    {
        return instance;
    }

    void Awake()
    {
		instance = this;
	}
    
    public virtual void Start()
    {
        timeOut = 2;
        // First retry runs 1 second after Start, then every 2 seconds until timeOut reaches 0.
        InvokeRepeating("SendPendingScore", 1, 2);

    }
    private void SendPendingScore()
    {
        // CancelInvoke stops later ticks only; the rest of this tick still runs and may send
        // again.
        if (timeOut == 0) CancelInvoke("SendPendingScore");
        if (FacebookCore.GetInstance() != null && FacebookCore.GetInstance().isLoggedIn())
        {

            for (int i = 0; i < RenmetraGameID.Length; i++)
            {
                // Pending scores are kept per game ID under this prefix. SendScore writes the key
                // and deletes it once the server answers "true".
                string scoreStr = Keys.GetString("Social_Cloud_Score_to_send_" + RenmetraGameID[i], string.Empty);

                if (scoreStr != string.Empty)
                {
                    // The stored value is the encrypted score text, so the key here must match the
                    // one used in SendScore. int.Parse throws if the decrypted text is not a
                    // number.
                    int score = int.Parse(EncDec.Decrypt(scoreStr, "YOUR_ENCRYPTION_KEY"));
                    SendScore(score, i);
                    // If the last game ID never has a pending score, timeOut is never decremented
                    // and the loop keeps ticking.
                    if (i == RenmetraGameID.Length - 1) timeOut--;
                }
            }
        }
    }

    /// <summary>
    /// Gets my score. Warning, this method executes instantly, you need to send your score previously to see yourself with a score other than 0.
    /// </summary>
    /// <returns>Score</returns>
    public int GetMyCloudScore(int index = 0)
    {
        // Scores are keyed by game index. A missing entry or non-numeric text gives 0, so 0 also
        // means "not loaded yet".
        if (FacebookCore.GetInstance() != null && FacebookCore.GetInstance().me != null && FacebookCore.GetInstance().me.scores.ContainsKey(index) )
        {
            int cloudScore = 0;
            bool ok = int.TryParse(FacebookCore.GetInstance().me.scores[index], out cloudScore);
            if (ok)
            {
                return cloudScore;
            }
        }
        return 0;
    }

    /// <summary>
    /// Loads from CloudScore system friend scores by players. You can pass to this method if you want a facebook friend list of IDs so it will only return scores from these friends.
    /// </summary>
    /// <param name="friends">Friends ID list.</param>
	public void LoadFriendScores(string[] friends, int index = 0, OnFriendsScoresLoaded callback = null) 
	{
		if(FacebookCore.GetInstance() == null || !FacebookCore.GetInstance().isLoggedIn())
		{
			if(callback != null) callback(false);
			return;
		}
		
		StopCoroutine("LoadFriendsScoresAsync");
		StartCoroutine(LoadFriendsScoresAsync(friends, index, callback));
	}
	
	private IEnumerator LoadFriendsScoresAsync(string[] friends, int index = 0, OnFriendsScoresLoaded callback = null) 
	{        
        string sFriends;
        // A null or empty list sends an empty fr value; a list like {"1","2"} becomes "fr=1,2".
        if (friends == null || friends.Length == 0)
            sFriends = string.Empty;
        else
            sFriends = string.Join(",", friends);
		
		// With page 0 and 100 results the query ends in "p=0&li=100". These two fields are read
		// when the request is built, so change them before calling LoadFriendScores.
		string url = GlobalScoresURL + "?a=lf&";		
        url += "g=" + RenmetraGameID[index] + "&";
		url += "i=" + FacebookCore.GetInstance().me.id + "&";
		url += "fr=" + sFriends + "&";
		url += "p=" + globalScoresPage.ToString() + "&";
		url += "li=" + globalScoresResults.ToString();
		
		WWW www = new WWW(url);
		yield return www;
		LoadFriendsScoreCallback(www.text, index, callback);		
	}
	
	private void LoadFriendsScoreCallback(string text, int index = 0, OnFriendsScoresLoaded callback = null) 
	{
		bool ok;
		// The cast assumes the response is a JSON object. Other JSON shapes throw here instead of
		// reaching the callback.
		Dictionary<string, System.Object> responseData = (Dictionary<string, System.Object>) JsonParser.JsonDecode(text, out ok);
		
		if (!ok) 
		{
			if(callback != null) callback(false);
			return;
		}
		
		// The server sends rank and score as strings; int.Parse throws if userRank is not numeric.
		FacebookCore.GetInstance().me.scores[index] = (string) responseData["userScore"];
		FacebookCore.GetInstance().me.rank = int.Parse((string) responseData["userRank"]);
		
        ArrayList scores = (ArrayList)responseData["data"];

		for (int i = 0; i < scores.Count; i++) 
		{
            Dictionary<string, System.Object> theScore = (Dictionary<string, System.Object>)scores[i];
            Dictionary<string, System.Object> theUser = (Dictionary<string, System.Object>)theScore["user"];

			string id = (string) theUser["id"];
			string name = SocialUtil.DecodeHtmlChars((string) theUser["name"]);
			string n_score = (string) theScore["score"];
			string n_rank = (string) theScore["rank"];
			
			int pos = -1;
			// Entries are matched by trimmed, case-insensitive id and updated in place, so
			// repeated loads do not duplicate friends.
			if (UserExists(id, out pos) && pos != -1) 
			{
				m_FriendScores[pos].scores[index] = n_score;
			} 
			else 
			{
                FBprofile user = FBprofile.FBfriend(id, name);
                user.scores[index] = n_score;
				m_FriendScores.Add(user);
			}			
		}
        // The raw response is cached per game ID once every entry has been applied.
        Keys.SetString("Social_CloudScore_Friends_Cache" + RenmetraGameID[index], text);
        Keys.Save();
		if(callback != null) callback(true);
	}

	private bool UserExists(string id, out int pos) 
	{
		// pos stays -1 whenever the method returns false.
		pos = -1;
		
		if (m_FriendScores.Count == 0) return false;
		
		for (int i = 0; i < m_FriendScores.Count; i++) 
		{
			if (m_FriendScores[i].id.Trim().ToLower() == id.Trim().ToLower()) 
			{
				pos = i;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
    /// Send a score to CloudScore system. If this score is a highscore, the server will wheck it, so you don't have to worry about it.
    /// </summary>
    /// <param name="score">The score</param>
	public void SendScore(int score, int index = 0, OnScoreSent callback = null)
	{
		// Negative scores are sent as 0.
		score = Mathf.Clamp(score, 0, int.MaxValue);
        // The score is stored before the login check, so a score sent while logged out is kept and
        // sent later by SendPendingScore.
        Keys.SetString("Social_Cloud_Score_to_send_" + RenmetraGameID[index], EncDec.Encrypt(score + "","YOUR_ENCRYPTION_KEY"));
        if (FacebookCore.GetInstance() == null || !FacebookCore.GetInstance().isLoggedIn() || FacebookCore.GetInstance().me == null)
        {
            if (callback != null)
                callback(false);
            return;
        }
		StartCoroutine(SendScoreAsync(score, index, callback));		
	}	
	
	private IEnumerator SendScoreAsync(int score, int index = 0, OnScoreSent callback = null) 
	{
        string url = GlobalScoresURL + "?a=s&";
		url += "g=" + RenmetraGameID[index] + "&";
		url += "i=" + FacebookCore.GetInstance().me.id + "&";
		url += "n=" + WWW.EscapeURL(FacebookCore.GetInstance().me.name) + "&";
		url += "d=" + score + "&";
		// The server checks this hash: for score 150 it is Md5Sum("150_" + CloudSaveSecret).
		url += "h=" + SocialUtil.Md5Sum(score + "_" + CloudSaveSecret);
		
		WWW www = new WWW(url);
		yield return www;
		// Only the exact body "true" clears the pending score; any other reply leaves it for the
		// next retry.
		if (www.text == "true") 
		{
            Keys.DeleteKey("Social_Cloud_Score_to_send_" + RenmetraGameID[index]);            
            if(callback != null) callback(true);
		} 
		else 
		{
            if(callback != null) callback(false);
		}
	}


	//Save to cloud

	/// <summary>
	/// Save your game to cloud, for it to be retrieved everywhere.
	/// 
	/// REMEMBER TO USE FACEBOOK at CloudScoreGameObject.
	/// 
	/// WARNING!!
	/// Don't call this directly from Unity Editor. This method is thought to be called from the game and already loaded version.
	/// If you call it from unity editor it will cause conflict.
	/// Call this from any place where you think it's right, save, quit, etc. Remember to supervise the amount of times you call this to prevent from DOING TOO MANY requests FOR NOTHING.
	/// </summary>
	/// <param name="data">Data.</param>
	public void SaveToCloud(string data)
	{
        if (FacebookCore.GetInstance() == null || !FacebookCore.GetInstance().isLoggedIn() || FacebookCore.GetInstance().me == null) return;
        StartCoroutine(SaveToCloudAsync(data));
	}

	private IEnumerator SaveToCloudAsync(string data){

		// The local version number is only saved after a request without error. A failed upload
		// therefore reuses the same number next time.
		int version = PlayerPrefs.GetInt("CloudSaveVersionControl", 0);
		version++;
		
		string url = RenmetraCloudSaveURL + "?a=s&";
		url += "g=" + RenmetraGameID[0]+ "&";
		// The user id comes from FB.UserId here, not from me.id as in the score calls.
		url += "i=" + FB.UserId + "&";
		url += "v=" + version + "&";
		url += "d=" + WWW.EscapeURL(data) + "&";
		// The hash covers the unescaped data, while the URL carries the escaped form.
		url += "h=" + SocialUtil.Md5Sum(data + "_" + CloudSaveSecret);
		
		WWW www = new WWW(url);
		yield return www;
		if(www.error == null){
			PlayerPrefs.SetInt("CloudSaveVersionControl", version);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// WARNING!!
	/// CAREFUL!!
	/// THIS METHOD RETURNS YOUR CLOUD CONTENT. THIS METHOD CAN NOT BE TRUSTED.
	/// 
	/// Use this method to call the callback of cloud sytem where your data got and also if CONFLICT CAME OUT.
	/// MAKE SURE YOU USE FACEBOOK from CloudScoreGameObject
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void LoadFromCloud(OnCloudDataLoaded callback)
	{
		if (FacebookCore.GetInstance() == null || !FacebookCore.GetInstance().isLoggedIn() || FacebookCore.GetInstance().me == null)
		{
			if(callback != null) callback(string.Empty, false);
			return;
		}
		StartCoroutine(LoadFromCloudAsync(callback));
	}
	
	private IEnumerator LoadFromCloudAsync(OnCloudDataLoaded callback) {
		int version = PlayerPrefs.GetInt("CloudSaveVersionControl", 0);
		
		string url = RenmetraCloudSaveURL + "?a=l&";
		url += "g=" + RenmetraGameID[0]+ "&";
		url += "i=" + FB.UserId;
		
		WWW www = new WWW(url);
		yield return www;
		// A body of "false" means the server has nothing stored for this user and game.
		if(www.error == null && www.text != "false"){
			object result = JsonParser.JsonDecode(www.text);
			if(result is Dictionary<string, object>){
				Dictionary<string, object> hash = (Dictionary<string, object>)result;
				bool found = bool.Parse(hash["found"].ToString());
				if(found){
					bool conflict = bool.Parse(hash["conflict"].ToString());
					if(!conflict){
						// The server's version is adopted only when there is no conflict; on
						// conflict the local counter is left unchanged.
						PlayerPrefs.SetInt("CloudSaveVersionControl", int.Parse(hash["version"].ToString()));
						PlayerPrefs.Save();
					}
					// The save payload is read from the "data1" field.
					if(callback != null) callback(hash["data1"].ToString(), conflict);
					yield break;
				}	
			}
		}
		// Every failure path, including a network error or bad JSON, reports the same result as
		// "not found": empty data and no conflict.
		if(callback != null) callback(string.Empty, false);
	}

	/// <summary>
	/// Use this method to resolve cloud conflict (if it happens)
	/// Use it with your local phone version, it will erase everything you've saved to cloud so far and it will replace it with this new version
	/// Make sure you want to use this with HUGE CARE. This method is ABSOLUTELY TRUSTED.
	/// 
	/// IF CONFLICT HAPPENS USE THIS AFTER THE MESSAGE TO RESOLVE CONFLICT.
	/// </summary>
	/// <param name="data">Data.</param>
    public void ResolveToCloud(string data)
    {
        if (FacebookCore.GetInstance() == null || !FacebookCore.GetInstance().isLoggedIn() || FacebookCore.GetInstance().me == null) return;
        StartCoroutine(ResolveToCloudAsync(data));
	}

	private IEnumerator ResolveToCloudAsync(string data){
		
		// A resolve sends no version number, and the response is not read.
		string url = RenmetraCloudSaveURL + "?a=r&";
		url += "g=" + RenmetraGameID[0]+ "&";
		url += "i=" + FB.UserId + "&";
		url += "d=" + WWW.EscapeURL(data) + "&";
		url += "h=" + SocialUtil.Md5Sum(data + "_" + CloudSaveSecret);
		
		WWW www = new WWW(url);
		yield return www;
	}
	//End Save to cloud
}
