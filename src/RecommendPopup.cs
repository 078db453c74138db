/*
 * Shows one recommended game in a popup. Create stores the game data and calls ShowPopup.
 * ShowPopup scales the content in, builds a MoreGameSlot marked as recommended, and logs the view
 * to both analytics senders. ClosePopup scales the content back out and then runs the base close.
 */
using UnityEngine;
using DG.Tweening;

public class RecommendPopup : BasePopup{
    public GameObject contentParent;

    private MoreGameListData recommendData;

    /// <summary>
    /// Blocks ClosePopup until the 0.25-second opening tween completes.
    /// </summary>
    private bool isPopupMoving = false;

    private RecommendPopup() { }

    public static RecommendPopup Create(MoreGameListData data){
        GameObject go = GameObject.Instantiate(Resources.Load("Prefab/StageSelectScene/RecommendPopup")) as GameObject;
        RecommendPopup rp = go.GetComponent<RecommendPopup>();
        rp.SetSortingOrder(10, "PopupUI");
        // Must be set before ShowPopup, which builds the slot from this data.
        rp.recommendData = data;
        rp.ShowPopup();
        return rp;
    }

    public override void ShowPopup(){
        Canvas canvas = gameObject.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;

        isPopupMoving = true;
        this.contentParent.transform.localScale = Vector3.zero;
        DG.Tweening.Sequence ani = DG.Tweening.DOTween.Sequence();
        ani.Append(this.contentParent.transform.DOScale(1.0f, 0.25f).SetEase(DG.Tweening.Ease.OutBack, 1.15f));
        ani.OnComplete(()=>{
            this.isPopupMoving = false;
        });

        base.ShowPopup();

        MoreGameSlot slot = MoreGameSlot.Create(recommendData, this.contentParent);
        slot.SetRecommend();
        // Offsets the slot inside the content parent after it is created.
        slot.transform.localPosition = new Vector2(-4f, -43f);

        LogSender.GALogMoreGame(enMoreGameTarget.RECOMMEND_BUTTON, recommendData.GetAppId(), slot.GetData().IsOnlineData(), true);
        LogSender.AFLogMoreGame(enMoreGameTarget.RECOMMEND_BUTTON, recommendData.GetAppId(), slot.GetData().IsOnlineData(), true);
    }

    public override void ClosePopup(){
        if(this.isPopupMoving == true)
            return;
        SoundManager.GetInstance().PlaySE(UISEIndex.Button);
        DG.Tweening.Sequence ani = DG.Tweening.DOTween.Sequence();
        ani.Append(this.contentParent.transform.DOScale(0.0f, 0.25f).SetEase(DG.Tweening.Ease.InBack, 1.15f));
        ani.AppendCallback(()=>{
            base.ClosePopup();
        });
    }
}
