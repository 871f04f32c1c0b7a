using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook;

public class FacebookCore : MonoBehaviour {
	
	public delegate void OnFacebookLoggedIn(bool result);
	public delegate void OnAppRequestSent(FBResult result);
	public delegate void OnScoreSent(FBResult result);
	public delegate void OnAchievementSent(FBResult result);
	public delegate void OnLoadedFacebookMe(bool ok);

    static FacebookDelegate cl;

    public List<FBrequest> requests = new List<FBrequest>();
    public List<FBprofile> scores = new List<FBprofile>();
    public Dictionary<string, FBlogro> achievements = new Dictionary<string, FBlogro>();

	/// <summary>
	/// Evento, al cargar los mejores puntuaciones
	/// </summary>
    public static event Action<bool> eventOnScoresLoaded;

	/// <summary>
	/// Evento, al cargar los logros
	/// </summary>
    public static event Action eventOnAchievementsLoaded;

	/// <summary>
	/// Evento, al loguearnos en facebook
	/// </summary>
    public static event Action eventOnFacebookLoggedIn;

	/// <summary>
	/// Evento, al cargar las peticiones de facebook
	/// </summary>
	public static event Action eventRequestsLoaded;

	/// <summary>
	/// Instancia estatica de la clase
	/// </summary>
    public static FacebookCore instance;
    public FBprofile me;

	private bool initialized;
	private List<FBrequest> deleteRequests = new List<FBrequest>();
	private Texture2D imageFetchContainer;

	/// <summary>
	/// Devuelve la instancia estatica de la clase.
	/// </summary>
    public static FacebookCore GetInstance()
    {        
        return instance;        
    }

    protected virtual void Awake()
    {
		// Singleton. A later copy destroys its own GameObject, and the first one survives scene
		// loads.
		if (instance != null && instance != this) { 
            Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);	
        Init();
	}
	
	/// <summary>
	/// Inicia la clase de FacebookCore
	/// </summary>
	public void Init ()
	{
		// initialized becomes true only in SetInit, after FB.Init calls back.
		if(initialized) 
			return;

        // me must exist before Preload, which fills it from the cached /me response.
        me = new FBprofile(false);

        Preload();
        FB.Init(SetInit, OnHideUnity);
		// Deletions are queued by DeleteRequestData and applied on this timer, every 0.25 s after
		// a 0.5 s delay.
		InvokeRepeating("CheckForDeletedRequests", 0.5f, 0.25f);
	}
		
