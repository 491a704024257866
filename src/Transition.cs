using UnityEngine;

/// <summary>
/// Moves an object's localPosition to a target over a time, then removes itself.
/// </summary>
public class Transition : MonoBehaviour {
    public enum Type { EASE }

    private Type type;
    private Vector3 start;
    private Vector3 target;
    private float seconds;
    private float passed;

    /// <summary>
    /// Replaces a transition still running on the object. The start is where the object stands on
    /// the transition's first frame, so a caller can place it right after this call.
    /// </summary>
    public static void addToObject(GameObject obj, Type type, Vector3 target, float seconds) {
        Transition running = obj.GetComponent<Transition>();
        if (running != null) {
            Destroy(running);
        }
        Transition transition = obj.AddComponent<Transition>();
        transition.type = type;
        transition.target = target;
        transition.seconds = seconds;
    }

    void Start() {
        start = transform.localPosition;
    }

    void Update() {
        passed += Time.deltaTime;
        float t = Mathf.Lerp(0, 1, passed / seconds);
        if (type == Type.EASE) {
            t = t * t * (3 - 2 * t);
        }
        transform.localPosition = start + (target - start) * t;
        if (passed >= seconds) {
            Destroy(this);
        }
    }
}
