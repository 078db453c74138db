using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Cross promotion: the more-games list (more-games menu and recommend button) and the in-house
/// ads (interstitials at "gateopen" and "stageclear"). Both lists come from the game server; until
/// a list has arrived the moregamelist table stands in for it (offline data). Icons and images
/// are downloaded once and kept by MoreGameListData.GetCacheIndex().
/// </summary>
public class MoreGameManager : MonoBehaviour
{
	// The recommend button comes back after this many stage plays.
	private const int RECOMMEND_APPEAR_COUNT = 5;

	private static MoreGameManager __instance = null;

	// Server lists; null until they arrive.
	private List<MoreGameListData> moreGameList = null;
	private List<MoreGameListData> inHouseAdsList = null;

	private MoreGameListData recommendGameData = null;
	private int recommendAppearCount = 0;

	private Dictionary<int, Texture> iconCache = new Dictionary<int, Texture>();
	private Dictionary<int, Texture> imageCache = new Dictionary<int, Texture>();

	public static MoreGameManager GetInstance()
	{
		if (__instance == null)
		{
			__instance = FindObjectOfType(typeof(MoreGameManager)) as MoreGameManager;

			if (__instance == null)
			{
				GameObject gameObj = new GameObject("MoreGameManager");
				DontDestroyOnLoad(gameObj);
				__instance = gameObj.AddComponent<MoreGameManager>();
			}
		}

		return __instance;
	}

	//---------------------------------------
	// Lists
	//---------------------------------------
	public List<MoreGameListData> GetMoreGameList()
	{
		return moreGameList ?? GetTableList("moregame");
	}

	public void GetMoreGameListFromServer()
	{
		if (moreGameList == null)
		{
			StartCoroutine(RequestList("moregame", list => moreGameList = list));
		}
	}

	public void GetInHouseAdsListFromServer()
	{
		if (inHouseAdsList == null)
		{
			StartCoroutine(RequestList("inhouseads", list => inHouseAdsList = list));
		}
	}

	/// <summary>
	/// Picks an in-house ad for the place ("gateopen", "stageclear") after the given gate or spot,
	/// or null. An ad names its place in link_text and the gate or spot in index.
	/// </summary>
	public MoreGameListData CheckInHouseAds(string place, int index)
	{
		List<MoreGameListData> candidates = new List<MoreGameListData>();
		foreach (MoreGameListData data in inHouseAdsList ?? GetTableList("inhouseads"))
		{
			if (place.Equals(data.GetLinkText()) && data.GetIndex() == index)
			{
				candidates.Add(data);
			}
		}

		if (candidates.Count == 0)
		{
			return null;
		}
		return candidates[UnityEngine.Random.Range(0, candidates.Count)];
	}

	//---------------------------------------
	// Recommend
	//---------------------------------------
	/// <summary>
	/// Once the count has run out, draws the game the recommend button shows and returns true.
	/// </summary>
	public bool CheckAndMakeRecommendGameData()
	{
		recommendGameData = null;
		List<MoreGameListData> list = GetMoreGameList();
		if (recommendAppearCount > 0 || list.Count == 0)
		{
			return false;
		}

		recommendGameData = list[UnityEngine.Random.Range(0, list.Count)];
		return true;
	}

	public MoreGameListData GetRecommendGameData()
	{
		return recommendGameData;
	}

	public void ResetRecommendAppearCount()
	{
		recommendAppearCount = RECOMMEND_APPEAR_COUNT;
	}

	/// <summary>
	/// 1プレイごとに呼ぶ
	/// </summary>
	public void DecreaseRecommendAppearCount()
	{
		recommendAppearCount--;
	}

	//---------------------------------------
	// Install confirm
	//---------------------------------------
	/// <summary>
	/// Tells the server once that this app is installed; the flag is saved after it answers.
	/// </summary>
	public void SendInstallConfirm()
	{
		if (!YATAI.GET.DATA().GetSaveData().GetInstallConfirm())
		{
			StartCoroutine(RequestInstallConfirm());
		}
	}

