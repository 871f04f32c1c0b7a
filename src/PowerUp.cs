/*
 * Shows or hides one power-up visual. PickUp hides its renderers without changing isActive,
 * Disable hides them and clears isActive, and Reset restores the mesh, the materials and the
 * visibility.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {

    public bool isActive;
    public PowerUpItem.TYPE type;
    public Renderer mainRenderer;
    public MeshFilter meshFilter;
    public Mesh mainMesh;
    public Material theMaterial;
    public Renderer[] auxiliarRenderers;
    public Material quadMaterial;

    public void PickUp()
    {
        mainRenderer.enabled = false;
        for (int i = 0; i < auxiliarRenderers.Length; i++)
        {
            auxiliarRenderers[i].enabled = false;
        }
    }

    public void Reset()
    {
        isActive = true;
        meshFilter.mesh = mainMesh;
        mainRenderer.sharedMaterial = theMaterial;
        // Only the first auxiliary renderer gets the quad material, so Reset needs at least one
        // entry in auxiliarRenderers.
        auxiliarRenderers[0].sharedMaterial = quadMaterial;
        mainRenderer.enabled = true;
        for (int i = 0; i < auxiliarRenderers.Length; i++)
        {
            auxiliarRenderers[i].enabled = true;
        }
    }

    public void Disable()
    {
        isActive = false;
        mainRenderer.enabled = false;
        for (int i = 0; i < auxiliarRenderers.Length; i++)
        {
            auxiliarRenderers[i].enabled = false;
        }
    }

   
}
