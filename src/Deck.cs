/// <summary>
/// A deck of cards; DeckCard is one card of it with its amount.
/// </summary>
public class Deck
{
    [System.Serializable]
    public class DeckCard
    {
        public int card_id;
        public int card_amount;
    }
}
