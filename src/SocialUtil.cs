using UnityEngine;
using System;
using System.Collections;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Helpers for the social code: profile pictures, HTML entities in names, the hash the score
/// server checks, and the feedback mail.
/// </summary>
public class SocialUtil : MonoBehaviour {

	public delegate void OnImageFetched(Texture2D texture, string data);

	private static SocialUtil instance;

	/// <summary>
	/// Returns the instance; made on its own object the first time if the scene has none, since
	/// the downloads need a MonoBehaviour to run their coroutines.
	/// </summary>
	public static SocialUtil GetInstance()
	{
		if (instance == null) {
			GameObject go = new GameObject("SocialUtil");
			instance = go.AddComponent<SocialUtil>();
		}
		return instance;
	}

	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Downloads the image and calls back with it and the caller's data string. A failed
	/// download gives a blank texture.
	/// </summary>
	public void FetchImageFromURLAsync(string url, OnImageFetched callback, string data = "")
	{
		StartCoroutine(FetchImage(url, callback, data));
	}

	private IEnumerator FetchImage(string url, OnImageFetched callback, string data)
	{
		Texture2D texture = null;
		if (!string.IsNullOrEmpty(url)) {
			WWW www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error)) {
				texture = www.texture;
			}
		}
		if (texture == null) {
			texture = new Texture2D(1, 1);
		}
		if (callback != null) {
			callback(texture, data);
		}
	}

	public static string DecodeHtmlChars(string text)
	{
		return WebUtility.HtmlDecode(text);
	}

	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 text.
	/// </summary>
	public static string Md5Sum(string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		byte[] hash;
		using (MD5 md5 = MD5.Create()) {
			hash = md5.ComputeHash(bytes);
		}
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++) {
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Sends the mail through the host named by the MAIL_HOST setting. False when none is set or
	/// the send fails.
	/// </summary>
	public bool SendMail(string from, string user, string pwd, string to, string subject, string body)
	{
		string host = Environment.GetEnvironmentVariable("MAIL_HOST");
		if (string.IsNullOrEmpty(host)) {
			Debug.Log("SendMail: no MAIL_HOST set");
			return false;
		}
		try {
			int port = 25;
			int colon = host.LastIndexOf(':');
			if (colon > 0 && int.TryParse(host.Substring(colon + 1), out port)) {
				host = host.Substring(0, colon);
			} else {
				port = 25;
			}
			using (MailMessage message = new MailMessage(from, to, subject, body)) {
				using (SmtpClient client = new SmtpClient(host, port)) {
					client.Credentials = new NetworkCredential(user, pwd);
					client.Timeout = 10000;
					client.Send(message);
				}
			}
			return true;
		} catch (Exception e) {
			Debug.Log("SendMail failed: " + e.Message);
			return false;
		}
	}
}
