using UnityEngine;

/// <summary>
/// The deck menu: the shared preview card and the panel that sets a card's amount.
/// </summary>
public class DeckManager : MonoBehaviour
{
    public static DeckManager current;

    public CardObjectInMenu displayCard;
    public CardObjectInMenu amountPanel;

    void Awake () {
        current = this;
    }

    public void showAmountPanelForCard (Deck.DeckCard deckcard) {
        amountPanel.updateElement(deckcard);
        amountPanel.gameObject.SetActive(true);
    }
}
