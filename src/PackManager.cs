using UnityEngine;

/// <summary>
/// The pack shop: the selected pack, the shared preview card, the reveal panel and the pack on
/// display.
/// </summary>
public class PackManager : MonoBehaviour
{
    public static PackManager current;
    public static CardPack lastClickedPack;

    public CardObjectInPackMenu displayCard;
    public GameObject revealPanel;
    /// <summary>
    /// A pack with display set, which shows the selected pack.
    /// </summary>
    public CardPack displayPack;

    void Awake () {
        current = this;
    }

    public void updateDisplayPack (int id, string name, Sprite image, int price, string cards, int amount) {
        displayPack.load(id, name, image, price, cards, amount, false);
    }
}
