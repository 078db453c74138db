/*
 * Handles the Android back key, which Unity reports as Escape, once per frame through a lazily
 * created singleton. Each press closes the last popup in popupList or, when that list is empty,
 * passes the press to sceneManager. Both fields are public for other code to fill and assign.
 * SetBackKeyEnable can stop handling altogether.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidBackKeyChecker : MonoBehaviour {

	private static AndroidBackKeyChecker __instance = null;

    [HideInInspector]
    public SceneManager             sceneManager;

    private bool                    onBackKeyDown = false;

    private bool backKeyEnable = true;
    
    [HideInInspector]
    public List<BasePopup>          popupList = new List<BasePopup>();

	public static AndroidBackKeyChecker GetInstance()
	{
		if(__instance == null)
		{
			// An existing component in the scene is reused first. A new GameObject is created only
			// when none is found, and DontDestroyOnLoad keeps it alive across scene loads.
			__instance = FindObjectOfType(typeof(AndroidBackKeyChecker)) as AndroidBackKeyChecker;
			if(__instance == null)
			{
                GameObject container = new GameObject("AndroidBackKeyChecker");
                DontDestroyOnLoad(container);
                __instance = container.AddComponent<AndroidBackKeyChecker>();
			}
		}
		return __instance;
	}
    /// <summary>
    /// 안드로이드 백키 인식여부 반환
    /// </summary>
    /// <returns>인식여부</returns>
    public bool GetBackKeyEnable()
    {
        return backKeyEnable;
    }
    /// <summary>
    /// 안드로이드 백키 인식여부 설정
    /// </summary>
    /// <param name="flag">인식여부</param>
    public void SetBackKeyEnable(bool flag)
    {
        backKeyEnable = flag;
    }

    void Update()
    {
        if (!backKeyEnable)
            return;
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Presses are ignored while the tutorial reports its UI parts as visible.
                // Otherwise a button sound plays before the press is dispatched.
                if(!TutorialManager.GetInstance().GetUIPartsVisibility())
                {
                    SoundManager.GetInstance().PlaySE(UISEIndex.Button);
                    if (popupList.Count > 0)
                    {
                        // The last element counts as the topmost popup, so each press closes one
                        // popup. The list itself is not changed here.
                        BasePopup bp = popupList[popupList.Count-1];
                        bp.ClosePopup();
                    }
                    else if (sceneManager != null)
                    {
                        sceneManager.OnAndroidBackKeyDown();
                    }   
                }
            }
        }
    }

    public bool GetBackKeyDown()
    {
        return onBackKeyDown;
    }

    public void SetBackKeyDown(bool value)
    {
        onBackKeyDown = value;
    }
}
