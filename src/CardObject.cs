using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture of one card.
/// </summary>
public class CardObject : MonoBehaviour
{
    public Image image;

    public void updateElement (Card card) {
        image.sprite = card.MonsterImage;
    }
}
