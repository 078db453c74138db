using UnityEngine;

/// <summary>
/// While this object exists the Android back key is turned off; the earlier setting comes back when
/// it is destroyed.
/// </summary>
public class TapBlocker : MonoBehaviour {

    private bool needKill;

    bool andBackKeyEnableOriginal = true;

    //블로커 파괴 프로세스
    public void SetKill()
    {
        // Destruction waits for the next Update instead of happening inside this call.
        needKill = true;
    }

	// Use this for initialization
    void Awake()
    {
        // Saved before disabling, so that OnDestroy restores the caller's setting instead of
        // forcing it back on.
        andBackKeyEnableOriginal = AndroidBackKeyChecker.GetInstance().GetBackKeyEnable();
        AndroidBackKeyChecker.GetInstance().SetBackKeyEnable(false);
    }
	
	// Update is called once per frame
	public void Update () 
    {
        if (needKill)
        {
            Destroy(this.gameObject);
        }
	}

    void OnDestroy()
    {
        AndroidBackKeyChecker.GetInstance().SetBackKeyEnable(andBackKeyEnableOriginal);

    }
}
