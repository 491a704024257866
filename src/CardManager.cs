using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All cards by card id; they come from the server, so the scene fills all_cards.
/// </summary>
public class CardManager : MonoBehaviour
{
    public static CardManager current;

    public Dictionary<int, Card> all_cards = new Dictionary<int, Card>();

    void Awake () {
        current = this;
    }
}
