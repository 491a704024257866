/*
 * Cycles an Image through a list of sprites, fading it and the optional Title and Subtitle texts
 * in and out. FixedUpdate moves a timer through fade-in, hold and fade-out phases and calls
 * nextImage when a cycle ends. nextImage uses the titled entries in images when there are any and
 * the plain sprites in onlyImages otherwise, and it updates the texts only for titled entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageGallery : MonoBehaviour
{
    private int current_index = -1;

    private Image image;
    private Text title;
    private Text subtitle;
    private float time = 0.01f;

    public float timeBetweenImages = 15;
    public float fadeInTime = 2;
    public float fadeOutTime = 2;

    public ImageGalleryEntry[] images;
    public Sprite[] onlyImages;

    void Start () {
        try
        {
            this.image = GetComponent<Image>();
        }
        catch {}

        try
        {
            // When the child is missing, Find returns null and the resulting exception is caught,
            // so the field stays null.
            this.title = transform.Find("Title").GetComponent<Text>();
        }
        catch {}

        try
        {
            this.subtitle = transform.Find("Subtitle").GetComponent<Text>();
        }
        catch {}

        nextImage();
    }

    void FixedUpdate()
    {
        time += Time.fixedDeltaTime;

        // With the defaults 2, 15 and 2 a cycle lasts 19 seconds. At 1 s the opacity is 0.5, at 10
        // s it is 1, and at 18 s it is 1-(18-15-2)/2 = 0.5.
        if (time <= (timeBetweenImages + fadeInTime + fadeOutTime))
        {
            float opacity = 1;
            if (time < fadeInTime)
            {
                opacity = time / fadeInTime;
            }
            else if (time < fadeInTime + timeBetweenImages)
            {
                opacity = 1;
            }
            else
            {
                opacity = 1 - ((time - timeBetweenImages - fadeInTime) / fadeOutTime);
            }

            if (image != null)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, opacity);
            }

            if (title != null)
            {
                title.color = new Color(title.color.r, title.color.g, title.color.b, opacity);
            }

            if (subtitle != null)
            {
                subtitle.color = new Color(subtitle.color.r, subtitle.color.g, subtitle.color.b, opacity);
            }
        }
        else
        {
            time = 0;
            nextImage();
        }
    }

    private void nextImage () {
        current_index++;
        if (this.images.Length != 0)
        {
            // current_index starts at -1 and rises by one per call, so comparing with == is enough
            // to wrap back to the first image.
            if (current_index == this.images.Length)
            {
                current_index = 0;
            }

            this.image.sprite = this.images[current_index].image;
            UpdateText();
        }
        else
        {
            if (current_index == this.onlyImages.Length)
            {
                current_index = 0;
            }

            this.image.sprite = this.onlyImages[current_index];
        }
    }

    public void UpdateText () {
        if (current_index < 0 || current_index >= this.images.Length)
        {
            return;
        }

        // Title and Subtitle children are optional; Start leaves them null when missing.
        if (title != null) title.text = this.images[current_index].title;
        if (subtitle != null) subtitle.text = this.images[current_index].subtitle;
    }

    /// <summary>
    /// Serializable so entries can be edited in the Inspector; Multiline gives the subtitle a
    /// multi-line text box.
    /// </summary>
    [System.Serializable]
    public class ImageGalleryEntry
    {
        public Sprite image;
        public string title = "";
        [Multiline] public string subtitle = "";
    }
}
