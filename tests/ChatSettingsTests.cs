/*
 * Checks the chat input, chat lines, the labelled slider and the settings panel. Chat starts a
 * local GameServer and a NetworkController through Network, adds an EventSystem so focus can be
 * set, and links the field to a ChatController. What reaches the server is read back as one text
 * line per packet: the packet name followed by its JSON. The settings test seeds Userdata.current,
 * the quality level and the screen mode before loading the panel, checks that the panel copies
 * them into its controls, then moves each control and checks the audio sources, health bar,
 * camera, depth texture and screen it drives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ChatSettingsTests : SceneTest
{
    ChatInputField Chat()
    {
        // Network sets server, which NextPacket reads and Dispose closes after the test.
        Network();
        Add<EventSystem>("EventSystem");
        ChatInputField field = Add<ChatInputField>("ChatField");
        Add<ChatController>("Chat").inputField = field;
        return field;
    }

    [Fact]
    public void EnterInFocusedChatFieldSendsAndClears()
    {
        ChatInputField field = Chat();
        EventSystem.current.SetSelectedGameObject(field.gameObject);
        field.text = "hello";

        // Return with the field focused sends its text as one chat packet and then empties the
        // field.
        Host.Press(KeyCode.Return);
        Host.Frame();
        Assert.Equal("ChatPacket {\"message\":\"hello\"}", NextPacket());
        Assert.Equal("", field.text);
    }

    [Fact]
    public void EmptyOrUnfocusedChatFieldSendsNothing()
    {
        ChatInputField field = Chat();
        EventSystem.current.SetSelectedGameObject(field.gameObject);
        // KeypadEnter on the focused but empty field must send nothing, and a frame with text but
        // no focus must send nothing either.
        Host.Press(KeyCode.KeypadEnter);
        Host.Frame();
        EventSystem.current.SetSelectedGameObject(null);
        field.text = "not yet";
        Host.Frame();

        // No release follows the earlier KeypadEnter press, yet refocusing the field and running
        // one frame sends "not yet"; it is the first line the server sees, which proves the two
        // earlier frames sent nothing.
        EventSystem.current.SetSelectedGameObject(field.gameObject);
        Host.Frame();
        Assert.Equal("ChatPacket {\"message\":\"not yet\"}", NextPacket());
    }

    static ChatMessage Message(out ScrollRect scroll)
    {
        scroll = Add<ScrollRect>("Chat");
        // The message sits under the scroll rect's Content child, the layout in which setMessage's
        // scrolling is checked.
        ChatMessage message = Add<ChatMessage>("Message", Child("Content", scroll.transform).transform);
        message.username = Add<Text>("Name", message.transform);
        message.spacer = Child("Spacer", message.transform).transform;
        message.message = Add<Text>("Text", message.transform);
        return message;
    }

    [Fact]
    public void PlayerLineShowsNameAndTextAndScrollsToBottom()
    {
        ChatMessage line = Message(out ScrollRect scroll);
        line.setMessage("Ann", "hi all");
        Assert.Equal(("Ann", "hi all"), (line.username.text, line.message.text));
        Assert.True(line.username.gameObject.activeSelf);
        // A vertical normalized position of 0 is the bottom of a ScrollRect.
        Assert.Equal(0, scroll.verticalNormalizedPosition);
    }

    [Fact]
    public void SystemLineHidesNameAndSpacerAndColoursText()
    {
        ChatMessage line = Message(out ScrollRect scroll);
        // The Color overload writes a system line: no name, no spacer, and the text takes the
        // given colour.
        line.setMessage(Color.red, "Server restarts");
        Assert.False(line.username.gameObject.activeSelf || line.spacer.gameObject.activeSelf);
        Assert.Equal("Server restarts", line.message.text);
        Assert.Equal(Color.red, line.message.color);
        Assert.Equal(0, scroll.verticalNormalizedPosition);
    }

    [Fact]
    public void SliderLabelShowsTranslatedPrefixValueAndSuffix()
    {
        // Load sets the key, prefix, suffix and label before Awake, as a scene load would.
        CustomSlider slider = Load<CustomSlider>("Slider", s =>
        {
            s.prefix_lang_key = "settings_music";
            s.prefix = ": ";
            s.suffix = " %";
            s.textLabel = Add<Text>("Label", s.transform);
        });
        // 2.6 shows as "3", so the value is rounded for display, and the key settings_music is
        // shown translated.
        slider.value = 2.6f;
        Host.Frame();
        Assert.Equal("Music volume: 3 %", slider.textLabel.text);
        // No frame runs here, so the label is rewritten as soon as the value changes.
        slider.value = 42;
        Assert.Equal("Music volume: 42 %", slider.textLabel.text);

        // An unknown key is shown as the key itself, and a value of 0 leaves the number empty, so
        // ": " and " %" end up side by side.
        slider.prefix_lang_key = "no_such_key";
        slider.value = 0;
        Assert.Equal("no_such_key:  %", slider.textLabel.text);
    }

    static Dropdown Options(string name, Transform parent, int count)
    {
        Dropdown dropdown = Add<Dropdown>(name, parent);
        // The option texts are placeholders; only the count matters, since dropdown values are
        // indexes into this list.
        for (int i = 0; i < count; i++) dropdown.options.Add(new Dropdown.OptionData("option " + i));
        return dropdown;
    }

    [Fact]
    public void SettingsPanelTakesStoredValuesAndControlsReachWhatTheyDrive()
    {
        // Stored settings are set before the panel loads because the panel is expected to read
        // them as it starts.
        Userdata.current = new Userdata { volume_music = 40, volume_sound = 60, healthBarSize = 80, camMovementSpeed = 2, camZoomSpeed = 3 };
        QualitySettings.SetQualityLevel(2);
        Screen.SetResolution(1920, 1080, FullScreenMode.Windowed);
        AudioController music = Load<AudioController>("Music", a => a.music = true);
        AudioController sound = Add<AudioController>("Sound");
        // With minQualityLevel 3 and quality level 2, the camera starts without a depth texture;
        // raising quality to 4 below switches it to Depth.
        DepthTexture depth = Load<DepthTexture>("Camera", d => d.minQualityLevel = 3);
        CameraController cam = Add<CameraController>("Camera");
        Cards();
        // Unit 1 exists in Cards and has a health bar child whose scale the health slider sets.
        PlayerUnit unit = Add<PlayerUnit>("Unit");
        unit.unit_id = 1;
        unit.healthBar = Child("Health", unit.transform).transform;
        SettingsPanel panel = Load<SettingsPanel>("Settings", p =>
        {
            Slider Slider(string name) => Add<Slider>(name, p.transform);
            p.slider_music = Slider("Music");
            p.slider_sound = Slider("Sound");
            p.slider_health_scale = Slider("Health");
            p.slider_movement_speed = Slider("Movement");
            p.slider_zoom_speed = Slider("Zoom");
            p.quality_dropdown = Options("Quality", p.transform, 6);
            p.fullscreen_mode_dropdown = Options("Fullscreen", p.transform, 3);
            // The resolution dropdown starts with no options; the panel fills it with "1280x720"
            // and "1920x1080" and selects index 1, the current 1920x1080.
            p.resolution_dropdown = Options("Resolution", p.transform, 0);
            // The listeners are added inside Load, before Awake, so they already forward slider
            // changes to the panel's setters when it starts; the test then drives each setter by
            // moving its slider.
            p.slider_music.onValueChanged.AddListener(_ => p.setMusicVolume(p.slider_music));
            p.slider_sound.onValueChanged.AddListener(_ => p.setSoundVolume(p.slider_sound));
            p.slider_health_scale.onValueChanged.AddListener(_ => p.setHealthBarSize(p.slider_health_scale));
            p.slider_movement_speed.onValueChanged.AddListener(_ => p.setCamMovementSpeed(p.slider_movement_speed));
            p.slider_zoom_speed.onValueChanged.AddListener(_ => p.setCamZoomSpeed(p.slider_zoom_speed));
        });
        Host.Frame();
        Assert.Equal(new[] { 40f, 60, 80, 2, 3 }, new[] { panel.slider_music.value, panel.slider_sound.value, panel.slider_health_scale.value, panel.slider_movement_speed.value, panel.slider_zoom_speed.value });
        Assert.Equal(2, panel.quality_dropdown.value);
        Assert.Equal(new[] { "1280x720", "1920x1080" }, panel.resolution_dropdown.options.ConvertAll(o => o.text));
        Assert.Equal(1, panel.resolution_dropdown.value);
        Assert.Equal(2, panel.fullscreen_mode_dropdown.value);
        // Volumes are stored as percentages: 40 and 60 become 0.4 and 0.6 on the music and sound
        // AudioSources, and later 10, 20 and 50 become 0.1, 0.2 and a health bar scale of 0.5.
        Assert.Equal((0.4f, 0.6f), (music.GetComponent<AudioSource>().volume, sound.GetComponent<AudioSource>().volume));
        Assert.Equal(DepthTextureMode.None, depth.GetComponent<Camera>().depthTextureMode);

        panel.slider_music.value = 10;
        panel.slider_sound.value = 20;
        panel.slider_health_scale.value = 50;
        Assert.Equal((0.1f, 0.2f), (music.GetComponent<AudioSource>().volume, sound.GetComponent<AudioSource>().volume));
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), unit.healthBar.localScale);

        panel.slider_movement_speed.value = 25.004f;
        panel.slider_zoom_speed.value = 1.456f;
        // Camera speeds are kept to two decimals: 25.004 is stored as 25 and 1.456 as 1.46.
        Assert.Equal((25f, 1.46f), (Userdata.current.camMovementSpeed, Userdata.current.camZoomSpeed));
        Host.Press(KeyCode.RightArrow);
        Input.mouseScrollDelta = new Vector2(0, 1);
        Host.Frame();
        // The scroll delta is cleared so later frames do not zoom again.
        Input.mouseScrollDelta = Vector2.zero;
        // One frame with the right arrow held and one scroll notch up moves the camera 0.5 along x
        // and down by exactly the zoom speed, 1.46.
        Assert.Equal(new Vector3(0.5f, -1.46f, 0), cam.transform.position);

        panel.quality_dropdown.value = 4;
        panel.updateQualitySettings();
        Assert.Equal(DepthTextureMode.Depth, depth.GetComponent<Camera>().depthTextureMode);

        panel.resolution_dropdown.value = 0;
        panel.updateResolutionSettings();
        // Resolution index 0 applies 1280x720 and keeps the windowed mode.
        Assert.Equal((1280, 720, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.fullScreenMode));
        panel.fullscreen_mode_dropdown.value = 1;
        panel.updateFullscreenSettings();
        // Fullscreen index 1 is FullScreenWindow and locks the resolution dropdown; index 2 is
        // Windowed and unlocks it.
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Assert.False(panel.resolution_dropdown.interactable);
        panel.fullscreen_mode_dropdown.value = 2;
        panel.updateFullscreenSettings();
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.True(panel.resolution_dropdown.interactable);
    }
}
