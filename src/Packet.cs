/// <summary>
/// Base of everything GameSocket sends; a packet's public fields are its content.
/// </summary>
public abstract class Packet {
}
