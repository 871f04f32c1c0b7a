using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class FacebookRunner : FacebookCore
{
	#region members
	private List<string> facebookIDToCheck;
	private string[] friendList;
	private List<string> removeList;
	#endregion

	public FacebookRunner() : base()
	{
	}

	#region delegates

	/// <summary>
	/// Stores the recipients of a sent invite in "INVITATION_SENT" as comma-separated ids. A
	/// cancelled or undecodable response leaves the stored list untouched.
	/// </summary>
	static FacebookCore.OnAppRequestSent onInviteSent = delegate(FBResult result) {
		if (result == null)
			return;

		bool success = false;
		Dictionary<string, object> response_data = (Dictionary<string, object>)JsonParser.JsonDecode(result.Text, out success);

		if (!success)
			return;

		if (response_data.ContainsKey("cancelled"))
			return;

		if (response_data.ContainsKey("request") && response_data.ContainsKey("to")) {
			string sTo = string.Empty;
			ArrayList toList = (ArrayList)response_data["to"];
			if (toList != null) {
				sTo = PlayerPrefs.GetString("INVITATION_SENT", string.Empty);
				// Merges the new recipients into the stored list without duplicates. Stored "a,b"
				// with recipients [b,c] gives "a,b,c".
				if (sTo != string.Empty) {
					string[] splitted = sTo.Split(',');
					List<string> currentInvited = new List<string>(splitted);
					if (currentInvited != null) {
						for (var i = 0; i < toList.Count; ++i) {
							if (!currentInvited.Contains((string)toList[i])) {
								currentInvited.Add((string)toList[i]);
							}
						}
						if (currentInvited.Count > 0) {
							sTo = string.Join(",", currentInvited.ToArray());
						}
					}
				} else {
					// Copy the values into the string
					string[] result_faceIDs = (string[])toList.ToArray(typeof(string));
					sTo = string.Join(",", result_faceIDs );
				}
				
				if (sTo != string.Empty) {
					PlayerPrefs.SetString("INVITATION_SENT", sTo);
				}
			}
		}
	};
	#endregion

	#region MonoBehaviour overrides
	protected override void Awake() 
	{
		base.Awake();

		removeList = new List<string>();
	}

	#endregion

	#region FBCore overrides
	protected override void OnLoggedIn(FacebookCore.OnFacebookLoggedIn callback)
	{
		base.OnLoggedIn (callback);

		// CheckFriendInvites reads the INVITED_ keys through Keys, so it waits for the cloud load.
		Keys.LoadCloudState(CheckSentInvites);
	}
	#endregion

	#region friend invites
	void CheckSentInvites()
	{
		//remember facebook ids that we have sent request to and will check to award cups if they join
		string userSent = PlayerPrefs.GetString("INVITATION_SENT", string.Empty);
		// With no pending invites, the friend list is not fetched and no cups are checked.
		if (userSent == string.Empty)
			return;

		string[] splitted = userSent.Split(',');
		if (splitted != null) 
			facebookIDToCheck = new List<string>(splitted);

		//retrieve friendslist
		friendList = GetFriendIDList();

		//check if any of the friends are invited players then award cups
		CheckFriendInvites();
	}

	/// <summary>
	/// Awards one cup for each invited id that now appears in the friend list. The INVITED_ flag
	/// keeps a friend from being rewarded twice. Rewarded ids are dropped, and the rest are written
	/// back.
	/// </summary>
	void CheckFriendInvites()
	{
		if (facebookIDToCheck != null &&
		    friendList != null && friendList.Length > 0 && facebookIDToCheck.Count > 0) 
		{
			removeList.Clear();

			for (int i = 0; i < friendList.Length; ++i) {
				int invited = Keys.GetInt("INVITED_" + friendList[i], default_value:0);
				if (invited == 1)
					continue;

				if (facebookIDToCheck.Contains(friendList[i])) {
					//set flag for checking so cups are only awarded once
					Keys.SetInt("INVITED_" + friendList[i], 1);
					GlobalData.AwardCups(1);
					string fid = friendList[i];
					removeList.Add (fid);
					mobileIntegration.trackEvent("Trofeos Recibidos", "Social Invitar", "TrofeosRecibidos-Social-InvitarAmigos", 1);
				}
			}

			//remove ids of invites that have been processed
			if (removeList.Count > 0) {
				facebookIDToCheck.RemoveAll(item => removeList.Contains(item));
			}

			//rewrite sent request list again
			string sent = string.Empty;
			// Storing an empty string makes the next login return early, before fetching friends.
			if (facebookIDToCheck.Count == 0) {
				PlayerPrefs.SetString("INVITATION_SENT", string.Empty);
			}
			else {
				sent = string.Join(",", facebookIDToCheck.ToArray());
				PlayerPrefs.SetString("INVITATION_SENT", sent);
			}
		}
	}

	public void Invite() 
	{
		FacebookCore.instance.AppRequestPopup("Soccer Runner", "invite_request", LocaleManager.getLiteral("check_this_game"), 100,
		                                      null, onInviteSent
		                                      );
	}
		
	#endregion
}
