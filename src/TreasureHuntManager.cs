using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Treasure cats on the stage map. Each time the map is shown one cat of the treasurecat table may
/// sit on a random TreasureSpot (a cat's ratio is its chance to be the one). Tapping it pays its
/// reward at once; an ad cat (AD_EGG / AD_COIN) shows the box ad instead, and AdsManager pays the
/// cat's reward when the ad has been watched.
/// </summary>
public class TreasureHuntManager : MonoBehaviour
{
	private static TreasureHuntManager __instance = null;

	private GameObject catObject;
	private int catIndex;

	public static TreasureHuntManager GetInstance()
	{
		if (__instance == null)
		{
			__instance = FindObjectOfType(typeof(TreasureHuntManager)) as TreasureHuntManager;

			if (__instance == null)
			{
				GameObject gameObj = new GameObject("TreasureHuntManager");
				DontDestroyOnLoad(gameObj);
				__instance = gameObj.AddComponent<TreasureHuntManager>();
			}
		}

		return __instance;
	}

	/// <summary>
	/// ステージ選択画面に入った時: draws a cat and puts it on a treasure spot.
	/// </summary>
	public void EnterShowingScene()
	{
		TreasureCatTableData cat = DrawCat();
		if (cat == null)
		{
			return;
		}

		catIndex = cat.GetIndex();
		List<int> spots = new List<int>(StageSelectScene.GetInstance().GetTreasurePosList().Keys);
		GameObject spot = StageSelectScene.GetInstance().GetTreasurePosObject(spots[UnityEngine.Random.Range(0, spots.Count)]);

		catObject = Instantiate(Resources.Load("Prefab/StageSelectScene/TreasureCat")) as GameObject;
		catObject.transform.SetParent(spot.transform);
		catObject.transform.localPosition = Vector3.zero;
		catObject.transform.localScale = Vector3.one;
		catObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(string.Format("Sprite/StageSelectScene/TreasureCat/TreasureCat{0:00}", cat.GetImageIndex()));
		catObject.GetComponent<Button>().onClick.AddListener(OnTapCat);
	}

	/// <summary>
	/// ステージ選択画面を出る時: the cat leaves.
	/// </summary>
	public void ExitShowingScene()
	{
		if (catObject != null)
		{
			Destroy(catObject);
		}
		catObject = null;
	}

	/// <summary>
	/// A random draw over the ratios in table order; what is left above their sum means no cat.
	/// </summary>
	private TreasureCatTableData DrawCat()
	{
		float draw = UnityEngine.Random.Range(0f, 1f);
		foreach (TreasureCatTableData cat in YATAI.GET.TABLE().GetTreasureCatTable().Values)
		{
			draw -= cat.GetRatio();
			if (draw < 0f)
			{
				return cat;
			}
		}
		return null;
	}

	private void OnTapCat()
	{
		SoundManager.GetInstance().PlaySE(UISEIndex.Button);

		TreasureCatTableData cat = YATAI.GET.TABLE().GetTreasureCatData(catIndex);
		YATAI.Reward reward = new YATAI.Reward(YATAI.enRewardType.RESOURCE, (int)cat.GetRewardType(), cat.GetRewardAmount());

		if (cat.GetAdType() == enCatAdType.NONE)
		{
			ResourceGetEffect.CreateEffect(Vector3.zero, reward, catObject.transform.parent.gameObject, 0.65f).SetSortingOrder(40, "GatheringScreen");
			YATAI.GET.DATA().GetReward(reward);
			// GetReward does not save coins.
			YATAI.GET.DATA().SaveSaveData();
			OnCatDone();
		}
		else
		{
			if (!AdsManager.GetInstance().CanRequestAds())
			{
				YATAI.Common.ShowNetworkErrorPopup();
				return;
			}
			// The cat leaves when the ad ends, watched or not, so one cat pays at most once.
			enAdsUnit unit = (cat.GetAdType() == enCatAdType.AD_EGG) ? enAdsUnit.EGGBOX : enAdsUnit.COINBOX;
			AdsManager.GetInstance().RequestAd(unit, OnCatDone, catIndex);
		}

		LogSender.GALogGetCat(cat.GetAdType(), catIndex, reward.amount);
		LogSender.AFLogTreasureCat(catIndex, cat.GetAdType(), reward);
	}

	private void OnCatDone()
	{
		ExitShowingScene();
		StageSelectScene.GetInstance().mainMenu.UpdateResourcesAndBadges();
	}
}
