/*
 * Drives one ingredient that flies across the play area until the hand grabs it, then travels to a
 * dish and is destroyed. Create loads a prefab by index and initialises it. ChangeState switches
 * between FLYING, CATCHED, MOVE and DESTROY, killing running tweens and resetting scale and colour
 * before each state's own setup. A tap through OnTapOver sticks the ingredient to the hand and
 * catches it. DoFire relaunches it and drops any dish link, and MoveToDish sends it to its dish,
 * which then recalculates its cook rank. Launch directions come from a pool in IngredientDefines
 * that every ingredient shares.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 食材クラス
/// </summary>
public class Ingredient : FlyingObject,ITappableObject
{
    /// <summary>食材のインデックス</summary>
    int ingIndex;

    SpriteRenderer spriteRenderer;

    /// <summary>現在のステート</summary>
    private enIngredientState curState;

    /// <summary>付加されている料理</summary>

    private Dish dish = null;

    /// <summary>衝突判定</summary>
    private Collider2D collider2d = null;

    public int GetIndex()
    {
        return ingIndex;
    }

    public Dish GetDish()
    {
        return dish;
    }

    public void SetDish(Dish _dish)
    {
        dish = _dish;
    }

    public static Ingredient Create(int _index, Vector3 pos)
    {
        //ゲームオブジェクト作成
        string path = string.Format("Prefab/CoreGame/Ingredient/Ingredient{0:000}", _index);
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject obj = GameObject.Instantiate(prefab);

        //メインクラス取得
        Ingredient ret = obj.GetComponent<Ingredient>();

        //ゲームオブジェクトに座標次送る
        ret.gameObject.transform.position = pos;

        //初期化処理
        ret.Initialize(_index);

        return ret;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_index">食材のインデックス</param>
    private void Initialize(int _index)
    {
        ingIndex = _index;
        dish = null;
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        collider2d = gameObject.GetComponent<Collider2D>();
        // Ingredients start at the slow time scale; each trick handled in DoPostProcessTrick
        // raises it to 1.
        timeScale = PlayDefine.INGREDIENT_SLOW_SCALE;
    }

    /// <summary>
    /// ステート変更（外部から読んではだめ）
    /// </summary>
    /// <param name="newState">新ステート</param>
    public void ChangeState(enIngredientState newState)
    {
        // Re-entering the current state does nothing, so its tweens and effects are not restarted.
        if (curState == newState)
        {
            return;
        }

        curState = newState;

        // Killing tweens here ends the looped shake from CATCHED and any looped trick tweens,
        // which would otherwise keep running.
        transform.DOKill();
        spriteRenderer.DOKill();

        transform.localScale = Vector3.one;
        spriteRenderer.color = Color.white;

        switch (curState)
        {
            case enIngredientState.FLYING:
                CHangeStateFLYING();
                break;
            case enIngredientState.CATCHED:
                ChangeStateCATCHED();
                break;
            case enIngredientState.MOVE:
                ChangeStateMOVE();
                break;
            case enIngredientState.DESTROY:
                ChangeStateDESTROY();
                break;
        }
    }

    /// <summary>
    /// 飛んでいる状態
    /// </summary>
    public void CHangeStateFLYING()
    {
        dish = null;
        collider2d.enabled = true;
        transform.localScale = Vector3.one;
        spriteRenderer.color = Color.white;

    }

    /// <summary>
    /// 添えられている状態
    /// </summary>
    public void ChangeStateCATCHED()
    {
        collider2d.enabled = false;
        Stop();

        //添えられたエフェクト
        var effect = GameObject.Instantiate<Ingredient>(this, this.transform.position, this.transform.rotation);
        effect.Stop();
        effect.transform.DOScale(3, 0.1f);
        effect.GetComponent<SpriteRenderer>().DOFade(0.0f, 0.1f).OnComplete(() => { Destroy(effect.gameObject); });

        spriteRenderer.color = Color.white;
        gameObject.transform.localScale = Vector3.one;
        // This shake loops forever; the next ChangeState kills it.
        gameObject.transform.DOShakePosition(0.5f, 0.05f, 10, 90, false, true).SetLoops(-1);
        YATAI.GET.COREGAME().GetHand().AddToGrabbedList(this);

        //バフ効果によるボーナスコイン
        int bonus = YATAI.GET.COREGAME().buffEffectManager.GetIngredientScoreBonus(ingIndex);
        // Bonus coins are granted once per catch, since CATCHED cannot be re-entered directly. A
        // bonus of zero gives nothing.
        if(bonus>0){
            CoinGetEffect.CreateEffect(transform.position, bonus, 0f);
            YATAI.GET.COREGAME().AddScore(bonus, true);
        }

    }

    /// <summary>
    /// 投げられた状態
    /// </summary>
    public void ChangeStateMOVE()
    {
        collider2d.enabled = false;

        Stop();
        spriteRenderer.color = Color.white;
        gameObject.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 破棄される状態
    /// </summary>
    public void ChangeStateDESTROY()
    {
        collider2d.enabled = false;

        Stop();
        spriteRenderer.color = Color.white;
        gameObject.transform.localScale = Vector3.one;

        Sequence seq = DOTween.Sequence();
        seq.Append(gameObject.transform.DORotate(new Vector3(0, 0, 3000), 0.5f, RotateMode.WorldAxisAdd));

        seq.Insert(0.0f, gameObject.transform.DOScale(0, 0.5f));
        seq.Insert(0.0f, spriteRenderer.DOFade(0.0f, 0.5f));
        seq.AppendCallback(() =>
        {
            Destroy(gameObject);
        });

    }

    /// <summary>
    /// 発射
    /// </summary>
    public void DoFire(float xForce = -999, float yForce = -999, float gravity = -999)
    {
        //料理が設定されている場合は捨てる(料理を渡してからかぶって来た場合)
        if (dish != null)
        {
            dish.SetCookRank(enCookRank.UNDEFINED);
            dish.RemoveFromGatheredList(ingIndex);
        }

        dish = null;
        ChangeState(enIngredientState.FLYING);


        // When the shared pool is empty it is refilled from forceX, so each value is drawn once
        // per round.
        if ( IngredientDefines.forceXList.Count == 0)
        {
            IngredientDefines.forceXList = IngredientDefines.forceX.ToList();
        }

        // Worked example: multiplier 1 and pick 3 give forceX 3. The multiplier turns -1, and the
        // removal computes 3 × 1 = 3. Next, a pick of 2 gives -2, the multiplier turns 1, and -2 ×
        // -1 = 2 is removed. Launches thus alternate direction.
        var forceX = IngredientDefines.forceXList[Random.Range(0, IngredientDefines.forceXList.Count)]* IngredientDefines.forceXmulti;

        IngredientDefines.forceXmulti *= -1;//forceXを正負ひっくり返しとくよ
        // The pool holds the values before the multiplier, whose sign has just been flipped.
        IngredientDefines.forceXList.Remove(forceX * -IngredientDefines.forceXmulti);
        // The xForce, yForce and gravity arguments are not read; the launch values always come
        // from IngredientDefines.
        base.DoFire(forceX,
            IngredientDefines.forceYRange.GetRandom(),
            IngredientDefines.gravityRange.GetRandom()
            );

    }

    private void StickToHand()
    {
        Hand hand = YATAI.GET.COREGAME().GetHand();
        Stop();
        // Parenting to the hand makes the ingredient follow it, sitting at the hand's origin.
        gameObject.transform.SetParent(hand.gameObject.transform);
        gameObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 指定した料理に向かう
    /// 料理に引き渡す＝料理にぶつかった場合
    /// </summary>
    /// <param name="delay">引き渡しディレイ</param>
    public void MoveToDish(float delay)
    {

        if (dish == null)
        {
            return;
        }

        // The dish is told about the ingredient at once, before the flight starts.
        dish.AddToGateredList(ingIndex);
        Vector3 targetPos = dish.gameObject.transform.position;
        // Reparenting to the flying-object container detaches it from the hand so it can move on
        // its own.
        transform.SetParent(YATAI.GET.COREGAME().GetFlyingObjectContainer().transform);
        ChangeState(enIngredientState.MOVE);

        Sequence seq = DOTween.Sequence();

        seq.AppendInterval(delay);
        seq.Append(gameObject.transform.DOMove(targetPos, 0.5f));
        // The spin starts together with the move, after the delay, and both last 0.5 s.
        seq.Insert(delay, gameObject.transform.DORotate(new Vector3(0, 0, 1000), 0.5f, RotateMode.WorldAxisAdd));
        seq.AppendCallback(() =>
        {
            // The dish is read again when the flight ends, since SetDish or a relaunch can clear
            // it during the delay. The ingredient is destroyed either way.
            if (dish != null)
            {
                dish.AddMoveCheckList(ingIndex);

                //調理ランク再計算
                dish.GatherIngredient();
            }

            ChangeState(enIngredientState.DESTROY);
        });


    }

    /// <summary>
    /// トリック演出のポストプロセス
    /// </summary>
    /// <param name="trickIndex">トリック誘引</param>
    public void DoPostProcessTrick(int trickIndex)
    {

        //締める前だったら効果なし
        if (curState != enIngredientState.FLYING)
        {
            return;
        }

        switch (trickIndex)
        {
            case 101://大きさバラバラ
                transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                transform.DOScale(1.3f, Random.Range(0.3f, 0.6f)).SetLoops(-1, LoopType.Yoyo);
                timeScale = 1.0f;
                spriteRenderer.DOColor(new Color(1.0f, 0.3f, 0.3f, 1.0f), 0.2f).SetLoops(-1, LoopType.Yoyo);
                break;
            case 102://透明化
                spriteRenderer.DOFade(0.0f, Random.Range(0.3f, 0.8f)).SetLoops(-1, LoopType.Yoyo);
                timeScale = 1.0f;
                break;
            case 103://小さい赤
                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                timeScale = 1.0f;
                spriteRenderer.DOColor(new Color(1.0f, 0.3f, 0.3f, 1.0f), 0.2f).SetLoops(-1, LoopType.Yoyo);
                break;
        }

        // The smoke is created for any trick index while flying, including indexes with no case
        // above.
        var effect = SpineEffect.CreateSmokeEffect(this.transform.position, 1.3f, 2f);
        effect.SetSortingOrder(10, "Ingredient");
    }


    public void SetSortingOrder(int order,string sortingLayerName = null)
    {
        // A null layer name keeps the current sorting layer.
        if (sortingLayerName != null)
        {
            spriteRenderer.sortingLayerName = sortingLayerName;
        }
        spriteRenderer.sortingOrder = order;
    }


    #region ITappableObject   
    bool ITappableObject.OnTapOver(Hand hand)
    {

        // Catching requires the hand to be gathering and not blocked, and the ingredient to be
        // flying and not immune. Returning false leaves it untouched.
        if (YATAI.GET.COREGAME().GetHand().GetState() != enHandState.GATHERING)
        {
            return false;
        }

        if (YATAI.GET.COREGAME().GetHand().IsBlocked())
        {
            return false;
        }

        if (curState != enIngredientState.FLYING)
        {
            return false;
        }

        if (isImmune)
        {
            return false;
        }
        // Sticking first means the catch flash in CATCHED appears at the hand's position.
        StickToHand();
        ChangeState(enIngredientState.CATCHED);    
        return true ;
    }


	void ITappableObject.OnTapExit(){}
    void ITappableObject.OnTappedUp() { }
    #endregion
}
