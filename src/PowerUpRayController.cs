/*
 * Turns a ray effect toward the camera each frame. It sits half a unit from its parent toward the
 * camera, faces the camera, and spins about its own z axis at 30 degrees per second.
 */
using UnityEngine;

public class PowerUpRayController : MonoBehaviour {

    private float zRot;
    private Transform parent;

    void Awake()
    {
        parent = transform.parent;
        zRot = 0;
    }

    void LateUpdate()
    {
        if (GlobalData.cam == null)
        {
            return;
        }
        transform.position = parent.position + (GlobalData.cam.transform.position - parent.position).normalized * 0.5f;
        transform.rotation = Quaternion.identity;
        Vector3 dir = Quaternion.LookRotation((GlobalData.cam.transform.position - parent.position).normalized).eulerAngles;
        transform.Rotate(dir, Space.World);
        transform.Rotate(0, 0, zRot, Space.Self);
        zRot += 30 * Time.deltaTime;
    }
}
