using UnityEngine;

/// <summary>
/// Gives its camera a depth texture from minQualityLevel up, and none below.
/// </summary>
[RequireComponent(typeof(Camera))]
public class DepthTexture : MonoBehaviour
{
    public int minQualityLevel;

    void Start () {
        UpdateQuality();
    }

    public static void UpdateQuality () {
        foreach (DepthTexture depthTexture in FindObjectsOfType<DepthTexture>())
        {
            bool depth = QualitySettings.GetQualityLevel() >= depthTexture.minQualityLevel;
            depthTexture.GetComponent<Camera>().depthTextureMode = depth ? DepthTextureMode.Depth : DepthTextureMode.None;
        }
    }
}
