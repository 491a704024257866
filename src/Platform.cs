using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One field of the board at a grid position, with a solid look when built and a wireframe look
/// where building is possible.
/// </summary>
public class Platform : MonoBehaviour, IPointerClickHandler {
    public Vector2 position;
    public bool useable = true;
    public bool isBuilt;
    public bool hasNeighbour;
    public bool player_base;
    public int captured_by_player = -1;

    public GameObject solid;
    public GameObject wired;

    public void show() {
        setLook(true);
    }

    public void showWired() {
        setLook(false);
    }

    private void setLook(bool isSolid) {
        gameObject.SetActive(true);
        solid.SetActive(isSolid);
        wired.SetActive(!isSolid);
    }

    public void hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A platform built again meanwhile stays.
    /// </summary>
    public void hideAfter(float seconds) {
        StartCoroutine(IE_hideAfter(seconds));
    }

    private IEnumerator IE_hideAfter(float seconds) {
        yield return new WaitForSeconds(seconds);
        if (!isBuilt) {
            hide();
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        MapController.current.ClickedOnPlatform(position);
    }
}
