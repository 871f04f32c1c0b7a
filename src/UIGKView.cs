/*
 * Drives one achievement row: Fill sets its numbered localized title, face sprite, completion
 * badge and lit stars, and GeneretateFriendsFaces lays up to five friend pictures in a line under
 * the row and loads each image asynchronously. Start stores the face sprite name so Fill can
 * restore it after showing "offline". Each face-building call destroys the faces from the previous
 * call first.
 */
using System;
using UnityEngine;

public class UIGKView : MonoBehaviour
{
	private void Start()
	{
		this.facethatShouldView = this.spriteFace.spriteName;
	}

	public void Fill(int n, string _name, int _stars, bool _completed, bool bFace = true)
	{
		this.labelName.text = LocaleManager.getLiteral("achievements_number_" + n.ToString()) + " " + _name;
		if (bFace)
		{
			this.spriteFace.spriteName = this.facethatShouldView;
		}
		else
		{
			this.spriteFace.spriteName = "offline";
		}
		if (_completed)
		{
			this.spriteCheckBG.spriteName = "circleGreen_bkg";
			this.spriteCehck.enabled = true;
		}
		else
		{
			this.spriteCheckBG.spriteName = "circleOrange_bkg";
			this.spriteCehck.enabled = false;
		}
		// Every star is switched off before the first _stars are lit, so refilling with fewer
		// stars leaves none lit from before; _stars must not exceed spriteStars.Length.
		for (int i = 0; i < this.spriteStars.Length; i++)
		{
			this.spriteStars[i].enabled = false;
		}
		for (int j = 0; j < _stars; j++)
		{
			this.spriteStars[j].enabled = true;
		}
	}

	public void GeneretateFriendsFaces(string[] pictures_url)
	{
		// A null or empty list leaves any existing faces in place.
		if (pictures_url != null && pictures_url.Length > 0)
		{
			if (this.tFriends != null)
			{
				UITexture[] oldFaces = this.tFriends;
				int i = 0;
				while (i < oldFaces.Length)
				{
					UnityEngine.Object.DestroyImmediate(oldFaces[i].gameObject);
					i++;
				}
				this.tFriends = null;
			}
			// For a 200 by 100 sprite, the first face sits at x = -50, y = -69, and each face is
			// 45 square and placed 50 apart (45 plus a gap of 5).
			int firstFaceX = Mathf.FloorToInt(-(float)this.thisSprite.width / 2f * 0.5f);
			int faceY = Mathf.FloorToInt(-(float)this.thisSprite.height * 0.69f);
			this.tFriends = new UITexture[Mathf.Min(pictures_url.Length, 5)];
			for (int j = 0; j < pictures_url.Length; j++)
			{
				// At most five faces are built, one for each array slot.
				if (j == 5)
				{
					break;
				}
				GameObject faceObject = UnityEngine.Object.Instantiate(this.prefab, Vector3.zero, Quaternion.identity) as GameObject;
				faceObject.transform.parent = base.transform;
				faceObject.transform.localScale = Vector3.one;
				UITexture face = faceObject.GetComponent<UITexture>();
				face.height = Mathf.FloorToInt(this.thisSprite.height * 0.45f);
				face.width = face.height;
				this.tFriends[j] = face;
				faceObject.transform.localPosition = new Vector3(firstFaceX + j * (face.width + 5f), faceY, 0f);
				SocialUtil.GetInstance().FetchImageFromURLAsync(pictures_url[j], delegate(Texture2D theTexture, string data)
				{
					// Each downloaded texture lands on the face it was requested for, whatever order
					// the downloads finish in; a face destroyed by a later call takes none.
					if (face != null)
					{
						face.mainTexture = theTexture;
					}
				}, j.ToString());
			}
		}
	}

	public UISprite spriteFace;

	public UISprite[] spriteStars;

	public UISprite spriteCheckBG;

	public UISprite spriteCehck;

	public UILabel labelName;

	public UISprite thisSprite;

	public UnityEngine.Object prefab;

	private string facethatShouldView;

	/// <summary>
	/// Faces from the latest call, destroyed and replaced on the next one.
	/// </summary>
	private UITexture[] tFriends;
}
