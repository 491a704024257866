/*
 * Fills one chat line, either as a coloured system line with the username and spacer hidden, or as
 * a username plus a message, then refreshes the layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessage : MonoBehaviour
{
    public Text username;
    public Transform spacer;
    public Text message;

    public void setMessage (Color color, string message) {
        this.username.gameObject.SetActive(false);
        this.spacer.gameObject.SetActive(false);

        this.message.text = message;
        this.message.color = color;

        updateLayout();
    }

    public void setMessage (string username, string message) {
        this.username.text = username;
        this.message.text = message;

        updateLayout();
    }

    /// <summary>
    /// Rebuilds this line and its parent at once so their sizes are final before the enclosing
    /// ScrollRect is scrolled to the bottom. Without a ScrollRect above, the null access throws and
    /// is ignored.
    /// </summary>
    private void updateLayout () {
        try
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent.GetComponent<RectTransform>());
            GetComponentInParent<ScrollRect>().verticalNormalizedPosition = 0;
        }
        catch {}
    }
}
