/*
 * Represents one card pack tile. load stores the id, name, price, card list, amount, image and
 * lock state, then calls update to refresh the price tag, name label, lock marker and artwork.
 * Clicking a tile that is neither locked nor in display mode deselects the pack held in
 * PackManager.lastClickedPack and records itself there. It then passes its data to the parent
 * PackManager and highlights its own border, so only the last clicked tile keeps the red border.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class CardPack : MonoBehaviour, IPointerClickHandler
{
    public int id;
    public int price;
    public Sprite image;

    private string card_name;
    private string cards;

    public bool locked = false;
    public int amount = 0;

    public Text packname;
    public Image packImage;
    public TextMeshProUGUI priceTag;
    public Image coinIcon;
    public Transform lockedMarker;
    public Transform unlockMarker;

    public Image packBorder;

    public bool display = false;

    public void load (int id, string name, string image, int price, string cards, int amount, bool locked)
    {
        Sprite sprite = null;

        if (image != null && image.Length > 0)
        {
            // The image arrives as base64 PNG, optionally behind a data-URL prefix that is
            // stripped first. LoadImage replaces the 1x1 placeholder texture with the decoded
            // size, and the sprite gets a centred pivot at 100 pixels per unit.
            byte[] bytes = System.Convert.FromBase64String(image.Replace("data:image/png;base64,", ""));
            Texture2D sprite_texture = new Texture2D(1, 1);
            sprite_texture.LoadImage(bytes);
            sprite = Sprite.Create(sprite_texture, new Rect(0, 0, sprite_texture.width, sprite_texture.height), new Vector2(0.5f, 0.5f), 100f);
        }
        
        load(id, name, sprite, price, cards, amount, locked);
    }

    public void load (int id, string name, Sprite image, int price, string cards, int amount, bool locked)
    {
        this.id = id;
        this.card_name = name;
        this.price = price;
        this.cards = cards;
        this.amount = amount;
        this.image = image;
        this.locked = locked;

        update();
    }

    public void update () {
        coinIcon.gameObject.SetActive(price > 0);

        if (price > 0)
        {
            priceTag.text = price + "";
        }
        else
        {
            priceTag.text = "";
        }


        // A name of "Basic" with amount 3 reads "Basic x3", and an empty name blanks the label.
        if (card_name != "")
        {
            packname.text = card_name + " x" + amount;
        }
        else
        {
            packname.text = "";
        }

        lockedMarker.gameObject.SetActive(locked);

        if (image != null)
        {
            packImage.sprite = image;
        }
    }

    public void OnPointerClick (PointerEventData eventData) {
        if (locked) return;
        if (display) return;

        if (PackManager.lastClickedPack != null)
        {
            PackManager.lastClickedPack.SetActive(false);
        }

        PackManager.lastClickedPack = this;

        GetComponentInParent<PackManager>().updateDisplayPack(id, card_name, image, price, cards, amount);

        SetActive(true);
    }

    /// <summary>
    /// Swaps the markers and clears locked, so the pack can be selected afterwards.
    /// </summary>
    public void unlock () {
        if (!locked) return;
        if (display) return;

        locked = false;
        lockedMarker.gameObject.SetActive(false);
        unlockMarker.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only recolours the border, red when selected and white otherwise; unlike
    /// GameObject.SetActive, it leaves the object itself active.
    /// </summary>
    public void SetActive (bool state) {
        packBorder.color = state ? Color.red : Color.white;
    }
}
