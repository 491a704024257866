/*
 * Button that flips collapsed on each click and shows togglePanel only while expanded. Awake
 * applies the starting state before it adds the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CollapseBox : Button
{
    public bool collapsed = true;
    public Transform togglePanel;

    void Awake () {
        UpdatePanel();
        onClick.AddListener(()=> TogglePanel());
    }

    private void TogglePanel () {
        collapsed = !collapsed;
        UpdatePanel();
    }

    private void UpdatePanel () {
        if (togglePanel != null)
            togglePanel.gameObject.SetActive(!collapsed);
    }
}
