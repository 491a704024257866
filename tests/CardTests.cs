/*
 * Checks the card and pack menu components by building each one's hierarchy by hand, calling its
 * public methods and pointer handlers directly with null event data, and asserting the labels,
 * sprites, active flags and border colours it leaves behind. CardView builds a card view and Pack
 * builds a pack view, each with every field its component reads. Shop adds the pack view that
 * mirrors the chosen pack. Most tests call Cards first, so card id 1 resolves to the monster
 * sprite that the assertions compare against by reference.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardTests : SceneTest
{
    // A 3x2 PNG.
    const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg==";

    /// <summary>A card as the menus hold it: its picture and an "Amount" label.</summary>
    static T CardView<T>(string name, Transform parent) where T : Component
    {
        GameObject view = Child(name, parent);
        // The label is found later only by its child name "Amount", so a view without that child
        // makes Amount throw instead of returning empty text.
        Child("Amount", view.transform).AddComponent<Text>();
        T card = view.AddComponent<T>();
        // The picture is registered on whatever CardObject the view carries, and Shown reads it
        // back from the same place, so each T used with this helper has to bring a CardObject.
        view.GetComponent<CardObject>().image = view.AddComponent<Image>();
        return card;
    }

    static string Amount(Component card) => card.transform.Find("Amount").GetComponent<Text>().text;
    static Sprite Shown(Component card) => card.GetComponent<CardObject>().image.sprite;

    [Fact]
    public void DeckCardShowsPreviewOnHoverAndOpensAmountPanelOnClick()
    {
        // Cards registers card 1 as a monster with the monster sprite, which is the picture every
        // view below is expected to show.
        Cards();
        DeckManager deck = Add<DeckManager>("Deck");
        deck.displayCard = CardView<CardObjectInMenu>("Preview", deck.transform);
        deck.amountPanel = CardView<CardObjectInMenu>("AmountPanel", deck.transform);
        // Preview and amount panel start hidden so that the later activeSelf checks show it is
        // hover and click that turn them on.
        deck.displayCard.gameObject.SetActive(false);
        deck.amountPanel.gameObject.SetActive(false);
        CardObjectInMenu card = CardView<CardObjectInMenu>("Card", deck.transform);
        // Kept in a variable because the amount panel is expected to receive this very instance,
        // not an equal one.
        var deckcard = new Deck.DeckCard { card_id = 1, card_amount = 3 };

        // An amount of 3 is written as "x3" in the label.
        card.updateElement(deckcard);
        Assert.Equal("x3", Amount(card));
        Assert.Same(monster, Shown(card));

        // The handlers are called with null event data, so these tests pass only while the
        // handlers ignore their event argument.
        card.OnPointerEnter(null);
        Assert.True(deck.displayCard.gameObject.activeSelf);
        Assert.Same(monster, Shown(deck.displayCard));
        // Clicking opens the amount panel with the same deck card and the same "x3" label as the
        // card that was clicked.
        card.OnPointerClick(null);
        Assert.True(deck.amountPanel.gameObject.activeSelf);
        Assert.Same(deckcard, deck.amountPanel.deckcard);
        Assert.Equal("x3", Amount(deck.amountPanel));
    }

    [Fact]
    public void DeckCardWithNoAmountOrOnlyForDisplay()
    {
        Cards();
        DeckManager deck = Add<DeckManager>("Deck");
        deck.displayCard = CardView<CardObjectInMenu>("Preview", deck.transform);
        deck.displayCard.gameObject.SetActive(false);
        CardObjectInMenu card = CardView<CardObjectInMenu>("Card", deck.transform);
        // An amount of 0 leaves the label empty instead of writing "x0".
        card.updateElement(new Deck.DeckCard { card_id = 1, card_amount = 0 });
        Assert.Equal("", Amount(card));

        // With onlyDisplay set, the label is hidden but the picture still updates, and neither
        // hover nor click opens anything; amountPanel is never assigned in this test, so the click
        // must not reach it for the test to pass.
        card.onlyDisplay = true;
        card.updateElement(new Deck.DeckCard { card_id = 1, card_amount = 2 });
        Assert.False(card.transform.Find("Amount").gameObject.activeSelf);
        Assert.Same(monster, Shown(card));
        card.OnPointerEnter(null);
        card.OnPointerClick(null);
        Assert.False(deck.displayCard.gameObject.activeSelf);
    }

    /// <summary>
    /// In the pack menu the preview follows the pointer: entering shows it with the card's picture
    /// and leaving hides it again.
    /// </summary>
    [Fact]
    public void PackCardPreviewShowsOnHoverAndHidesOnExit()
    {
        Cards();
        PackManager shop = Add<PackManager>("Shop");
        shop.displayCard = CardView<CardObjectInPackMenu>("Preview", shop.transform);
        CardObjectInPackMenu card = CardView<CardObjectInPackMenu>("Card", shop.transform);
        card.updateElement(new Deck.DeckCard { card_id = 1, card_amount = 2 });
        Assert.Equal("x2", Amount(card));
        Assert.Same(monster, Shown(card));

        card.OnPointerEnter(null);
        Assert.True(shop.displayCard.gameObject.activeSelf);
        Assert.Same(monster, Shown(shop.displayCard));
        card.OnPointerExit(null);
        Assert.False(shop.displayCard.gameObject.activeSelf);
    }

    /// <summary>
    /// Builds a pack view with every field that load and clicks touch; the unlock marker starts
    /// hidden so the reveal test can see AfterReveal turn it on.
    /// </summary>
    static CardPack Pack(string name, Transform parent)
    {
        CardPack pack = Add<CardPack>(name, parent);
        pack.packname = Add<Text>("Name", pack.transform);
        pack.packImage = Add<Image>("Image", pack.transform);
        pack.priceTag = Add<TextMeshProUGUI>("Price", pack.transform);
        pack.coinIcon = Add<Image>("Coin", pack.transform);
        pack.lockedMarker = Child("Locked", pack.transform).transform;
        pack.unlockMarker = Child("Unlocked", pack.transform).transform;
        pack.unlockMarker.gameObject.SetActive(false);
        pack.packBorder = Add<Image>("Border", pack.transform);
        return pack;
    }

    static PackManager Shop()
    {
        PackManager shop = Add<PackManager>("Shop");
        shop.displayPack = Pack("Display", shop.transform);
        // display marks the pack that mirrors the last clicked pack;
        // LockedAndDisplayPacksIgnoreClicks shows that it ignores its own clicks.
        shop.displayPack.display = true;
        return shop;
    }

    [Fact]
    public void ShopPackLoadsFromPngAndClickSelectsItForDisplay()
    {
        PackManager shop = Shop();
        CardPack first = Pack("First", shop.transform), second = Pack("Second", shop.transform);

        // Arguments in order: id, name, base64 picture, price, a comma-separated string, card
        // count, locked. The name is shown with the count as "Starter x5", a price of 50 shows
        // with its coin icon, and the decoded sprite keeps the image's 3 by 2 size.
        first.load(1, "Starter", "data:image/png;base64," + Png, 50, "1,2", 5, false);
        Assert.Equal("Starter x5", first.packname.text);
        Assert.Equal("50", first.priceTag.text);
        Assert.True(first.coinIcon.gameObject.activeSelf);
        Assert.False(first.lockedMarker.gameObject.activeSelf);
        Assert.Equal(3, first.packImage.sprite.rect.width);
        Assert.Equal(2, first.packImage.sprite.rect.height);
        // The picture may also come without the data-URL prefix; a price of 0 leaves the price
        // text empty and hides the coin icon.
        second.load(2, "Free", Png, 0, "3", 1, false);
        Assert.Equal("", second.priceTag.text);
        Assert.False(second.coinIcon.gameObject.activeSelf);

        // Clicks select in order, so the last one wins: the second pack gets the red border, the
        // first goes back to white, and the display pack copies the second pack's name and decoded
        // sprite.
        first.OnPointerClick(null);
        second.OnPointerClick(null);
        Assert.Equal(Color.white, first.packBorder.color);
        Assert.Equal(Color.red, second.packBorder.color);
        Assert.Equal("Free x1", shop.displayPack.packname.text);
        Assert.Same(second.image, shop.displayPack.packImage.sprite);
    }

    [Fact]
    public void LockedAndDisplayPacksIgnoreClicks()
    {
        PackManager shop = Shop();
        CardPack locked = Pack("Locked", shop.transform);
        // This load overload takes a ready Sprite instead of base64 text; with locked true the
        // locked marker shows.
        locked.load(1, "Rare", monster, 100, "", 3, true);
        Assert.True(locked.lockedMarker.gameObject.activeSelf);
        Assert.Same(monster, locked.packImage.sprite);
        locked.OnPointerClick(null);
        // lastClickedPack is static and stays null, showing that neither the locked pack nor the
        // display pack selects itself on click.
        shop.displayPack.OnPointerClick(null);
        Assert.True(PackManager.lastClickedPack == null);
        Assert.Equal("", shop.displayPack.packname.text);
    }

    [Fact]
    public void RevealFliesCardsInFlipsThemOnceSwapsButtonsAndUnlocksPack()
    {
        PackManager shop = Shop();
        // The panel stays inactive while it is built, so the reveal components start only when it
        // is activated below, after every card, button and pack position is in place.
        GameObject panel = shop.revealPanel = Child("Reveal", shop.transform);
        panel.SetActive(false);
        CardRevealAfter after = panel.AddComponent<CardRevealAfter>();
        CardPack pack = Pack("Pack", panel.transform);
        pack.load(1, "Rare", monster, 100, "", 3, true);
        pack.transform.localPosition = new Vector3(5, 0, 0);
        Transform cards = Child("Cards", panel.transform).transform;
        var reveal = new CardReveal[3];
        for (int i = 0; i < 3; i++)
        {
            reveal[i] = Add<CardReveal>("Card", cards);
            // The clip is named "flip" because the assertions read the animation state by that
            // name.
            reveal[i].gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "flip" };
            reveal[i].transform.localPosition = new Vector3(i * 10, -50, 0);
        }
        // The third card is inactive, so only two cards take part in the reveal below.
        reveal[2].gameObject.SetActive(false);
        Button close = Add<Button>("Close", panel.transform), next = Add<Button>("Next", panel.transform);
        next.transform.localScale = new Vector3(0, 1, 1);

        panel.SetActive(true);
        Animation flip = reveal[1].GetComponent<Animation>();
        // Right after activation, card 1 sits at x 5 (the pack's x) with its flip held at speed 0;
        // 13 frames later it has reached its own layout position (10, -50, 0).
        Assert.Equal(new Vector3(5, 200, 0), reveal[1].transform.position);
        Assert.Equal(0, flip["flip"].speed);
        Frames(13);
        Assert.Equal(new Vector3(10, -50, 0), reveal[1].transform.position);

        // The first click starts the flip at speed 1; after the speed is reset to 0, a second
        // click leaves it at 0, so each card flips only once.
        reveal[1].OnPointerClick(null);
        Assert.Equal(1, flip["flip"].speed);
        flip["flip"].speed = 0;
        reveal[1].OnPointerClick(null);
        Assert.Equal(0, flip["flip"].speed);
        // The close button keeps full scale until the last active card is clicked, then collapses
        // to zero width while the next button grows to full scale.
        Assert.Equal(Vector3.one, close.transform.localScale);
        reveal[0].OnPointerClick(null);
        Assert.Equal(new Vector3(0, 1, 1), close.transform.localScale);
        Assert.Equal(Vector3.one, next.transform.localScale);

        // AfterReveal unlocks the pack: its unlock marker shows, and a click now selects it and
        // fills the display pack with "Rare x3".
        after.AfterReveal();
        Assert.True(pack.unlockMarker.gameObject.activeSelf);
        pack.OnPointerClick(null);
        Assert.Same(pack, PackManager.lastClickedPack);
        Assert.Equal("Rare x3", shop.displayPack.packname.text);
    }

    [Fact]
    public void StaticCardShowsItsCardAtStart()
    {
        Cards();
        StaticCard card = Add<StaticCard>("Card");
        // card_id is set after the component is added, so it is read no earlier than the frame
        // below, by which time the CardObject added next is in place.
        card.card_id = 1;
        card.gameObject.AddComponent<CardObject>().image = card.gameObject.AddComponent<Image>();
        Host.Frame();
        Assert.Same(monster, Shown(card));
    }

    GameObject UnitPrefab()
    {
        // The prefab is hung on a MainMenuController; the tests below expect spawn points to place
        // a PlayerUnit built from it under themselves.
        GameObject prefab = Host.Prefab("Unit");
        prefab.AddComponent<PlayerUnit>();
        Add<MainMenuController>("Menu").playerUnitPrefab = prefab;
        return prefab;
    }

    [Fact]
    public void MenuPointGetsUnitShowingRandomMonster()
    {
        Cards();
        UnitPrefab();
        Random.InitState(11); // draws 3 of 7 first
        SpawnRandomUnit point = Add<SpawnRandomUnit>("Point");
        // After two frames the point holds a unit for card 1, placed half a unit above it and
        // showing the monster sprite through its SpriteRenderer.
        Frames(2);
        PlayerUnit unit = point.GetComponentInChildren<PlayerUnit>();
        Assert.Equal(1, unit.unit_id);
        Assert.Equal(new Vector3(0, 0.5f, 0), unit.transform.localPosition);
        Assert.Same(monster, unit.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void MenuPointStaysEmptyForSpellOrTinyPictureAndNonBaseIsRemovedHalfTheTime()
    {
        Card card = Cards();
        UnitPrefab();
        // The seed is the same as in the previous test, so only the card type differs: a spell
        // card leaves the point empty.
        card.cardType = Card.CardType.spell;
        Random.InitState(11);
        SpawnRandomUnit spell = Add<SpawnRandomUnit>("Spell");
        Host.Frame();
        card.cardType = Card.CardType.monster;
        // A 10-pixel picture in place of the 64-pixel monster also leaves the point empty, though
        // the point object itself survives.
        card.MonsterImage = Picture(10);
        Random.InitState(11);
        SpawnRandomUnit tiny = Add<SpawnRandomUnit>("Tiny");
        Host.Frame();
        Assert.Null(spell.GetComponentInChildren<PlayerUnit>());
        Assert.Null(tiny.GetComponentInChildren<PlayerUnit>());
        Assert.True(spell != null);

        Random.InitState(0); // draws 5 of 7, then 1 of 2
        SpawnRandomUnit free = Add<SpawnRandomUnit>("Free");
        Host.Frame();
        Random.InitState(0);
        SpawnRandomUnit home = Add<SpawnRandomUnit>("Base");
        // is_base is set after Add but before the frame, so it is read no earlier than that frame;
        // with the same seed, the non-base point is destroyed and compares equal to null, while
        // the base point stays.
        home.is_base = true;
        Host.Frame();
        Assert.True(free == null);
        Assert.True(home != null);
    }
}
