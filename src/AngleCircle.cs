using UnityEngine;

/// <summary>
/// The ring around the selected unit; the scene holds one.
/// </summary>
public class AngleCircle : MonoBehaviour {
    private static AngleCircle current;

    void Awake() {
        current = this;
    }

    public static void showForSelectedUnit() {
        PlayerUnit unit = GameMenuController.current.selectedUnit;
        if (unit == null) {
            removeAngleCircle();
            return;
        }
        current.transform.position = unit.transform.position;
        current.gameObject.SetActive(true);
    }

    public static void removeAngleCircle() {
        current.gameObject.SetActive(false);
    }
}
