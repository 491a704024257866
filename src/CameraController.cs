using UnityEngine;

/// <summary>
/// Pans toward a target moved with the arrow keys and zooms with the mouse wheel, at the speeds of
/// the user's settings.
/// </summary>
public class CameraController : MonoBehaviour {
    /// <summary>
    /// Makes the camera take where it now stands as its target on the next frame.
    /// </summary>
    public bool forcePanningUpdate;

    private Vector3 target;

    void Start() {
        target = transform.position;
    }

    void Update() {
        if (forcePanningUpdate) {
            target = transform.position;
            forcePanningUpdate = false;
        }

        float step = Userdata.current.camMovementSpeed * Time.deltaTime;
        if (Input.GetKey(KeyCode.LeftArrow)) target.x -= step;
        if (Input.GetKey(KeyCode.RightArrow)) target.x += step;
        if (Input.GetKey(KeyCode.UpArrow)) target.z += step;
        if (Input.GetKey(KeyCode.DownArrow)) target.z -= step;
        target.y -= Input.mouseScrollDelta.y * Userdata.current.camZoomSpeed;

        transform.position = target;
    }
}
