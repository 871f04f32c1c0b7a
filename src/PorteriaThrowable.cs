/*
 * Holds a set of child pieces at rest until a Ball-tagged collider enters this trigger, then
 * knocks them all forward once. reset puts them back at the local poses saved in Start and makes
 * them kinematic again, so the next ball can set it off.
 */
using UnityEngine;

public class PorteriaThrowable : MonoBehaviour {
    public GameObject[] pals;
    private Vector3[] originalPositions;
    private Quaternion[] originalQuaternions;
    private bool active = false;
	// Use this for initialization
	void Start () {
        originalPositions = new Vector3[pals.Length];
        originalQuaternions = new Quaternion[pals.Length]; 
        for(int i=0; i<pals.Length; i++)
        {
            originalPositions[i] = pals[i].transform.localPosition;
            originalQuaternions[i] = pals[i].transform.localRotation;
        }
        active = true;
	}

    public void reset()
    {
        active = true;
        for(int i=0; i<pals.Length; i++)
        {
            pals[i].transform.localPosition = originalPositions[i];
            pals[i].transform.localRotation = originalQuaternions[i];
            pals[i].rigidbody.isKinematic = true;
        }
    }

    public void Explode()
    {
        // Mostly forward with a small upward tilt, normalized so the force of 6000 acts along a
        // unit direction.
        Vector3 dir = Vector3.forward + Vector3.up * 0.2f;
        dir = dir.normalized;
        for (int i = 0; i < pals.Length; i++)
        {
            pals[i].rigidbody.isKinematic = false;
            pals[i].rigidbody.AddForce(dir * 6000);
            pals[i].rigidbody.AddRelativeTorque(309, 600, 0);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.collider.tag == "Ball")
        {
            if(active)
            {
                Explode();
                // Cleared so that later balls do nothing until reset runs.
                active = false;
            }
        }
    }
}
