/*
 * Shows one menu's picture as a button. Selecting it asks the core game to cook that menu, and a
 * tutorial step is let through even while play is paused.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニュー表クラス
/// </summary>
public class MenuBook : MonoBehaviour
{
    public UnityEngine.UI.Image menuImage;

    private int menuIndex;

    /// <summary>
    /// メニュー表生成
    /// </summary>
    public static MenuBook Create(int _menuIndex, Vector3 pos)
    {
        //ゲームオブジェクト作成
        string path = "Prefab/CoreGame/MenuBook";
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject obj = GameObject.Instantiate(prefab);

        //インスタンス取得
        MenuBook ret = obj.GetComponent<MenuBook>();

        // menuIndex must be set before Initiate, which builds the sprite path from it.
        ret.menuIndex = _menuIndex;


        //ゲームオブジェクトに座標次送る
        ret.gameObject.transform.position = pos;


        //初期化処理
        ret.Initiate();

        return ret;
    }

    private void Initiate()
    {
        // Four digits: menu 12 loads "Sprite/CoreGame/Menu/Menu0012".
        string path = string.Format("Sprite/CoreGame/Menu/Menu{0:0000}", menuIndex);

        menuImage.sprite = Resources.Load<Sprite>(path);
        menuImage.SetNativeSize();
    }

    /// <summary>
    /// 調理指示
    /// </summary>
    public void OnSelect()
    {
        TutorialManager tuto = TutorialManager.GetInstance();

        //チュートリアルの調理指示ステップ
        if (tuto.CurrentStep == 2 && tuto.GetTutorialPageIndex() == 204
            && YATAI.GET.COREGAME().GetStageData().GetSpotIndex() == 1)
        {
            //SEを鳴らす
            SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
            // This branch skips the pause check, so the tutorial's cooking step works while play
            // is paused.
            tuto.NextStepAfterPlayerAction();
        }
        else
        {
            //一応ポーズ中は無視する
            if (YATAI.GET.COREGAME().IsPlayPaused()) return;
            //SEを鳴らす
            SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
        }
        // Both branches reach this call; only a paused, non-tutorial press returns before it.
        YATAI.GET.COREGAME().TryCooking(menuIndex);
    }
}
