/*
 * Unlocks the CardPack found among its children, but only if that pack is still locked.
 */
using UnityEngine;

public class CardRevealAfter : MonoBehaviour
{
    public void AfterReveal () {
        if (GetComponentInChildren<CardPack>() != null)
        {
            CardPack pack = GetComponentInChildren<CardPack>();
            if (pack.locked)
            {
                pack.unlock();
            }
        }
    }
}
