/*
 * Chat input field that calls ChatController.current.sendMessage while it is focused, holds text
 * and has Return or Enter held down.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatInputField : InputField
{
    public void OnValueChanged () {
    }

    void OnGUI () {
        if (isFocused)
        {
            if (text != "")
            {
                if (Input.GetKey("return") || Input.GetKey("enter"))
                {
                    ChatController.current.sendMessage();
                }
            }
        }
    }
}
