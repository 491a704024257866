/*
 * Renders the card with card_id through CardObject once, at Start.
 */
using UnityEngine;

public class StaticCard : MonoBehaviour
{
    public int card_id;

    void Start () {
        GetComponent<CardObject>().updateElement(CardManager.current.all_cards[card_id]);
    }
}
