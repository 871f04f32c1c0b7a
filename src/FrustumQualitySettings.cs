/*
 * Keeps the attached camera's far clip plane and the scene fog range in step with the global
 * quality level, subscribing on Awake and unsubscribing on OnDestroy.
 */
using UnityEngine;

public class FrustumQualitySettings : MonoBehaviour {
	
	void Awake () {
		// Applies the quality settings whenever they change
		GlobalData.eventQualityChanged += OnQualityChanged;
	}

	void OnDestroy () {
		GlobalData.eventQualityChanged -= OnQualityChanged;
	}
	
	/// <summary>
	/// Levels outside 0 to 3 change nothing; fog always ends before the far plane.
	/// </summary>
	void OnQualityChanged(int quality)
	{
	//Frustum 
		if(quality ==0)
		{
			camera.farClipPlane = 45;
			RenderSettings.fogStartDistance = 13.6F;
			RenderSettings.fogEndDistance = 38.3F;
		}
		else if(quality == 1)
		{
			camera.farClipPlane = 55;
			RenderSettings.fogStartDistance = 20.9F;
			RenderSettings.fogEndDistance = 46F;
		}
		else if(quality == 2)
		{
			camera.farClipPlane = 65;
			RenderSettings.fogStartDistance = 23.9F;
			RenderSettings.fogEndDistance = 55;
		}
		else if(quality ==3)
		{
			camera.farClipPlane = 65;
			RenderSettings.fogStartDistance = 23.9F;
			RenderSettings.fogEndDistance = 55;
		}		
	}
}
