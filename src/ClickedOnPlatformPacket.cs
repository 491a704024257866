/*
 * Carries one Vector2 position, which GameSocket writes as the packet's JSON.
 */
using UnityEngine;

public class ClickedOnPlatformPacket : Packet {
    public Vector2 position;

    public ClickedOnPlatformPacket(Vector2 position) {
        this.position = position;
    }
}
