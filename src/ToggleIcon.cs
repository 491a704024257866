/*
 * Shows the active child and hides disabled when given true, and does the reverse for false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleIcon : MonoBehaviour
{
    public Transform active;
    public Transform disabled;

    public void SetActive (bool state) {
        active.gameObject.SetActive(state);
        disabled.gameObject.SetActive(!state);
    }
}
