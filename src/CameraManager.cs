using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Camera mainCamera;
    public Camera backUpCamera;

    // Enables the user to switch easly between main camera (editor mode) and back-up camera (top view of simulation)
    void Update()
    {
        if(Input.GetKeyUp("c"))
        {
            // Toggling both keeps exactly one camera on, provided exactly one starts enabled.
            mainCamera.enabled = !mainCamera.enabled;
            backUpCamera.enabled = !backUpCamera.enabled;
        }
    }
}
