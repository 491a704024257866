/*
 * Animates one card in the pack reveal panel. On enable it starts 200 units above the panel's
 * pack, moves back to its laid-out position over 0.25 s and holds its flip clip on the first
 * frame. A click plays the flip once. When every sibling card has been clicked, the first Button
 * under the grandparent is collapsed to zero width and the second is shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CardReveal : MonoBehaviour, IPointerClickHandler
{
    public bool clicked = false;

    private Vector3 pos = Vector3.zero;

    void Awake () {
        pos = transform.position;
    }
    
    void OnEnable () {
        clicked = false;

        Animation legacy = GetComponent<Animation>();
        legacy.Play(legacy.clip.name);

        // Speed 0 at time 0 freezes the clip on its opening frame until the click sets the speed
        // back to 1.
        legacy[legacy.clip.name].time = 0;
        legacy[legacy.clip.name].speed = 0;

        transform.position = PackManager.current.revealPanel.GetComponentInChildren<CardPack>().transform.position + new Vector3(0, 200, 0);

        LeanTween.move(gameObject, pos, 0.25f);
    }

    public void OnPointerClick (PointerEventData eventData) {
        if (clicked) return;
        clicked = true;

        Animation legacy = GetComponent<Animation>();
        legacy[legacy.clip.name].speed = 1;
        legacy.Play(legacy.clip.name);

        bool all_flipped = true;
        CardReveal[] crs = transform.parent.GetComponentsInChildren<CardReveal>();
        for (int i = 0; i < crs.Length; i++)
        {
            if (!crs[i].clicked)
            {
                all_flipped = false;
                break;
            }
        }
        if (all_flipped)
        {
            transform.parent.parent.GetComponentsInChildren<UnityEngine.UI.Button>()[0].GetComponent<RectTransform>().localScale = new Vector3(0, 1, 1);
            transform.parent.parent.GetComponentsInChildren<UnityEngine.UI.Button>()[1].GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
    }
}
