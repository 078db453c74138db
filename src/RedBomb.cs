/*
 * Creates a red bomb that inherits Bomb's pulsing DoFire and explosion unchanged. It loads its own
 * prefab and uses trick index 5, so its slow scale and score bonus come from that table entry.
 */
using UnityEngine;

public class RedBomb : Bomb {
    public RedBomb() {
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------
    public static RedBomb Create(Vector3 pos) {
        string filePath = string.Format("Prefab/CoreGame/Trick/RedBomb");
        GameObject obj = (GameObject)Instantiate(Resources.Load(filePath));
        RedBomb component = obj.GetComponent<RedBomb>();
        component.gameObject.transform.position = pos;
        component.Initialize(5);
        component.DoFire();

        return component;
    }

    public override void DoTrick() {
        base.DoTrick();
    }
}
