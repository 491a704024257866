/// <summary>
/// Carries one chat text; ChatController sends its input field's text in it.
/// </summary>
public class ChatPacket : Packet {
    public string message;

    public ChatPacket(string message) {
        this.message = message;
    }
}
