/*
 * Builds a row of count ToggleIcons that alternate between the upper and lower templates, and
 * switches the first amount of them on. setMaxAmount rebuilds all icons and reapplies amount,
 * while setAmount only toggles the existing ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IconBar : MonoBehaviour
{
    public int count = 20;
    public int amount = 0;

    public GameObject upperIcon;
    public GameObject lowerIcon;

    public Transform parentTransform;

    private GridLayoutGroup layout;
    private List<ToggleIcon> icons = new List<ToggleIcon>();

    void Awake () {
        this.layout = GetComponentInChildren<GridLayoutGroup>();
        this.setMaxAmount(this.count);
    }

    public void setMaxAmount (int value) {
        this.count = value;

        if (this.layout == null) this.layout = GetComponentInChildren<GridLayoutGroup>();

        RectTransform parentPanelTransform = parentTransform.GetComponent<RectTransform>();
        // Only active children are destroyed, so inactive objects under the parent survive.
        // Destroy is deferred, but icons is cleared, so the old icons are no longer toggled.
        foreach (Transform child in parentTransform)
        {
            if (child.gameObject.activeSelf)
                Destroy(child.gameObject);
        }
        icons.Clear();

        // Cells share the width of count/2 columns with 5% to spare. For example, a 400-unit panel
        // and a count of 20 give 400/10*0.95 = 38.
        float width = (parentPanelTransform.sizeDelta.x / (this.count/2)) * 0.95f;
        layout.cellSize = new Vector2(width, this.layout.cellSize.y);

        for (int a = 0; a < this.count; a++)
        {
            GameObject icon;
            if (a % 2 == 0)
            {
                icon = Instantiate(upperIcon, parentTransform);
            }
            else
            {
                icon = Instantiate(lowerIcon, parentTransform);

                Image[] images = icon.GetComponentsInChildren<Image>();
                for (int i = 0; i < images.Length; i++)
                {
                    RectTransform rectTransform = images[i].GetComponent<RectTransform>();
                    float delta_width = rectTransform.offsetMax.x - rectTransform.offsetMin.x;
                    float max_y = rectTransform.offsetMax.y;
                    // Each image in a lower icon is shifted right by half a cell while keeping its
                    // width and top offset, which offsets lower icons from upper ones.
                    rectTransform.offsetMin = new Vector2(width / 2, 0);
                    rectTransform.offsetMax = new Vector2(width / 2 + delta_width, max_y);
                }
            }
            icon.SetActive(true);
            icons.Add(icon.GetComponent<ToggleIcon>());
        }

        setAmount(amount);
    }

    public void setAmount (int value) {
        this.amount = value;

        // The counter is 1-based, so amount 3 lights icons 0 to 2 and zero or less lights none.
        int i = 1;
        foreach (ToggleIcon icon in this.icons)
        {
            icon.SetActive(i <= value);
            i++;
        }
    }
}
