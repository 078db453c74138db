using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MenuTableJSONAtom
{
	public int index;
	public string name;			//text table keyword
	public enMenuType type;
	public int price;			//base price, before upgrades
	public float cooktime;		//base seconds, before upgrades
	public List<int> ingredientlist;	//ingredient indices (0-99) of the perfect order; empty for drinks
	public enDishEffectType effecttype;
	public int displaystage;	//the spot that must be open for the recipe menu to show this menu
}

[System.Serializable]
public class MenuTableJSON
{
	public List<MenuTableJSONAtom> menudata;
}

/// <summary>
/// Menu row holding base values; play should use GetFinalPrice and GetFinalCookTime, which add the
/// upgrade effects.
/// </summary>
public class MenuTableData
{
	private int index;
	private string nameKeyword;
	private enMenuType menuType;
	private int price;
	private float cookTime;
	private List<int> ingredientList;
	private enDishEffectType effectType;
	private int displayStage;

	private MenuTableData() { }

	public MenuTableData(MenuTableJSONAtom jsonAtom)
	{
		this.index = jsonAtom.index;
		this.nameKeyword = jsonAtom.name;
		this.menuType = jsonAtom.type;
		this.price = jsonAtom.price;
		this.cookTime = jsonAtom.cooktime;
		this.ingredientList = jsonAtom.ingredientlist;
		this.effectType = jsonAtom.effecttype;
		this.displayStage = jsonAtom.displaystage;
	}

	public int GetIndex() { return this.index; }
	public string GetName() { return this.nameKeyword; }
	public enMenuType GetMenuType() { return this.menuType; }
	/// <summary>
	/// Returns the stored list itself, so changing it changes this row for every caller.
	/// </summary>
	public List<int> GetIngredientList() { return this.ingredientList; }
	public enDishEffectType GetEffectType() { return this.effectType; }
	public int GetDisplayStageInRecipe() { return this.displayStage; }

	/// <summary>
	/// The price after upgrades: INCREASE_MENU_PRICE raises this menu's price by its percentage,
	/// e.g. 200 with 10 gives 220.
	/// </summary>
	public int GetFinalPrice()
	{
		float priceEffect = YATAI.GET.DATA().GetUpgradeEffect().GetMenuPriceEffect(this.index);
		// A negative effect lowers the price, and -100 or less gives 0 or below; nothing clamps
		// it.
		return Mathf.RoundToInt(this.price * (100f + priceEffect) * 0.01f);
	}

	/// <summary>
	/// The cooking time after upgrades, shortened by percentages: REDUCE_MENU_COOKING_TIME for
	/// every dish, REDUCE_DRINK_MAKING_TIME for its own menu, e.g. 10 s with 20 gives 8 s.
	/// </summary>
	public float GetFinalCookTime()
	{
		UpgradeEffect upgradeEffect = YATAI.GET.DATA().GetUpgradeEffect();
		float reduce = upgradeEffect.GetMenuCooktimeEffect(this.index);
		// Both reductions add up, e.g. 10 for the menu and 20 for all dishes cut a 10 s dish to 7
		// s.
		if (this.menuType == enMenuType.DISH)
		{
			reduce += upgradeEffect.dishCookTimeReduce;
		}
		// A total reduction of 100 or more gives 0 or a negative time; it is not clamped here.
		return this.cookTime * (100f - reduce) * 0.01f;
	}
}
