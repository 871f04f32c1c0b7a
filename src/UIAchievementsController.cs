/*
 * Fills the goalkeeper achievements panel. On Reset it lays out the grid, reads each goalkeeper
 * view's defeat flag and stars from GlobalData, and writes the totals into the labels. It then
 * requests friends' scores and, when that succeeds, attaches friends' pictures to the views for
 * the goalkeepers they reached. Update keeps the two sign-in buttons in step with the games login
 * state on every frame, and Escape or Menu closes the panel back to home.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAchievementsController : UIPanelGeneric {
	public UILabel labelDefeated;
	public UILabel labelTotalStars;
	public UILabel labelGK;
	public UIGrid grid;
	public UIWidget container;
	public UIScrollView scrollview;
	public UIGKView[] gkViews;
	public GameObject goButtonPlussign;
	public GameObject goButtonPlusRank;

	/// <summary>
	/// Maps a goalkeeper id read from a friend's score entry to that friend's picture URLs, and is
	/// rebuilt on each successful friend-score load.
	/// </summary>
	private Dictionary<int, List<string>> dPorterNumImageUrl = new Dictionary<int, List<string>>(); 

	private void checkLoggedGames(){
		if (mobileIntegration.isLoggedGames()) {
			goButtonPlusRank.SetActive(true);
			goButtonPlussign.SetActive (false);
		} else {
			goButtonPlussign.SetActive(true);
			goButtonPlusRank.SetActive (false);
		}
	}

	public override void Reset () {

		grid.transform.localPosition = new Vector3(0, labelGK.transform.localPosition.y - labelGK.height, 0);
		grid.cellHeight = gkViews[0].GetComponent<UISprite>().height + 5;
		// The grid sits just under labelGK, and the container height is rows times (first view's
		// sprite height + 5) plus 10, so 20 rows of height 100 give 2110.
		container.height = Mathf.FloorToInt(grid.transform.childCount * (gkViews[0].GetComponent<UISprite>().height + 5) + 10);

		int nDefeated = 0;
		int nStars = 0;
		bool prevDefeated = false;

		for(int i = 0; i<gkViews.Length; ++i) {
			bool gkdefeated = false;
			int starts = -1;
			// Each view's GameObject name must be an integer id, or int.Parse throws.
			int indexName = int.Parse(gkViews[i].gameObject.name);
			GlobalData.GetAchievement(indexName, ref gkdefeated, ref starts);
			if(gkdefeated) {
				++nDefeated;
				nStars += starts;
			}
			// The last argument is true for a defeated goalkeeper and for the first undefeated one
			// right after a defeated one; the first view gets false unless it is defeated, since
			// prevDefeated starts false.
			gkViews[i].Fill(indexName, GlobalData.GetGKName(indexName), starts, gkdefeated, gkdefeated || (!gkdefeated && prevDefeated));
			prevDefeated = gkdefeated;
		}

		labelDefeated.text = LocaleManager.getLiteral("ach_defeated_n", "n", nDefeated.ToString());
		labelTotalStars.text = nStars.ToString();

		grid.Reposition();
		scrollview.ResetPosition();

        
        // Both buttons are cleared before checkLoggedGames turns exactly one back on.
        goButtonPlusRank.SetActive(false);
        goButtonPlussign.SetActive(false);
        checkLoggedGames();
		myPanel.UpdateAnchors();

		CloudScore.GetInstance().LoadFriendScores(FacebookCore.GetInstance().GetFriendIDList(), 1, (bool okgk) => {
			if(okgk) {
				FillFacebookFriends();
			}
		});
	}

	private void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
			if(visible) {
				ButtonCloseClick();
			}
		}
        checkLoggedGames();
	}

	private void FillFacebookFriends() {

		dPorterNumImageUrl.Clear();
		for(int i = 0; i < CloudScore.m_FriendScores.Count; ++i) {
			if(CloudScore.m_FriendScores[i].scores.ContainsKey(1)) {
				// Score slot 1 holds a goalkeeper id as text; 0 means none and is skipped.
				int goalkeeperId = int.Parse(CloudScore.m_FriendScores[i].scores[1]);
				if(goalkeeperId != 0) {
					if(!dPorterNumImageUrl.ContainsKey(goalkeeperId)) {
						dPorterNumImageUrl[goalkeeperId] = new List<string>();
					}
					dPorterNumImageUrl[goalkeeperId].Add(CloudScore.m_FriendScores[i].picture);
				}
			}
		}
		for(int i = 0; i < gkViews.Length; ++i) {
			// Views are matched by array position (index i gets id i+1), not by the parsed object
			// names used in Reset.
			int goalkeeperId = i + 1;
			if(!dPorterNumImageUrl.ContainsKey(goalkeeperId) || dPorterNumImageUrl[goalkeeperId].Count == 0) {
				continue;
			}
			gkViews[i].GeneretateFriendsFaces(dPorterNumImageUrl[goalkeeperId].ToArray());
		}
	}

	public void ButtonCloseClick() {
		//Alter game state...
		GlobalData.ui.SetState(UI.STATE.HOME);
	}

    public void ButtonLoginGoogle() {
        mobileIntegration.signInGames();
    }

    public void ButtonShowAchievementsGoogle() {
        mobileIntegration.showAchievementsGames();
    }
}
