/*
 * Spins its image by rotation degrees on every fixed update.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LoadingIndicator : MonoBehaviour
{
    public Vector3 rotation = new Vector3(0, 0, 1);

    void FixedUpdate () {
        transform.Rotate(rotation);
    }
}