	/// <summary>
	/// Comprueba si esta logueado con facebook.
	/// </summary>	
	public bool isLoggedIn()
	{
        // Returns false until FB.Init has called back, even if a session already exists.
        if (!initialized) return false;
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Loguea con facebook
	/// &quot;user_actions.achievements&quot; Para logros
	/// &quot;user_games_activity&quot; Para puntuaciones
	/// </summary>
	/// <param name="_scope">Scope.</param>
	/// <param name='callback'>
	/// callback a usar al loguearnos
	/// </param>
    public void Login(string _scope, OnFacebookLoggedIn callback = null)
    {
        if (!initialized) return;
		FB.Login(_scope, delegate(FBResult result) {
			if (FB.IsLoggedIn) {
				// On success the caller's callback is invoked later by LoadFacebookMe, not here.
				OnLoggedIn(callback);
			}
			else {
				if(callback != null) callback(false);
			}
		});
	}

	
	/// <summary>
	/// Desloguear del facebook.
	/// </summary>
	public void Logout()
	{
        if (!initialized) return;
		FB.Logout();
	}

	/// <summary>
	/// Enviar una peticion de facebook.
	/// </summary>
	/// <param name="message">Mensaje, lo que el usuario leera.</param>
	/// <param name="data">Informacion oculta.</param>
	/// <param name="maxReciepents">Maximo numero de usuarios.</param>
	/// <param name="excludeIds">Ids de facebook que no queremos seleccionar.</param>
	/// <param name='callback'>
	/// _callback de la llamada
	/// </param>
    public void AppRequestPopup(string title, string data, string message, int maxReciepents, string[] excludeIds = null, OnAppRequestSent callback = null)
    {
        if (!FB.IsLoggedIn || !initialized) return;
        FB.AppRequest(
        message: message,
		options: null,
		filters: null,
		excludeIds: excludeIds,
		maxRecipients: maxReciepents,
		data: data,
        title: title,
        callback: delegate (FBResult result)
        {
			if(callback != null)
				callback(result);
        }
        );
    }

    /// <summary>
    /// Borrar una peticion de facebook.
    /// </summary>
    /// <param name="req">Peticion a borrar.</param>
    public void DeleteRequest(FBrequest req)
    {
        if (!FB.IsLoggedIn || !initialized) return;        
        FB.API(req.id, Facebook.HttpMethod.DELETE,
        delegate (FBResult result)
        {
            // A failed delete leaves the request in the list.
            if (result.Error != null) return;
            DeleteRequestData(req);
        }
        );
    }

    public string[] GetFriendIDList()
    {
        if (me != null)
        {
            // me is created as a non-friend profile, so its friends list exists.
            string[] idlist = new string[me.friends.Count];
            for (int i = 0; i < me.friends.Count; i++)
            {
                idlist[i] = me.friends[i].id;
            }
            return idlist;
        }
        return null;
    }

	public void DeleteRequestData(FBrequest req) {
		deleteRequests.Add(req);
	}
	
	/// <summary>
	/// Enviar logro conseguido a facebook.
	/// Este logro debe existir en el servidor de OpenGraph
	/// </summary>
	/// <param name="logro">Logro a enviar</param>
    public void SendAchievement(FBlogro logro, OnAchievementSent callback = null)
    {        
		if (!FB.IsLoggedIn) return;
	
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["scope"] = "publish_actions";
		parameters["achievement"] = logro.id;

        FB.API(FB.UserId + "/achievements", Facebook.HttpMethod.POST, delegate (FBResult result)
        {
            if (callback != null)
                callback(result);
        }, parameters);

	}
	
	/// <summary>
	/// Enviar una puntuacion a facebook.
	/// </summary>
	/// <param name="score">Puntuacion</param>
    public void SendScore(int score, OnScoreSent callback = null)
    {        
		if (!FB.IsLoggedIn) return;
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();		
		parameters["scope"] = "publish_actions";		
        parameters["score"] = score.ToString();

        FB.API(FB.UserId + "/scores", Facebook.HttpMethod.POST, delegate (FBResult result)
        {
            if (callback != null)
                callback(result);
        }, parameters);
    }

	/// <summary>
	/// Coger la lista de los mejores puntuadores del juego.
	/// El evento "eventOnScoresLoaded" será llamado al cargarlo.
	/// </summary>
	public void LoadTopScores()
	{        
		if (!FB.IsLoggedIn) return;            
		FB.API(FB.AppId + "/scores", Facebook.HttpMethod.GET, loadTopScoresCallback, null); 
	}

	public virtual void AppRequestAccpeted(FBrequest theRequest)
	{
	}
	
	private void CheckForDeletedRequests() {
		if (deleteRequests.Count > 0) {
			// Requests are matched by reference, so only the same FBrequest objects are removed.
			requests.RemoveAll(item => deleteRequests.Contains(item));
			deleteRequests.Clear();
		}
	}
	
	protected virtual void OnLoggedIn(OnFacebookLoggedIn callback = null) {
		// The id and picture are set from the SDK before the /me response arrives.
		me.id = FB.UserId;
        me.picture = "https://graph.facebook.com/" + me.id + "/picture?width=100&height=100";
		SocialUtil.GetInstance().FetchImageFromURLAsync(me.picture, delegate (Texture2D theTexture, string data) {
            me.photo = theTexture;
        }, string.Empty);
        LoadFacebookMe(callback);
    }
		
	private void LoadFacebookMe(OnFacebookLoggedIn callback = null)
	{
		FB.API("/me?fields=id,first_name,friends", Facebook.HttpMethod.GET, delegate(FBResult result)
		{
			if (result.Error != null)
			{
                if(callback != null) callback(false);
				return;
			}

			// ParseMe returns true only when the response includes friends. Without them the
			// callback gets false even though id and name were applied.
			if (FacebookParser.ParseMe(result.Text))
			{
				if (eventOnFacebookLoggedIn != null)
					eventOnFacebookLoggedIn();

                if (callback != null) callback(true);
            } 
            else 
			{
                if (callback != null) callback(false);
            }

        });
    }
	
    public void LoadRequests()
    {
        FB.API("/me/apprequests", Facebook.HttpMethod.GET, delegate(FBResult result)
        {
            if (result.Error != null) return;
            FacebookParser.ParseRequests(result.Text);
            if (eventRequestsLoaded != null)
                eventRequestsLoaded();

        }, null);
    }

    /// <summary>
    /// Restores the caches written by FacebookParser, so data is available before any network call.
    /// </summary>
    private void Preload() {
		if (me != null) 
		{
			string meData = PlayerPrefs.GetString("Social_FacebookMeCache", string.Empty);
			if (meData != string.Empty) 
			{
				FacebookParser.ParseMe(meData);
			}
		}		
		
		if (achievements == null || achievements.Count <= 0) 
		{
			string stringData = PlayerPrefs.GetString("loadAchievements", string.Empty);
			if (stringData != string.Empty) {
				FacebookParser.ParseFBAchievements(stringData);
			}			
		}

		if (scores == null || scores.Count <= 0) {
			string topScores = PlayerPrefs.GetString("loadTopScores", string.Empty);
			if (topScores != string.Empty) {
                if (FacebookParser.ParseTopScores(topScores))
                {
                    // This can fire during Awake, before other objects have subscribed.
                    if (eventOnScoresLoaded != null)
                        eventOnScoresLoaded(true);
                }
            }
		}
	}
	
	/// <summary>
	/// Obtener lista de logros de facebook
	/// El evento "eventOnAchievementsLoaded" sera llamado al cargarlos
	/// </summary>
	public void LoadAchievements() 
	{
		if (!FB.IsLoggedIn) return;	
		
		// Once the app's achievement list is known, only the user's earned achievements are
		// reloaded.
		if (achievements.Count > 0) {
			loadMYAchievements();
			return;
		}
		LoadFBAchievements();
	}
	
	/// <summary>
	/// Carga los logros conseguidos por el usuario
	/// </summary>
	public void loadMYAchievements() {
		string data = PlayerPrefs.GetString("loadMYAchievements", string.Empty);
		// The cached copy is applied first and then refreshed from the network, so
		// eventOnAchievementsLoaded can fire twice.
		if (data != string.Empty) {
			if (FacebookParser.ParseMYAchievements(data)) {
				if (eventOnAchievementsLoaded != null)
					eventOnAchievementsLoaded();
			}
		}
		
		if (FB.IsLoggedIn)
		{
            FB.API(FB.UserId + "/achievements", Facebook.HttpMethod.GET, OnMYAchievementsCallback);
		}
	}
	
	private void LoadFBAchievements()
	{
        FB.API(FB.AppId + "/achievements", Facebook.HttpMethod.GET, OnFBAchievementsCallback);
	}
	
	private void SetInit()
	{		
		initialized = true;		
		if (FB.IsLoggedIn) {
			// A session that already exists at init goes through OnLoggedIn with no callback.
			OnLoggedIn();
			return;
		}		
	}
	
	private void OnHideUnity(bool isGameShown)
	{

	}
	
	private void OnFBAchievementsCallback(FBResult result)
	{
		if (string.IsNullOrEmpty(result.Error))
		{
			FacebookParser.ParseFBAchievements(result.Text);
		}
	}
	
	private void OnMYAchievementsCallback(FBResult result)
	{
		if(string.IsNullOrEmpty(result.Error))
		{
			if (FacebookParser.ParseMYAchievements(result.Text)) {
				if (eventOnAchievementsLoaded != null)
					eventOnAchievementsLoaded();
			}
		}
	}
	
	
	private void loadTopScoresCallback(FBResult result)
	{
		if(string.IsNullOrEmpty(result.Error)){
			if (FacebookParser.ParseTopScores(result.Text)) {
				if (eventOnScoresLoaded != null)
					eventOnScoresLoaded(true);
			}
		} else {
			// A parse failure raises no event; only an API error reports false.
			if (eventOnScoresLoaded != null)
				eventOnScoresLoaded(false);
		}

	}
}
