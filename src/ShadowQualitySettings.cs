/*
 * Follows GlobalData.eventQualityChanged: quality 0 turns off the shadow's renderer and its
 * ShadowPositioner, and qualities 1 to 3 turn both back on.
 */
using UnityEngine;

public class ShadowQualitySettings : MonoBehaviour {
	
	
	private ShadowPositioner shp;
	
	// Use this for initialization
	void Awake () {
		shp =  gameObject.GetComponent<ShadowPositioner>();
		GlobalData.eventQualityChanged += OnQualityChanged;
	}

	void OnDestroy () {
		// Unsubscribing keeps the static event from calling into a destroyed object.
		GlobalData.eventQualityChanged -= OnQualityChanged;
	}
	
	private void OnQualityChanged(int quality)
	{
		// Quality values outside 0 to 3 change nothing.
		switch(quality)
		{
		//low
		case 0:
			if(renderer!=null)
				renderer.enabled=false;
			if(shp != null)
				shp.enabled=false;
			break;
		//med
		case 1:
			if(renderer!=null)
				renderer.enabled=true;
			if(shp != null)
				shp.enabled=true;
			break;
			//high
		case 2:
			
			if(renderer!=null)
				renderer.enabled=true;
			if(shp != null)
				shp.enabled=true;
			break;
			//great
		case 3:
			if(renderer!=null)
				renderer.enabled=true;
			if(shp != null)
				shp.enabled=true;
			break;
			
		}
	}
}
