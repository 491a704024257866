/*
 * Carries two Vector2 values, attacker and attacked; GameSocket sends them as the line's JSON
 * fields.
 */
using UnityEngine;

public class AttackUnitPacket : Packet {
    public Vector2 attacker;
    public Vector2 attacked;

    public AttackUnitPacket(Vector2 attacker, Vector2 attacked) {
        this.attacker = attacker;
        this.attacked = attacked;
    }
}
