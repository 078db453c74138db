using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picture and level of an upgrade, shown in the upgrade slot and the purchase popup. The prefab
/// carries the ScaleAnimation that the slot plays.
/// </summary>
public class UpgradeIcon : MonoBehaviour
{
    public Image icon;
    public Text levelText;

    private UpgradeIcon()
    {
    }

    public static UpgradeIcon Create(GameObject parent, int upgradeIndex, int upgradeLevel)
    {
        UpgradeIcon upgradeIcon = (Instantiate(Resources.Load("Prefab/MainMenu/UpgradeIcon")) as GameObject).GetComponent<UpgradeIcon>();
        upgradeIcon.transform.SetParent(parent.transform);
        upgradeIcon.transform.localPosition = Vector3.zero;
        upgradeIcon.transform.localScale = Vector3.one;

        // One picture per upgrade and level, e.g. upgrade 2 at level 3 loads "Icon02_3".
        upgradeIcon.icon.sprite = Resources.Load<Sprite>(string.Format("Sprite/MainMenu/UpgradeMenu/Icon{0:00}_{1}", upgradeIndex, upgradeLevel));
        upgradeIcon.levelText.text = string.Format("Lv.{0}", upgradeLevel);

        return upgradeIcon;
    }
}
