/*
 * Single fight preview panel, reached through FightInfo.current; any later instance destroys
 * itself in Start. setValues fills the two sprites and stat labels, and show and hide toggle every
 * child. prepareFight stores both positions and reveals the attack button. doFight records the
 * target on the attacking unit, sends an AttackUnitPacket, removes the angle circle and hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FightInfo : MonoBehaviour
{
    public Image attacker_image;
    public Text attacker_attack;
    public Image attacked_image;
    public Text attacked_defense;
    public Button attack_button;
    private bool display = false;

    public static FightInfo current;

    public Vector2 attacker = Vector2.zero;
    public Vector2 attacked = Vector2.zero;
    

    // Start is called before the first frame update
    void Start()
    {
        if (current != null)
        {
            Destroy(gameObject);
            return;
        }

        current = this;
        update();
    }

    public void setValues (int attacker_attack, Sprite attacker_image, int attacked_defense, Sprite attacked_image) {
        this.attacker_attack.text = attacker_attack + "";
        this.attacked_defense.text = attacked_defense + "";

        this.attacker_image.sprite = attacker_image;
        this.attacked_image.sprite = attacked_image;
    }

    public void show () {
        display = true;
        update();
    }

    public void hide () {
        display = false;
        update();
    }

    public void update () {
        // The button is also a child, so this loop turns it on with the panel; the
        // SetActive(false) below must come after the loop to keep it hidden.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(display);
        }

        // The attack button stays hidden until prepareFight shows it.
        attack_button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the positions for doFight and shows the attack button that starts it.
    /// </summary>
    public void prepareFight (Vector2 attacker, Vector2 attacked) {
        this.attacker = attacker;
        this.attacked = attacked;
        attack_button.gameObject.SetActive(true);
    }

    public void doFight () {
        // If no unit stands at the attacking position, the packet is still sent.
        PlayerUnit unit = PlayerUnit.getByPos(attacker);
        if (unit != null)
        {
            unit.already_attacked.Add(attacked);
        }
        
        NetworkController.current.gamesocket.Send(new AttackUnitPacket(attacker, attacked));

        AngleCircle.removeAngleCircle();
        hide();
    }
}
