using UnityEngine;
using UnityEngine.UI;
using YATAI;

/// <summary>
/// Shop popup with two panels: ruby buy (RubyBuySlot, store prices of ShopMenuDefine) and coin
/// buy (CoinChangeButton: choose an amount of coins, paid with rubies at COIN_PER_RUBY, with a
/// bonus from COIN_BONUS_LIMIT up).
/// </summary>
public class ShopMenu : BasePopup
{
	public GameObject		rubyBuyPanel;
	public GameObject		coinBuyPanel;
	public Transform[]		rubySlotPos;			// RubyBuySlot 位置 (3)
	public Transform[]		coinChangeButtonPos;	// CoinChangeButton 位置 (4)
	public Text				rubyAmountText;			// 所持ルビー
	public Text				coinAmountText;			// 所持コイン
	public Text				changeCoinText;			// 得るコイン(ボーナス込み)
	public Text				changeRubyText;			// 払うルビー
	public Text				changeBonusText;
	public Button			changeButton;
	public Text				closeButtonText;

	private enShopMenuState	state;
	// Coins chosen with the change buttons, before the bonus.
	private int				changeCoin;

	public static ShopMenu Create(enShopMenuState state)
	{
		ShopMenu popup = (Instantiate(Resources.Load("Prefab/MainMenu/UIShopMenu")) as GameObject).GetComponent<ShopMenu>();
		popup.state = state;
		popup.ShowPopup();
		return popup;
	}

	public override void ShowPopup()
	{
		Canvas canvas = this.gameObject.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = Camera.main;

		for (int i = 0; i < ShopMenuDefine.RUBY_AMOUNT.Length; i++)
		{
			PlaceSlot(RubyBuySlot.Create(i, this).transform, rubySlotPos[i]);
		}
		for (int i = 0; i < ShopMenuDefine.COIN_CHANGE.Length; i++)
		{
			PlaceSlot(CoinChangeButton.Create(i, this).transform, coinChangeButtonPos[i]);
		}

		Common.SetLanguageText(closeButtonText, "Close");
		ChangeState(state);

		base.ShowPopup();
	}

	public override void ClosePopup()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		StageSelectScene.GetInstance().mainMenu.UpdateResourcesAndBadges();
		base.ClosePopup();
	}

	/// <summary>
	/// タブ切り替え (enShopMenuState の値)
	/// </summary>
	public void OnClickTab(int stateIndex)
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
		ChangeState((enShopMenuState)stateIndex);
	}

	/// <summary>
	/// 購入する: buys the slot's ruby product from the store, as the premium package is bought;
	/// IAPManager adds the rubies once the receipt is accepted.
	/// </summary>
	public void OnRubyBuy(int slotIndex)
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

		if (IAPManager.GetInstance().CanPurchase() == false)
		{
			Common.ShowNetworkErrorPopup();
			return;
		}
		IAPManager.GetInstance().DoPurchase(enIAPGoodsType.RUBY_10 + slotIndex, this);
	}

	/// <summary>
	/// Adds COIN_CHANGE[slotIndex] to the chosen coins, kept between 0 and what the rubies held
	/// can pay for.
	/// </summary>
	public void OnChangeCoinButton(int slotIndex)
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

		changeCoin = Mathf.Clamp(changeCoin + ShopMenuDefine.COIN_CHANGE[slotIndex], 0, GET.DATA().GetRuby() * ShopMenuDefine.COIN_PER_RUBY);
		UpdateTexts();
	}

	/// <summary>
	/// コイン交換: pays the rubies and adds the coins with the bonus.
	/// </summary>
	public void OnChangeCoin()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

		Cost cost = new Cost();
		cost.type = enResourceType.RUBY;
		cost.amount = changeCoin / ShopMenuDefine.COIN_PER_RUBY;
		if (changeCoin <= 0 || !GET.DATA().CheckCostEnough(cost, cost.amount))
		{
			return;
		}

		// AddCoin does not save; the ruby payment after it saves both.
		GET.DATA().AddCoin(changeCoin + GetBonusCoin(), false);
		GET.DATA().PayCost(cost, cost.amount);

		changeCoin = 0;
		UpdateTexts();
		StageSelectScene.GetInstance().mainMenu.UpdateResourcesAndBadges();
	}

	private void ChangeState(enShopMenuState newState)
	{
		state = newState;
		coinBuyPanel.SetActive(state == enShopMenuState.COINBUY);
		rubyBuyPanel.SetActive(state != enShopMenuState.COINBUY);

		changeCoin = 0;
		UpdateTexts();
	}

	/// <summary>
	/// The bonus percent is that of the highest COIN_BONUS_LIMIT reached, e.g. 10% from 10,000.
	/// </summary>
	private int GetBonusCoin()
	{
		int bonus = 0;
		for (int i = 0; i < ShopMenuDefine.COIN_BONUS_LIMIT.Length; i++)
		{
			if (changeCoin >= ShopMenuDefine.COIN_BONUS_LIMIT[i])
			{
				bonus = ShopMenuDefine.COIN_BONUS[i];
			}
		}
		return changeCoin * bonus / 100;
	}

	private void UpdateTexts()
	{
		int bonusCoin = GetBonusCoin();
		rubyAmountText.text = string.Format("{0:n0}", GET.DATA().GetRuby());
		coinAmountText.text = string.Format("{0:n0}", GET.DATA().GetCoin());
		changeCoinText.text = string.Format("{0:n0}", changeCoin + bonusCoin);
		changeRubyText.text = string.Format("{0:n0}", changeCoin / ShopMenuDefine.COIN_PER_RUBY);

		changeBonusText.gameObject.SetActive(bonusCoin > 0);
		changeBonusText.text = string.Format("Bonus +{0:n0}", bonusCoin);

		changeButton.interactable = changeCoin > 0;
	}

	private void PlaceSlot(Transform slot, Transform pos)
	{
		slot.SetParent(pos);
		slot.localPosition = Vector3.zero;
		slot.localScale = Vector3.one;
	}
}
