using UnityEngine;

/// <summary>
/// The start area of one player: its base platforms, the platforms around them and the camera mount.
/// </summary>
public class PlayerStart : MonoBehaviour {
    public Platform[] playerPlatforms;
    public Platform[] additionalPlatforms;
    public Transform camMount;

    public void setStartPlatformsVisibility(bool visible) {
        setVisibility(playerPlatforms, visible);
    }

    public void setAdditionalPlatformsVisibility(bool visible) {
        setVisibility(additionalPlatforms, visible);
    }

    public static void setVisibility(Platform[] platforms, bool visible) {
        foreach (Platform platform in platforms) {
            if (visible) {
                platform.show();
            } else {
                platform.hide();
            }
        }
    }
}
