using UnityEngine;

/// <summary>
/// One card as the server sends it; CardManager keeps them by card id.
/// </summary>
public class Card
{
    public Sprite MonsterImage;
    public CardType cardType;

    public enum CardType { monster, spell }
}
