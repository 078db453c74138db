/*
 * Shows one guest's order as a speech balloon holding OrderMenu slots. Initiate binds the owner
 * and fills the slots. CheckDishReady marks each open slot READY or ORDERED against the finished
 * dishes, and FadeServedMenu marks one slot SERVED. As a tappable object, the balloon is
 * highlighted only when a tap could serve something. Releasing the tap either hands over the held
 * dish or asks the game to serve ready dishes to the owner.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

/// <summary>
/// 注文吹き出しクラス
/// </summary>
public class OrderBalloon : MonoBehaviour, ITappableObject
{
    /// <summary>吹き出しの画像へのポインタ</summary>
    public SpriteRenderer balloonImage;

    /// <summary>注文品へのポインタ</summary>
    public OrderMenu[] orderMenu;

    /// <summary>この注文の注文者</summary>
    private Guest owner;


    //以下、新規追加分
    //isSelected=trueだったら、注文吹き出しがハンドルを握ってる料理の注文先であるか、
    //タッチしても料理を渡さずに半自動で出す料理がある場合である
    private bool selected = false;


    /// <summary>
    /// 注文の初期化
    /// </summary>
    /// <param name="orderList">注文リスト</param>
    /// <param name="_owner">注文者</param>
    public void Initiate(List<int> orderList, Guest _owner)
    {
        owner = _owner;

        int index = 0;
        foreach (int menuIndex in orderList)
        {
            // Slots fill in list order. orderList must not hold more entries than orderMenu has
            // slots, and slots past its end are left as they were.
            orderMenu[index].Initiate(menuIndex);
            index++;
        }
    }

    /// <summary>
    /// 完成リストとの比較処理
    /// </summary>
    /// <param name="readyDishList">引数：完成リスト</param>
    public void CheckDishReady(List<Dish> readyDishList)
    {

        foreach (OrderMenu menu in orderMenu)
        {

            // SERVED and COMMING slots are left alone; only open orders are re-evaluated.
            if (menu.GetState() == enOrderMenuState.SERVED)
            {
                continue;
            }

            if (menu.GetState() == enOrderMenuState.COMMING)
            {
                continue;
            }

            bool bReady = false;

            foreach (Dish dish in readyDishList)
            {
                // Matching is by menu index only, so one ready dish can mark several slots with
                // that index READY.
                if (menu.GetMenuIndex() == dish.GetMenuIndex())
                {
                    menu.ChangeState(enOrderMenuState.READY);
                    bReady = true;
                    break;
                }
            }

            if (!bReady)
            {

                menu.ChangeState(enOrderMenuState.ORDERED);
            }
        }
    }

    /// <summary>
    /// 指定のメニューを完了状態にする（提供中）
    /// </summary>
    /// <param name="dishIndex"></param>
    public void FadeServedMenu(int dishIndex)
    {
        foreach (OrderMenu menu in orderMenu)
        {
            // Only the first unserved matching slot changes, so two orders of the same menu are
            // served one at a time.
            if (menu.GetMenuIndex() == dishIndex && menu.GetState() != enOrderMenuState.SERVED)
            {
                menu.ChangeState(enOrderMenuState.SERVED);
                break;
            }
        }
    }

    /// <summary>
    /// 出現時アニメーション開始
    /// </summary>
    public void StartShowAnimation()
    {
        transform.localScale = Vector3.zero;
        Sequence seq = DOTween.Sequence();

        // owner must already be set by Initiate. Its OnCompleteBalloonAnimation runs once the 0.5
        // s elastic pop ends.
        seq.Append(transform.DOScale(1f, 0.5f).SetEase(Ease.OutElastic, 1.2f)
            .OnComplete(owner.OnCompleteBalloonAnimation));
    }

    /// <summary>
    /// 注文吹き出しタッチ時の処理(新規追加分)
    /// 需要エラーチェック
    /// </summary>
    /// <param name="hand">hand</param>
    /// <returns>タッチ成功ならばtrue</returns>
    bool ITappableObject.OnTapOver(Hand hand)
    {

        //受付中のみ反応する
        if (YATAI.GET.COREGAME().IsGatheringState())
        {
            // Taps get no response while the game is in the gathering state.
            return false;
        }

        //料理持ってる場合は料理の注文と吹き出しのエラーを確認する
        if (YATAI.GET.COREGAME().GetHand().GetState() == enHandState.GRAP_DISH)
        {
            bool orderOk = false;
            foreach (OrderMenu menu in orderMenu)
            {
                // Any slot with the held dish's menu counts, whatever that slot's state.
                if (menu.GetMenuIndex() == YATAI.GET.COREGAME().GetHand().GetDish().GetMenuIndex())
                {
                    orderOk = true;
                    break;
                }
            }

            //このお客の料理の注文が無い場合はハイライトしない
            if (!orderOk)
            {
                return false;
            }
        }
        else
        {
            //完成の注文品がない場合は反応しない
            bool hasReady = false;
            foreach (OrderMenu menu in orderMenu)
            {
                // Without a dish in hand, at least one slot must be READY for the balloon to
                // react.
                if (menu.GetState() == enOrderMenuState.READY)
                {
                    hasReady = true;
                    break;
                }
            }
            if (!hasReady)
            {
                return false;
            }
        }

        SetSelected(true);

        return true;
    }



    void ITappableObject.OnTapExit()
    {
        //注文吹き出しのハイライトを消す
        SetSelected(false);
    }

    /// <summary>
    /// 出前する処理
    /// 必要エラーチェック
    /// </summary>
    void ITappableObject.OnTappedUp()
    {
        if (YATAI.GET.COREGAME().IsGatheringState())
        {
            return;
        }

        //効果音鳴らす
        SoundManager.GetInstance().PlaySE(UISEIndex.Order, BGMMode.KeepPlaying);
        //料理を持ってる場合は客に料理を渡す
        if (YATAI.GET.COREGAME().GetHand().GetState() == enHandState.GRAP_DISH)
        {
            // The dish goes to the balloon's owner; the hand decides what happens to it from
            // there.
            YATAI.GET.COREGAME().GetHand().ServeDish(owner);
        }
        else
        {
            //自動出前
            YATAI.GET.COREGAME().DoAutoServeToGuest(owner);
        }

        //念のためハイライトを消す
        SetSelected(false);
    }

    /// <summary>
    /// 外部から注文の選択ステートを制御するメソッド
    /// </summary>
    /// <param name="flag">指定したい選択ステート</param>
    /// <returns>実施に選択に成功したかどうか</returns>
    public bool SetSelected(bool flag)
    {
        //何もしなくていいパターンの判定
        if (selected == flag) return true;

        // Always returns true. A repeated flag changes nothing, and with no balloonImage only the
        // flag changes; selected tints light green.
        selected = flag;

        //挙動定義部分
        Color color = selected ? new Color(0.5f, 1f, 0.5f, 1) : Color.white;

        if (balloonImage != null)
        {
            balloonImage.color = color;
        }

        return true;
    }
}
