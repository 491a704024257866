/*
 * Checks the small UI widgets and the scene-loading helpers one component at a time. Each test
 * builds only the objects the widget reads, using Load where fields must be set before Awake. Time
 * moves only through Host.Frame, so timed behaviour such as fading, easing and spinning is checked
 * by counting frames, and key input goes through Host.Press and Host.Release. The scene-loading
 * and dispatcher tests show that work requested off the main thread, or during a load, takes
 * effect on a later frame.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : SceneTest
{
    [Fact]
    public void CollapseBoxFollowsCollapsedAtLoadAndTogglesOnClick()
    {
        GameObject panel = Child("Panel");
        // The panel is active when made but hidden once the box has loaded, so the box starts
        // collapsed; each onClick invocation then flips it.
        CollapseBox box = Load<CollapseBox>("Box", b => b.togglePanel = panel.transform);
        Assert.False(panel.activeSelf);

        box.onClick.Invoke();
        Assert.True(panel.activeSelf);
        box.onClick.Invoke();
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void SceneLoadShowsSpinningOverlayThenLoadsAsync()
    {
        Canvas canvas = Add<Canvas>("Canvas");
        Add<UnityMainThreadDispatcher>("Dispatcher");
        GameObject old = Child("Old");

        // LoadScene puts its overlay in at once as the canvas's first child: half-transparent
        // black, holding a LoadingIndicator that has turned after one frame.
        CustomSceneManager.LoadScene("Menu");
        Transform overlay = canvas.transform.GetChild(0);
        Assert.Equal(new Color(0, 0, 0, 0.5f), overlay.GetComponent<Image>().color);
        LoadingIndicator indicator = overlay.GetComponentInChildren<LoadingIndicator>();
        Host.Frame();
        Assert.NotEqual(Vector3.zero, indicator.transform.rotation.eulerAngles);

        // Two more frames finish the load: the scene is "Menu", the old object and the overlay are
        // destroyed and so compare equal to null, and the dispatcher still answers.
        Frames(2);
        Assert.Equal("Menu", Host.scene);
        Assert.True(old == null);
        Assert.True(overlay == null);
        Assert.NotNull(UnityMainThreadDispatcher.Instance());
    }

    [Fact]
    public void LoadingScreenShowsOnceHidesFromAnotherThreadAndLoadsWithoutIndicator()
    {
        Canvas canvas = Add<Canvas>("Canvas");
        Add<UnityMainThreadDispatcher>("Dispatcher");
        // A second ShowLoadingScreen while one is showing adds no second overlay.
        CustomSceneManager.ShowLoadingScreen();
        CustomSceneManager.ShowLoadingScreen();
        Assert.Equal(1, canvas.transform.childCount);

        // Hiding from a worker thread does not remove the overlay at once; it is removed on the
        // next frame.
        Task.Run(CustomSceneManager.HideLoadingScreen).Wait();
        Assert.Equal(1, canvas.transform.childCount);
        Host.Frame();
        Assert.Equal(0, canvas.transform.childCount);

        // With these two false arguments no indicator is created; one frame loads "Game" and
        // destroys the old canvas.
        CustomSceneManager.LoadScene("Game", false, false);
        Assert.Null(canvas.GetComponentInChildren<LoadingIndicator>());
        Host.Frame();
        Assert.Equal("Game", Host.scene);
        Assert.True(canvas == null);
    }

    /// <summary>
    /// xUnit makes a new test class instance for each test, so the count starts at 0 in each test.
    /// </summary>
    int clicks;

    HotkeyButton Hotkey(out EventSystem events, out GameObject field)
    {
        events = Add<EventSystem>("EventSystem");
        field = Child("Field");
        // The Button is read straight after HotkeyButton is added, although the helper adds none,
        // so the Button comes with HotkeyButton.
        HotkeyButton hotkey = Add<HotkeyButton>("Button");
        hotkey.GetComponent<Button>().onClick.AddListener(() => clicks++);
        return hotkey;
    }

    [Fact]
    public void HotkeyClicksButtonAndSelectsField()
    {
        HotkeyButton hotkey = Hotkey(out EventSystem events, out GameObject field);
        hotkey.navigateToField = field;

        // No key is set, yet Escape triggers the button; after two frames it has clicked once and
        // selected navigateToField.
        Host.Press(KeyCode.Escape);
        Frames(2);
        Assert.Equal(1, clicks);
        Assert.Same(field, events.currentSelectedGameObject);
    }

    [Fact]
    public void HotkeyWithoutAllowAlwaysWaitsWhileSomethingIsSelected()
    {
        Hotkey(out EventSystem events, out GameObject field).allowAlways = false;
        // With allowAlways false, a selected object blocks the hotkey, so the press below clicks
        // nothing.
        events.SetSelectedGameObject(field);

        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(0, clicks);

        // Hiding the selected field lifts the block; the key is released and pressed again so that
        // a fresh press is seen.
        field.SetActive(false);
        Host.Release(KeyCode.Escape);
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(1, clicks);
    }

    static GameObject Icon()
    {
        GameObject icon = Host.Prefab("Icon");
        ToggleIcon toggle = icon.AddComponent<ToggleIcon>();
        toggle.active = Child("Active", icon.transform).AddComponent<Image>().transform;
        toggle.disabled = Child("Disabled", icon.transform).AddComponent<Image>().transform;
        // The Active and Disabled images are 10 by 10, which the offsets asserted below depend on.
        foreach (Image image in icon.GetComponentsInChildren<Image>(true)) image.GetComponent<RectTransform>().sizeDelta = new Vector2(10, 10);
        return icon;
    }

    [Fact]
    public void IconBarLaysOutStaggeredRowsAndLightsAmount()
    {
        GridLayoutGroup grid = null;
        IconBar bar = Load<IconBar>("Bar", b =>
        {
            grid = Add<GridLayoutGroup>("Icons", b.transform);
            grid.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 20);
            b.count = 4;
            b.amount = 3;
            b.parentTransform = grid.transform;
            b.upperIcon = Icon();
            b.lowerIcon = Icon();
        });

        // Count 4 makes four cells, each 95 wide, alternating upper and lower icons. The upper
        // icon's lower-left corner is at (-5, -5). The lower one spans (47.5, 0) to (57.5, 5): 10
        // wide, 5 tall, shifted right by 47.5, which is half of 95.
        Assert.Equal(4, grid.transform.childCount);
        Assert.Equal(95, grid.cellSize.x);
        var upper = (RectTransform)grid.transform.GetChild(0).GetChild(0);
        var lower = (RectTransform)grid.transform.GetChild(1).GetChild(0);
        Assert.Equal(new Vector2(-5, -5), upper.offsetMin);
        Assert.Equal(new Vector2(47.5f, 0), lower.offsetMin);
        Assert.Equal(new Vector2(57.5f, 5), lower.offsetMax);
        for (int i = 0; i < 4; i++)
        {
            ToggleIcon icon = grid.transform.GetChild(i).GetComponent<ToggleIcon>();
            Assert.Same(grid.transform.GetChild(i), icon.active.parent);
            // Amount 3 lights the first three icons and leaves the fourth showing its disabled
            // image.
            Assert.Equal(i < 3, icon.active.gameObject.activeSelf);
            Assert.Equal(i >= 3, icon.disabled.gameObject.activeSelf);
        }

        // setMaxAmount rebuilds the bar with six icons by the next frame.
        bar.setMaxAmount(6);
        Host.Frame();
        Assert.Equal(6, grid.transform.childCount);
    }

    [Fact]
    public void GalleryFadesEntriesInHoldsFadesOutAndWraps()
    {
        Sprite first = Picture(2), second = Picture(2);
        ImageGallery gallery = Load<ImageGallery>("Gallery", g =>
        {
            g.gameObject.AddComponent<Image>();
            Add<Text>("Title", g.transform);
            Add<Text>("Subtitle", g.transform);
            // Fade-in, time between images and fade-out all last one second.
            g.timeBetweenImages = g.fadeInTime = g.fadeOutTime = 1;
            g.images = new[]
            {
                new ImageGallery.ImageGalleryEntry { image = first, title = "One", subtitle = "first" },
                new ImageGallery.ImageGalleryEntry { image = second, title = "Two", subtitle = "second" },
            };
        });
        Image image = gallery.GetComponent<Image>();
        Text title = gallery.transform.Find("Title").GetComponent<Text>();

        // After the first frame the first entry shows with its title and a nearly transparent
        // image. 60 frames later the title is opaque; 64 more put the image halfway through fading
        // out; 35 more bring in the second entry with its subtitle; 160 more wrap around to the
        // first.
        Host.Frame();
        Assert.Same(first, image.sprite);
        Assert.Equal("One", title.text);
        Assert.Equal(0.03f, image.color.a, 3);
        Frames(60);
        Assert.Equal(1, title.color.a);
        Frames(64);
        Assert.Equal(0.49f, image.color.a, 2);
        Frames(35);
        Assert.Same(second, image.sprite);
        Assert.Equal("second", gallery.transform.Find("Subtitle").GetComponent<Text>().text);
        Frames(160);
        Assert.Same(first, image.sprite);
    }

    [Fact]
    public void GalleryShowsBareSpritesWithoutCaptions()
    {
        Sprite first = Picture(2), second = Picture(2);
        ImageGallery gallery = Load<ImageGallery>("Gallery", g =>
        {
            g.gameObject.AddComponent<Image>();
            g.timeBetweenImages = g.fadeInTime = g.fadeOutTime = 1;
            // With an empty entry list, the gallery shows the bare sprites of onlyImages in turn,
            // and no Title or Subtitle children are needed.
            g.images = new ImageGallery.ImageGalleryEntry[0];
            g.onlyImages = new[] { first, second };
        });

        Host.Frame();
        Assert.Same(first, gallery.GetComponent<Image>().sprite);
        Frames(160);
        Assert.Same(second, gallery.GetComponent<Image>().sprite);
    }

    [Fact]
    public void ListEditorAddsMovesAndRemovesRows()
    {
        ListEditor editor = Load<ListEditor>("List", l =>
        {
            l.inputField = Add<InputField>("Input", l.transform);
            l.inputField.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 30);
            // The row template is inactive; rows are copies of it placed after the input field and
            // the template, so row n is child n + 2.
            l.item = Child("Item", l.transform);
            l.item.SetActive(false);
            l.item.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 20);
            Add<Text>("Text", l.item.transform);
            foreach (string name in new[] { "Remove", "Down", "Up" }) Add<Button>(name, l.item.transform);
        });
        Host.Frame();
        Func<int, Button[]> buttons = row => editor.transform.GetChild(row + 2).GetComponentsInChildren<Button>();
        Func<int, string> text = row => editor.transform.GetChild(row + 2).GetComponentInChildren<Text>().text;

        // The first AddItem runs with empty input and adds no row, and each added row clears the
        // input.
        editor.AddItem();
        foreach (string entry in new[] { "a", "b" })
        {
            editor.inputField.text = entry;
            editor.AddItem();
        }
        Host.Frame();
        Assert.Equal("", editor.inputField.text);
        Assert.Equal(4, editor.transform.childCount);
        Assert.Equal("1: a", text(0));
        Assert.Equal("2: b", text(1));
        // Rows are numbered from 1, and the height of 70 is the 30-high input plus two 20-high
        // rows.
        Assert.Equal(70, editor.GetComponent<RectTransform>().sizeDelta.y);
        // By index, the second button moves a row one place up and is disabled on the top row, and
        // the third button moves it one place down and is disabled on the bottom row. The first
        // button removes the row, after which the remaining rows are renumbered.
        Assert.False(buttons(0)[1].interactable);
        Assert.True(buttons(0)[2].interactable);
        Assert.False(buttons(1)[2].interactable);

        buttons(1)[1].onClick.Invoke();
        Host.Frame();
        Assert.Equal("1: b", text(0));
        buttons(0)[2].onClick.Invoke();
        Host.Frame();
        Assert.Equal("1: a", text(0));
        buttons(0)[0].onClick.Invoke();
        Host.Frame();
        Assert.Equal(3, editor.transform.childCount);
        Assert.Equal("1: b", text(0));
    }

    [Fact]
    public void LoadingBarShowsValueEasesFillAndCoversFilledPart()
    {
        LoadingBar bar = Load<LoadingBar>("Bar", b =>
        {
            b.loadingBar = Add<Image>("Fill", b.transform);
            b.loadingBar.fillAmount = 0;
            b.loadingBar.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 10);
            b.loadingText = Add<Text>("Text", b.transform);
            b.ps = Add<ParticleSystem>("Particles", b.transform);
        });
        Host.Frame();

        // setPercentage(1, 2) writes "1 / 2" and eases the fill toward 0.5 over several frames
        // instead of jumping: the fill grows between two frames without passing 0.5.
        bar.setPercentage(1, 2);
        Host.Frame();
        float fill = bar.loadingBar.fillAmount;
        Host.Frame();
        Assert.Equal("1 / 2", bar.loadingText.text);
        Assert.InRange(bar.loadingBar.fillAmount, fill + 0.0001f, 0.5f);
        Assert.Equal(100, bar.ps.main.maxParticles);
        Assert.Equal(30, bar.ps.emission.rateOverTime.constantMin);
        Assert.Equal(50, bar.ps.emission.rateOverTime.constantMax);
        // The particles cover the target filled part: 200 * 0.5 = 100 wide, 10 deep to match the
        // bar's height, and centred at -200/2 + 100/2 = -50 from the bar's centre.
        Assert.Equal(new Vector3(100, 0, 10), bar.ps.shape.scale);
        Assert.Equal(new Vector3(-50, 0, 0), bar.ps.shape.position);
    }

    [Fact]
    public void LoadingIndicatorTurnsEachFixedStep()
    {
        LoadingIndicator indicator = Add<LoadingIndicator>("Indicator");
        Frames(3);
        // Three frames turn the indicator to 3 degrees about z, one degree per frame here.
        Assert.Equal(new Vector3(0, 0, 3), indicator.transform.rotation.eulerAngles);
    }

    [Fact]
    public void UrlLinkerOpensItsUrlOnClick()
    {
        // The URL is set before Awake; clicking the Button then opens exactly that URL.
        URLLinker linker = Load<URLLinker>("Link", l => l.target_url = "https://example.org/rules");
        Host.Frame();
        // The recorded URL list is cleared so only this click's URL is counted.
        Application.openedURLs.Clear();
        linker.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { "https://example.org/rules" }, Application.openedURLs);
    }

    [Fact]
    public void UrlLinkerWithoutUrlRemovesItself()
    {
        URLLinker linker = Add<URLLinker>("Link");
        Button button = linker.GetComponent<Button>();
        // Without a URL, the component removes itself within one frame, and the button it leaves
        // behind opens nothing.
        Host.Frame();
        Assert.Null(button.GetComponent<URLLinker>());
        Application.openedURLs.Clear();
        button.onClick.Invoke();
        Assert.Empty(Application.openedURLs);
    }

    [Fact]
    public void DispatcherRunsWorkFromOtherThreadsInNextUpdateAndKeepsFirstInstance()
    {
        // Instance throws while no dispatcher exists.
        Assert.Throws<Exception>(() => UnityMainThreadDispatcher.Instance());
        UnityMainThreadDispatcher first = Add<UnityMainThreadDispatcher>("Dispatcher");
        UnityMainThreadDispatcher second = Add<UnityMainThreadDispatcher>("Second");
        int ranOn = 0;

        // Work enqueued from a worker thread does not run at once; it runs during the next frame,
        // on the thread that runs the frames.
        Task.Run(() => UnityMainThreadDispatcher.Instance().Enqueue(() => ranOn = Environment.CurrentManagedThreadId)).Wait();
        Assert.Equal(0, ranOn);
        Host.Frame();
        Assert.Equal(Environment.CurrentManagedThreadId, ranOn);
        // The second dispatcher is destroyed, and the first stays the instance.
        Assert.True(second == null);
        Assert.Same(first, UnityMainThreadDispatcher.Instance());
    }
}
