/*
 * Invokes the button's onClick listeners when keyCode is pressed, then selects navigateToField if
 * one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class HotkeyButton : MonoBehaviour
{
    public KeyCode keyCode = KeyCode.Escape;
    public GameObject navigateToField;
    public bool allowAlways = true;

    void Update () {
        if (Input.GetKeyDown(keyCode)) {
            // With allowAlways off, the hotkey is ignored while an active object, such as a
            // focused input, is selected.
            if (!allowAlways && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.activeSelf)
            {
                return;
            }

            GetComponent<Button>().onClick.Invoke();
            if (navigateToField != null) EventSystem.current.SetSelectedGameObject(navigateToField);

        }
    }
}
