/*
 * Holds upgrade values as public fields, plus per-menu price and cook-time effects stored in
 * dictionaries keyed by menu index.
 */
using System.Collections.Generic;

public class UpgradeEffect {
    public int cookingPlateNumber;
    public float dishCookTimeReduce;
    public int cookingPlateLevel;
    public float guestWaitingTime;
    public int chairLevel;
    public int counterLevel;
    public int floorLevel;
    public float guestTipBonus;
    public float touchTimeBonus;
    public Dictionary<int, float> menuPriceEffect = new Dictionary<int, float>();
    public Dictionary<int, float> menuCooktimeEffect = new Dictionary<int, float>();

    public UpgradeEffect() {
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------
    public float GetMenuPriceEffect(int menuIndex) {
        // A menu with no entry reads as 0 instead of throwing a missing-key exception.
        if (!menuPriceEffect.ContainsKey(menuIndex)) {
            return 0f;
        }
        return menuPriceEffect[menuIndex];
    }

    public float GetMenuCooktimeEffect(int menuIndex) {
        if (!menuCooktimeEffect.ContainsKey(menuIndex)) {
            return 0.0f;
        }
        return menuCooktimeEffect[menuIndex];
    }
}
