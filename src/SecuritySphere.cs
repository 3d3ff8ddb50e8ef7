using UnityEngine;

/// <summary>
/// Backstop for rods that end up far outside the cube.
/// </summary>
public class SecuritySphere : MonoBehaviour
{
    GameObject mainUI;

    float spaceSize;

    void Start()
    {
        mainUI = GameObject.Find("Main UI");
    }

    // The security sphere is supposed to avoid any potential conflict with the "PeriodicBoundary" script
    // If any molecule has been wrongly routed, we just brutally places it besides the source
    // Never enough measured to have a lot of a real impact on the simulation, but necessary to avoid any possible issue 
    private void OnTriggerStay(Collider other)
    {
        // The limit is 100 beyond the side length.
        spaceSize = 100 + mainUI.GetComponent<Parameters>().sideVolume;
        if (other.tag == "rode")
        {
            // A rod far out on either side of any axis is reset.
            if (Mathf.Abs(other.transform.localPosition.x) > spaceSize || Mathf.Abs(other.transform.localPosition.y) > spaceSize || Mathf.Abs(other.transform.localPosition.z) > spaceSize)
            {
                other.transform.localPosition = Vector3.zero;
            }
        }
    }
}
