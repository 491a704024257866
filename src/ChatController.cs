using UnityEngine;

public class ChatController : MonoBehaviour
{
    public static ChatController current;

    public ChatInputField inputField;

    void Awake () {
        current = this;
    }

    /// <summary>
    /// Sends the field's text to the server and clears the field.
    /// </summary>
    public void sendMessage () {
        NetworkController.current.gamesocket.Send(new ChatPacket(inputField.text));
        inputField.text = "";
    }
}
