using UnityEngine;

/// <summary>
/// 팝업의 베이스가 되는 스크립트
/// </summary>
public class BasePopup : MonoBehaviour {
    public bool sendLogWhenAppear = false;
    public string nameForLog;

	void Awake()
	{
		// Registers every popup with the back-key handler on creation; ClosePopup removes it.
		AndroidBackKeyChecker.GetInstance().popupList.Add(this);

        // Screen logging needs both the flag and a non-empty name.
        if(sendLogWhenAppear && nameForLog != null && nameForLog.Length > 0)
            GoogleAnalyticsV4.instance.LogScreen(nameForLog);
    }

    /// <summary>
    /// 팝업 등장
    /// </summary>
    public virtual void ShowPopup()
    {
        //튜토리얼 포커스 해제
        TutorialManager.GetInstance().ResetForcusObject();
    }

    /// <summary>
    /// 팝업 삭제
    /// </summary>
    public virtual void ClosePopup()
    {
		AndroidBackKeyChecker.GetInstance().popupList.Remove(this);
		// Clears the back-key pressed flag so one press does not close several popups.
		AndroidBackKeyChecker.GetInstance ().SetBackKeyDown (false);
        //팝업 제거
        Destroy(gameObject);
        // Unloads assets that only the destroyed popup used.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// SortingOrder 설정
    /// </summary>
    /// <param name="order"></param>
    public void SetSortingOrder(int order, string sortingLayerName = null)
    {
        // Requires a Canvas on this object, otherwise the assignments below throw.
        Canvas canvas = gameObject.GetComponent<Canvas>();

        /// 레이어 네임 있으면
        if (sortingLayerName != null)
        {
            canvas.sortingLayerName = sortingLayerName;
        }

        canvas.sortingOrder = order;
    }

    /// <summary>
    /// 씬 변경
    /// </summary>
    /// <param name="sceneName"></param>
    protected void ChangeScene(string sceneName)
    {
        try
        {
            // A missing "SceneManager" object or component throws here and is only logged, so the
            // scene stays the same.
            GameObject sceneManager = GameObject.Find("SceneManager");
            sceneManager.GetComponent<SceneManager>().ChangeScene(sceneName);
        }
        catch (System.NullReferenceException e)
        {
            Debug.LogError(e.Message);
        }
    }
}