	private IEnumerator RequestInstallConfirm()
	{
		string appId = (YATAI.Common.GetOSType() == YATAI.enOSType.IOS) ? YATAI.Common.COOK_IOS_APP_ID : YATAI.Common.COOK_ANDROID_APP_ID;
		WWW www = new WWW(MakeRequestURL("install") + "&app_id=" + appId);

		yield return www;
		if (www.error == null)
		{
			YATAI.GET.DATA().GetSaveData().SetInstallConfirm(true);
			YATAI.GET.DATA().SaveSaveData();
		}
		else
		{
			Debug.Log("Failed to send install confirm : " + www.error);
		}
	}

	//---------------------------------------
	// Icons and images
	//---------------------------------------
	public bool CheckMoreGameIconDownloaded(MoreGameListData data)
	{
		return iconCache.ContainsKey(data.GetCacheIndex());
	}

	public Texture GetMoreGameIcon(MoreGameListData data)
	{
		return iconCache[data.GetCacheIndex()];
	}

	/// <summary>
	/// onDone runs only when the icon has arrived.
	/// </summary>
	public void DownloadMoreGameIcon(MoreGameListData data, System.Action onDone)
	{
		StartCoroutine(Download(data.GetIconUrl(), iconCache, data.GetCacheIndex(), onDone));
	}

	public bool CheckInHouseAdsImageDownloaded(MoreGameListData data)
	{
		return imageCache.ContainsKey(data.GetCacheIndex());
	}

	public Texture GetInHouseAdsImage(MoreGameListData data)
	{
		return imageCache[data.GetCacheIndex()];
	}

	/// <summary>
	/// Downloads the image (or the movie's thumbnail). False when the data has no image URL;
	/// onDone runs only when the image has arrived.
	/// </summary>
	public bool DownloadInHouseAdsImage(MoreGameListData data, System.Action onDone)
	{
		string url = data.GetImageUrl();
		if (string.IsNullOrEmpty(url))
		{
			return false;
		}

		StartCoroutine(Download(url, imageCache, data.GetCacheIndex(), onDone));
		return true;
	}

	//---------------------------------------
	// Server
	//---------------------------------------
	// The table's rows of one kind (material_category, as in the server's lists): "moregame" or "inhouseads".
	private List<MoreGameListData> GetTableList(string category)
	{
		return new List<MoreGameListData>(YATAI.GET.TABLE().GetMoreGameTable().Values.Where(data => data.GetMaterialCategory() == category));
	}

	private IEnumerator RequestList(string type, System.Action<List<MoreGameListData>> onReceived)
	{
		// Offline the table keeps standing in.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield break;
		}

		WWW www = new WWW(MakeRequestURL(type));

		yield return www;
		if (www.error != null)
		{
			Debug.Log("Failed to get " + type + " list : " + www.error);
			yield break;
		}

		List<MoreGameListData> list = new List<MoreGameListData>();
		foreach (MoreGameListJSONAtom atom in JsonUtility.FromJson<MoreGameListJSON>(www.text).content_list)
		{
			list.Add(new MoreGameListData(atom, true));
		}
		onReceived(list);
	}

	private IEnumerator Download(string url, Dictionary<int, Texture> cache, int cacheIndex, System.Action onDone)
	{
		WWW www = new WWW(url);

		yield return www;
		if (www.error != null)
		{
			Debug.Log("Failed to download " + url + " : " + www.error);
			yield break;
		}

		cache[cacheIndex] = www.texture;
		if (onDone != null)
		{
			onDone();
		}
	}

	/// <summary>
	/// e.g. https://live.gamebackend.example/v1-6-1-moregame?type=moregame&amp;os=aos
	/// </summary>
	private string MakeRequestURL(string type)
	{
		string url = YATAI.Common.IS_DEBUG_BUILD ? MOREGAME_URL_DEVELOP : MOREGAME_URL_RELEASE;
		string os = (YATAI.Common.GetOSType() == YATAI.enOSType.IOS) ? "ios" : "aos";

		return string.Format(url, YATAI.Common.APP_VERSION.Replace('.', '-')) + "?type=" + type + "&os=" + os;
	}

	private const string MOREGAME_URL_RELEASE = "https://live.gamebackend.example/v{0}-moregame";
	private const string MOREGAME_URL_DEVELOP = "https://dev.gamebackend.example/v{0}-moregame";
}
