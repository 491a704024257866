using UnityEngine;

/// <summary>
/// Marks a summoning plate on a platform.
/// </summary>
public class SummonParticle : MonoBehaviour {
}
