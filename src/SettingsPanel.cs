/*
 * Connects the settings UI to Userdata.current and to Unity's quality and screen settings. Start
 * copies the stored and current values into the controls and builds the resolution list. The
 * handlers, called with the changed control, write values back and push them to live objects:
 * audio controllers, unit health bars and the depth texture quality. The fullscreen dropdown shows
 * Windowed at index 2, and both directions of that mapping are handled here.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour {

    public Slider slider_sound;
    public Slider slider_music;
    public Slider slider_health_scale;
    public Slider slider_movement_speed;
    public Slider slider_zoom_speed;

    public Dropdown quality_dropdown;
    public Dropdown fullscreen_mode_dropdown;
    public Dropdown resolution_dropdown;

    void Start() {

        slider_music.value = Userdata.current.volume_music;
        slider_sound.value = Userdata.current.volume_sound;
        slider_health_scale.value = Userdata.current.healthBarSize;
        slider_movement_speed.value = Userdata.current.camMovementSpeed;
        slider_zoom_speed.value = Userdata.current.camZoomSpeed;

        // The dropdown index is taken as the quality level index itself.
        quality_dropdown.value = QualitySettings.GetQualityLevel();

        resolution_dropdown.ClearOptions();
        // Each size is listed once as "WxH". Screen.resolutions can hold the same size at several
        // refresh rates, so repeats are skipped.
        foreach (Resolution res in Screen.resolutions) {
            if (resolution_dropdown.options.FindIndex(option => option.text == res.width + "x" + res.height) <= -1) {
                resolution_dropdown.options.Add(new Dropdown.OptionData(res.width + "x" + res.height));
            }
        }


        // A window size that is not one of the listed resolutions is added, so it can be shown.
        if (resolution_dropdown.options.FindIndex(option => option.text == Screen.width + "x" + Screen.height) <= -1) {
            resolution_dropdown.options.Add(new Dropdown.OptionData(Screen.width + "x" + Screen.height));
        }
        // This always finds an entry, because the current size was added above if it was missing.
        resolution_dropdown.value = resolution_dropdown.options.FindIndex(option => option.text == Screen.width + "x" + Screen.height);

        // FullScreenMode.Windowed has enum value 3 and is shown at dropdown index 2. The other
        // modes use their enum value directly.
        int value = (int)Screen.fullScreenMode;
        if (value == (int)FullScreenMode.Windowed) value = 2;

        fullscreen_mode_dropdown.value = value;

        // The resolution dropdown is locked while the mode is FullScreenWindow.
        resolution_dropdown.interactable = Screen.fullScreenMode != FullScreenMode.FullScreenWindow;

        
    }

    public void setMusicVolume(Slider slider) {
        // The slider value is truncated to an int before it is stored.
        Userdata.current.volume_music = (int)slider.value;
        AudioController[] controllers = FindObjectsOfType<AudioController>();
        foreach (AudioController controller in controllers) {
            controller.updateSound();
        }
    }

    public void setSoundVolume(Slider slider) {
        Userdata.current.volume_sound = (int)slider.value;
        AudioController[] controllers = FindObjectsOfType<AudioController>();
        foreach (AudioController controller in controllers) {
            controller.updateSound();
        }
    }

    /// <summary>
    /// Every unit refreshes its health display after the stored size changes.
    /// </summary>
    public void setHealthBarSize(Slider slider) {
        Userdata.current.healthBarSize = (int)slider.value;
        PlayerUnit[] units = FindObjectsOfType<PlayerUnit>();
        foreach(PlayerUnit unit in units) {
            unit.updateHealth();
        }
    }

    public void setCamZoomSpeed(Slider slider) {
        // Rounds to two decimals. For example, 1.23456 becomes 123.456, then 123, then 1.23.
        Userdata.current.camZoomSpeed = Mathf.Round(slider.value*100)/100;
    }

    public void setCamMovementSpeed(Slider slider) {
        Userdata.current.camMovementSpeed = Mathf.Round(slider.value * 100) / 100;
    }

    public void updateQualitySettings() {
        QualitySettings.SetQualityLevel(quality_dropdown.value);
        DepthTexture.UpdateQuality();
    }

    public void updateResolutionSettings() {
        // For example, "1920x1080" splits into 1920 and 1080. The current fullscreen mode is kept.
        string[] data = resolution_dropdown.options[resolution_dropdown.value].text.Split('x');
        if (data.Length == 2) {
            Screen.SetResolution(int.Parse(data[0]), int.Parse(data[1]), Screen.fullScreenMode);
        }
    }

    public void updateFullscreenSettings() {
        int newValue = fullscreen_mode_dropdown.value;
        // Reverses the mapping in Start: index 2 becomes Windowed (enum value 3).
        if (newValue == 2) newValue = (int)FullScreenMode.Windowed;
        Screen.fullScreenMode = (FullScreenMode)newValue;
        // FullScreenWindow is the same mode that locks the resolution dropdown in Start.
        resolution_dropdown.interactable = newValue != (int)FullScreenMode.FullScreenWindow;
    }

}
