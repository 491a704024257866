/*
 * Shows one deck entry as a card cell in the pack menu. updateElement sets or hides the amount
 * label and renders the card found by id in CardManager. Hovering fills PackManager's shared
 * display card with this entry, and leaving hides that card again. With onlyDisplay set, both
 * pointer handlers do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CardObject))]
public class CardObjectInPackMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Deck.DeckCard deckcard;
    public bool onlyDisplay;

	public void updateElement (Deck.DeckCard deckcard) {
		this.deckcard = deckcard;
        if (!onlyDisplay)
        {
            transform.Find("Amount").GetComponent<Text>().text = deckcard.card_amount == 0 ? "" : "x" + deckcard.card_amount;
        }
        else
        {
            if (transform.Find("Amount") != null)
            {
                transform.Find("Amount").gameObject.SetActive(false);
            }
        }

        // An exception from the id lookup or from rendering is ignored, so a bad card_id leaves
        // the cell without a new card.
        try
        {
            Card card = CardManager.current.all_cards[deckcard.card_id];

            GetComponent<CardObject>().updateElement(card);
        }
        catch { }
	}

    public void OnPointerEnter (PointerEventData eventData) {
        if (onlyDisplay) return;

        PackManager.current.displayCard.updateElement(deckcard);
        PackManager.current.displayCard.gameObject.SetActive(true);
    }

    public void OnPointerExit (PointerEventData eventData) {
        if (onlyDisplay) return;

        PackManager.current.displayCard.gameObject.SetActive(false);
    }
}
