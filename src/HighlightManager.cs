/*
 * Lifts one object in front of a fade layer and can later put it back where it was.
 */
using UnityEngine;
using Fungus;

public class HighlightManager : MonoBehaviour
{
    Vector3 offset = new Vector3(0, 0, -0.2f);
    public Vector3 oldPos;
    public GameObject fade;

    public void Start()
    {
        // The target z ends up 0.2 below the fade's z, which puts lifted objects in front of it.
        offset.z += fade.transform.position.z;
    }

    public void BringToFront(GameObject obj)
    {
        // Only one saved position is kept, so lifting a second object before returning the first
        // loses the first's position.
        oldPos = obj.transform.position;
        obj.transform.position = new Vector3(oldPos.x, oldPos.y, offset.z);
    }

    public void ReturnToPos(GameObject obj)
    {
        obj.transform.position = oldPos;
        oldPos = Vector3.zero;
    }

}
