/*
 * Decorates a tile when it starts. With a 1 in 7 chance it places the unit of a random monster
 * card on it. Otherwise a non-base tile is destroyed with a 1 in 2 chance. That gives a non-base
 * tile 1/7 unit, 3/7 removed and 3/7 left empty.
 */
using System;
using System.Linq;
using UnityEngine;

public class SpawnRandomUnit : MonoBehaviour {

    public bool is_base;

    void Start() {

        if(UnityEngine.Random.Range(0,7) == 3 ) {
            
            int index = UnityEngine.Random.Range(0, CardManager.current.all_cards.Count);
            Card card = CardManager.current.all_cards.ElementAtOrDefault(index).Value;

            // A card whose image is at most 10 wide, or that is not a monster, spawns nothing, and
            // the tile is kept.
            if (card.MonsterImage.rect.width <= 10) { }
            else if (card.cardType != Card.CardType.monster) { }
            else {
                GameObject p_unit = Instantiate(MainMenuController.current.playerUnitPrefab, this.transform);
                
                p_unit.transform.localPosition = new Vector3(0, 0.5f, 0);
                // The unit id is the key at the same index as the chosen card.
                p_unit.GetComponent<PlayerUnit>().unit_id = CardManager.current.all_cards.ElementAt(index).Key;
            }

        } else if( UnityEngine.Random.Range(0, 2) == 1 && !is_base ) {
            
            Destroy(this.gameObject);
        }
    }
}
