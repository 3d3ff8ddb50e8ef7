using UnityEngine;

/// <summary>
/// Wraps rods that leave the cube around to the opposite face.
/// </summary>
public class PeriodicBoundary : MonoBehaviour
{
    GameObject mainUI;
    GameObject mainSpace;

    void Start()
    {
        mainUI = GameObject.Find("Main UI");
        mainSpace = GameObject.Find("Main space");
    }

    // When the colliding body crosses the border of the cube-shaped simulation space, the molecules is simply 
    // moved to the opposite position (factoring the size of the simulation space)
    private void OnTriggerExit(Collider other)
    {
        // Only the first axis found outside the half side is wrapped on each exit; another axis
        // waits for a later exit.
        if (Mathf.Abs(other.transform.position.x - mainSpace.transform.position.x) > mainUI.GetComponent<Parameters>().sideVolume/2)
        {
            Vector3 tmp = other.GetComponent<Rigidbody>().transform.localPosition;
            if (tmp.x < 0)
            {
                // Moves the coordinate one side length back, onto the opposite face: for example,
                // with a side of 300, x = -160 becomes 140.
                tmp.x += mainUI.GetComponent<Parameters>().sideVolume;
            }
            else
            {
                tmp.x -= mainUI.GetComponent<Parameters>().sideVolume;
            }
            other.GetComponent<Rigidbody>().transform.localPosition = tmp;
        }
        else if (Mathf.Abs(other.transform.position.y - mainSpace.transform.position.y) > mainUI.GetComponent<Parameters>().sideVolume / 2)
        {
            Vector3 tmp = other.GetComponent<Rigidbody>().transform.localPosition;
            if (tmp.y < 0)
            {
                tmp.y += mainUI.GetComponent<Parameters>().sideVolume;
            }
            else
            {
                tmp.y -= mainUI.GetComponent<Parameters>().sideVolume;
            }
            other.GetComponent<Rigidbody>().transform.localPosition = tmp;
        }
        else if (Mathf.Abs(other.transform.position.z - mainSpace.transform.position.z) > mainUI.GetComponent<Parameters>().sideVolume / 2)
        {
            Vector3 tmp = other.GetComponent<Rigidbody>().transform.localPosition;
            if (tmp.z < 0)
            {
                tmp.z += mainUI.GetComponent<Parameters>().sideVolume;
            }
            else
            {
                tmp.z -= mainUI.GetComponent<Parameters>().sideVolume;
            }
            other.GetComponent<Rigidbody>().transform.localPosition = tmp;
        }
    }
}
