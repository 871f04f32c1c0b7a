/*
 * Fills one leaderboard row. The row's background and the colors and shadows of its rank, name,
 * score and goalkeeper labels depend on whether it is the player's own row (ME) or one of two
 * other-row styles (C1, C2). The row's texts, face texture and goalkeeper sprite are then set. All
 * colors come from the inspector fields grouped under the headers.
 */
using UnityEngine;

public class UIScorePlayerView : MonoBehaviour {

    /// <summary>
    /// ME styles the player's own row. C1 and C2 choose between the background colors c1bg and
    /// c2bg.
    /// </summary>
    public enum BG_TYPE {ME, C1, C2}
    
    [Header("***** Background *****")]
    public Color c1bg;
    public Color c2bg;

    [Header("***** Shadows *****")]
    public Color shadowMe;
    public Color shadowOther;

    [Header("***** Rank *****")]
    public Color rankMeColor;
    public Color rankOtherColor;

    [Header("***** Name *****")]
    public Color nameMeColor;
    public Color nameOtherColor;

    [Header("***** GK Name *****")]
    public Color gkNameColorMe;
    public Color gkNameColorOther;

    [Header("***** Score *****")]
    public Color scoreColorMe;
    public Color scoreColorOther;
    [Space(10)]

    public UISprite    spriteBG;
    public UILabel     labelRank;
    public UITexture   textureFace;
    public UILabel     labelName;
    public UILabel     labelScore;

    public UISprite gkFace;
    public UILabel gkLabel;
    public UISprite tick;

    /// <summary>
    /// gkSprtieName defaults to an empty sprite name and gkName to a fixed sample name. Callers
    /// that pass neither still have these values written to the goalkeeper sprite and label.
    /// </summary>
    public void Fill(string rank, Texture face, string name, string score, BG_TYPE bg, string gkSprtieName = "",string gkName="1. Matsuda Guirako")
    {
        // The own row uses the selection sprite with a white tint, so the sprite's own colors show
        // unchanged.
        if (bg == BG_TYPE.ME)
        {
            spriteBG.color = Color.white;
            spriteBG.spriteName = "player_list_selection";
            labelRank.color = rankMeColor;
            labelRank.effectStyle = UILabel.Effect.Shadow;
            labelRank.effectColor = shadowMe;

            labelName.color = nameMeColor;
            labelName.effectStyle = UILabel.Effect.Shadow;
            labelName.effectColor = shadowMe;

            labelScore.effectStyle = UILabel.Effect.Shadow;
            labelScore.effectColor = shadowMe;
            labelScore.color = scoreColorMe;

            gkLabel.color = gkNameColorMe;
            gkLabel.effectStyle = UILabel.Effect.None;
        }
        else if (bg == BG_TYPE.C1 || bg == BG_TYPE.C2)
        {
            // Other rows use a blank sprite tinted with c1bg or c2bg. Here the name label loses
            // its shadow, while the rank and score keep one in shadowOther.
            spriteBG.spriteName = "1x1blank";
            spriteBG.color = bg == BG_TYPE.C1 ?  c1bg : c2bg;

            labelRank.effectStyle = UILabel.Effect.Shadow;
            labelRank.effectColor = shadowOther;
            labelRank.color = rankOtherColor;

            labelScore.effectStyle = UILabel.Effect.Shadow;
            labelScore.effectColor = shadowOther;
            labelScore.color = scoreColorOther;

            labelName.color = nameOtherColor;
            labelName.effectStyle = UILabel.Effect.None;

            gkLabel.color = gkNameColorOther;
            gkLabel.effectStyle = UILabel.Effect.None;
        }

        // Texts and images are written for every bg value, after the styling above.
        labelRank.text = rank;
        textureFace.mainTexture = face;
        labelName.text = name;
        labelScore.text = score;

        gkFace.spriteName = gkSprtieName;
        gkLabel.text = gkName;
    }
}
