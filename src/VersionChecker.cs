using System;
using UnityEngine;

//---------------------------------------------------
//! @brief アプリのバージョンチェックを行うシングルトンクラス
//---------------------------------------------------
public class VersionChecker : MonoBehaviour
{
	private static VersionChecker __instance = null;

	//! バージョンチェックを通過したときに呼ぶ
	private Action passedCallback;

	/// <summary>
	/// The server's answer to VersionTester's query: whether this version may still be played,
	/// and the newest version in the store ("" offers nothing), e.g. {"accepted":true,"latestVersion":"1.6.1"}.
	/// </summary>
	[Serializable]
	public class VersionCheckResultJSON
	{
		public bool accepted = true;
		public string latestVersion = string.Empty;
	}

	public static VersionChecker GetInstance()
	{
		if (__instance == null)
		{
			__instance = FindObjectOfType(typeof(VersionChecker)) as VersionChecker;

			if (__instance == null)
			{
				GameObject gameObj = new GameObject("VersionChecker");
				DontDestroyOnLoad(gameObj);
				gameObj.layer = LayerMask.NameToLayer("Ignore Raycast");
				__instance = gameObj.AddComponent<VersionChecker>();
			}
		}

		return __instance;
	}

	//! @brief バージョンをチェックし、プレイ可能なら callback を呼ぶ
	public void CheckVersion(Action callback)
	{
		passedCallback = callback;

		VersionTester tester = new VersionTester(GetVersionCheckURL(), SucceedVersionCheck, FailedVersionCheck);
		StartCoroutine(tester.Test(YATAI.Common.GetOSType().ToString(), YATAI.Common.APP_VERSION));
	}

	private void SucceedVersionCheck(WWW www)
	{
		Debug.Log("Version check : " + www.text);
		VersionCheckResultJSON result = JsonUtility.FromJson<VersionCheckResultJSON>(www.text);

		// This version may no longer be played: the popup only leads to the store and comes back.
		if (!result.accepted)
		{
			ShowForceUpdatePopup();
			return;
		}

		// A newer version the player has not yet declined is offered once; "later" remembers it.
		if (result.latestVersion != string.Empty
			&& new Version(result.latestVersion) > new Version(YATAI.Common.APP_VERSION)
			&& result.latestVersion != YATAI.GET.DATA().GetSaveData().GetSkipAppVersion())
		{
			string latestVersion = result.latestVersion;
			string[] buttonText = { YATAI.GET.TABLE().GetText("CommonPositive"), YATAI.GET.TABLE().GetText("CommonNegative") };
			Action[] callbacks = {
				() => {
					OpenStore();
					Passed();
				},
				() => {
					YATAI.GET.DATA().GetSaveData().SetSkipAppVersion(latestVersion);
					YATAI.GET.DATA().SaveSaveData();
					Passed();
				}
			};
			CommonPopup.Create(YATAI.GET.TABLE().GetText("UpdateAvailable"), buttonText, callbacks, "PopupUI", 40);
			AndroidBackKeyChecker.GetInstance().SetBackKeyEnable(false);
			return;
		}

		Passed();
	}

	//! 通信できないときはそのまま進める(オフラインでも遊べるように)
	private void FailedVersionCheck(WWW www)
	{
		Debug.Log("Version check failed : " + www.url + " : " + www.error);
		Passed();
	}

	private void ShowForceUpdatePopup()
	{
		string[] buttonText = { YATAI.GET.TABLE().GetText("CommonConfirm") };
		Action[] callbacks = {
			() => {
				OpenStore();
				ShowForceUpdatePopup();
			}
		};
		CommonPopup.Create(YATAI.GET.TABLE().GetText("UpdateRequired"), buttonText, callbacks, "PopupUI", 40);
		AndroidBackKeyChecker.GetInstance().SetBackKeyEnable(false);
	}

	// The back key is off while a version popup waits for the player's answer; it works again once the check is passed.
	private void Passed()
	{
		AndroidBackKeyChecker.GetInstance().SetBackKeyEnable(true);
		if (passedCallback != null)
		{
			passedCallback();
		}
	}

	private void OpenStore()
	{
		string url = YATAI.Common.GetOSType() == YATAI.enOSType.IOS ? STORE_URL_IOS + YATAI.Common.IOS_APP_ID : STORE_URL_AOS + YATAI.Common.ANDROID_APP_ID;
		Application.OpenURL(url);
	}

	//! @brief バージョンチェックのURLを取得
	private string GetVersionCheckURL()
	{
		return YATAI.Common.IS_DEBUG_BUILD ? VERSIONCHECK_URL_DEVELOP : VERSIONCHECK_URL_RELEASE;
	}

	//---------------------------------------
	// URL
	//---------------------------------------
	private const string VERSIONCHECK_URL_RELEASE = "https://live.gamebackend.example/appversion";
	private const string VERSIONCHECK_URL_DEVELOP = "https://dev.gamebackend.example/appversion";

	private const string STORE_URL_AOS = "https://play.google.com/store/apps/details?id=";
	private const string STORE_URL_IOS = "https://itunes.apple.com/app/id";
}
