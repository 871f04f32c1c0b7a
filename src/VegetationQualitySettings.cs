/*
 * Swaps this object's renderer materials when the global quality level changes: quality 0 uses
 * only normalMat, and 1 to 3 add vegMat as a second material.
 */
using UnityEngine;

public class VegetationQualitySettings : MonoBehaviour
{
    public Material normalMat;
    public Material vegMat;

    Material[] mats;

    void Awake()
    {
		// Subscribed in Awake and removed in OnDestroy, so the event keeps no destroyed object.
		GlobalData.eventQualityChanged += OnQualityChanged;
    }

    void OnDestroy()
    {
		GlobalData.eventQualityChanged -= OnQualityChanged;
    }

    /// <summary>
    /// Any other quality value reassigns the array built by the previous call.
    /// </summary>
    void OnQualityChanged(int quality)
    {
		if (renderer == null)
			return;
		
        switch (quality)
        {
            case 0:
                mats = new Material[1];
                mats[0] = normalMat;
                break;

            case 1:
            case 2:
            case 3:
                mats = new Material[2];
                mats[0] = normalMat;
                mats[1] = vegMat;
                break;
        }

        renderer.materials = mats;
    }

}
