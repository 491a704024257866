/*
 * Shows one deck entry as a card cell in the deck menu and forwards pointer events to DeckManager.
 * A click opens DeckManager's amount panel for the entry, and hovering loads the entry into
 * DeckManager's shared display card. With onlyDisplay set, the amount label is hidden and every
 * handler returns at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CardObject))]
public class CardObjectInMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Deck.DeckCard deckcard;
    public bool onlyDisplay;

	public void updateElement (Deck.DeckCard deckcard) {
        this.deckcard = deckcard;
        if (!onlyDisplay)
        {
            // A count of 3 shows "x3" and a count of 0 leaves the label blank.
            transform.Find("Amount").GetComponent<Text>().text = deckcard.card_amount == 0 ? "" : "x" + deckcard.card_amount;
        }
        else
        {
            if (transform.Find("Amount") != null)
            {
                transform.Find("Amount").gameObject.SetActive(false);
            }
        }

        try
        {
            Card card = CardManager.current.all_cards[deckcard.card_id];

            GetComponent<CardObject>().updateElement(card);
        }
        catch { }
    }

    public void OnPointerClick (PointerEventData eventData) {
        if (onlyDisplay) return;

        DeckManager.current.showAmountPanelForCard(deckcard);
    }

    public void OnPointerEnter (PointerEventData eventData) {
        if (onlyDisplay) return;

        DeckManager.current.displayCard.updateElement(deckcard);
        DeckManager.current.displayCard.gameObject.SetActive(true);
    }

    public void OnPointerExit (PointerEventData eventData) {
        if (onlyDisplay) return;
    }
}
