/*
 * A menu dish on the cooking board, built from a per-menu prefab, goes from gathering to cooking
 * to ready, and is then carried, served and destroyed. GatherIngredient starts cooking once the
 * ingredient counts match the recipe. Update then advances the cook timer until CompleteCooking
 * marks it READY. A hand tap in READY grabs it. MoveToServer, AutoServing and DestroyDish use the
 * IDishServer stored by StartGathering or StartCooking. SetCookRank must run before StartCooking,
 * because the rank sets the score there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using YATAI;

public class Dish : MonoBehaviour, ITappableObject
{
    public SpriteRenderer menuImage;
    public GameObject effectPos;
    #region 변수들
    /// <summary>
    /// Changed only through ChangeState, which also switches the tap collider.
    /// </summary>
    private enDishState curState;
    /// <summary>
    /// Stays -1 until Initiate sets it from Create.
    /// </summary>
    private int menuIndex = -1;

    private SpineEffect cookingEffect, readyEffect;

    // 재료 채취에 관한 변수들
    List<int> gatheredList = new List<int>();
    /// <summary>
    /// IsAllGathered requires this list to be the same length as gatheredList.
    /// </summary>
    List<int> moveCheckList = new List<int>();

    // 조리에 관한 변수들
    private float cookingTime;
    /// <summary>
    /// Seconds since StartCooking reset it to 0; UpdateCOOKINGState compares it with cookingTime.
    /// </summary>
    private float updateTime;
    /// <summary>
    /// Taken from the prefab in Initiate; MoveToServer puts it back after the move.
    /// </summary>
    private Vector3 baseScale = Vector3.one;
    #endregion

    public int GetMenuIndex()
    {
        return menuIndex;
    }

    public enDishState GetState()
    {
        return curState;
    }

    public void AddToGateredList(int ingIndex)
    {
        gatheredList.Add(ingIndex);
    }

    public void AddMoveCheckList(int ingIndex)
    {
        moveCheckList.Add(ingIndex);
    }

    public void RemoveFromGatheredList(int ingIndex)
    {
        // List.Remove drops only the first matching index, so a duplicate stays once.
        gatheredList.Remove(ingIndex);
    }

    public static Dish Create(int _menuIndex, Vector3 pos)
    {
        // Menu 12 gives "Prefab/CoreGame/Dish/Dish0012".
        string path = string.Format("Prefab/CoreGame/Dish/Dish{0:0000}", _menuIndex);

        // Initiate has to run before any ChangeState call, because ChangeState uses the collider
        // Initiate fetches.
        Dish runTimeObject = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<Dish>();
        runTimeObject.gameObject.transform.position = pos;

        // 초기화
        runTimeObject.Initiate(_menuIndex);

        return runTimeObject;
    }

    private IDishServer dishServer;
    private void Initiate(int _menuIndex)
    {
        coll = menuImage.GetComponent<Collider2D>();

        menuIndex = _menuIndex;

        // Base time from the table; the buff multiplier is applied each frame in
        // UpdateCOOKINGState.
        cookingTime = GET.TABLE().GetMenuTableData(menuIndex).GetFinalCookTime();
        baseScale = transform.localScale;
        completeCooking = false;
    }

    public void ChangeState(enDishState newState)
    {
        // Repeating the same state returns early and leaves the collider as it is.
        if (curState == newState) return;

        curState = newState;

        // Only CATCHED turns the collider off, so a held dish can't be tapped; every other state
        // turns it back on.
        if (curState == enDishState.CATCHED)
        {
            coll.enabled = false;
        }
        else
        {
            coll.enabled = true;
        }
    }

    public void StartGathering(IDishServer cooker)
    {
        ChangeState(enDishState.GATHERING);
        menuImage.color = new Color(1, 1, 1, 0.5f);
        // Fades between 0.5 and 0.1 alpha forever until CompleteCooking kills the tweens on
        // menuImage.
        menuImage.DOFade(0.1f, 1.0f).SetLoops(-1, LoopType.Yoyo);
        
        dishServer = cooker;
    }
    
    public void StartCooking(IDishServer cooker)
    {
        ChangeState(enDishState.COOKING);
        // CompleteCooking destroys this effect, so it needs StartCooking to have run first.
        cookingEffect = SpineEffect.CreateWarmEffect(effectPos.transform.position, 1.0f, -1);
        cookingEffect.transform.SetParent(transform);
        cookingEffect.SetSortingOrder(10, "OverlayEffect");
        menuImage.DOFade(0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        
        dishServer = cooker;

        updateTime = 0;

        // 조리 랭크 이펙트
        CookRankEffect.CreateEffect(cookRank, effectPos.transform.position);

        // The rank bonus acts as a percent: price 200 with bonus 150 gives 200 * 150 * 0.01 = 300.
        int price = Mathf.RoundToInt(TableManager.GetInstance().GetMenuTableData(menuIndex).GetFinalPrice()
            * GET.COREGAME().CalculateFinalRankBonus(cookRank) * 0.01f);
        price = GET.COREGAME().buffEffectManager.CalculateSkillAndItemScoreBonus(price);

        // A zero price shows no coin and adds no score.
        if (price != 0)
        {
            CoinGetEffect.CreateEffect(effectPos.transform.position, price, 0f);
            GET.COREGAME().AddScore(price, true);
        }

        // great, perfect 랭크 숫자 올리기
        if (cookRank == enCookRank.GREAT || cookRank == enCookRank.PERFECT)
        {
            // PERFECT adds to both counters; GREAT adds only to this one.
            GET.COREGAME().AddOverGreatRankNum(1);
            if (cookRank == enCookRank.PERFECT)
            {
                GET.COREGAME().AddPerfectRankNum(1);
            }
        }
    }

    public void CompleteCooking()
    {
        ChangeState(enDishState.READY);
        menuImage.color = Color.white;
        Destroy(cookingEffect.gameObject);
        // Stops the looping fades started in StartGathering and StartCooking, so the image stays
        // fully white.
        DOTween.Kill(menuImage);

        // add ready effect
        SpineEffect dishEffect = SpineEffect.CreateCompleteEffect(this.gameObject.transform.position, 1.0f);
        dishEffect.SetSortingOrder(10, "OverlayEffect");

        AddReadyEffect();
        completeCooking = true;

        // 요리 완성 횟수 +1
        if(GET.TABLE().GetMenuTableData(menuIndex).GetMenuType() == enMenuType.DISH)
        {
            GET.COREGAME().UpdateMisstionData(enMissionType.MAKE_DISH, menuIndex, 1);
        }
        else
        {
            GET.COREGAME().UpdateMisstionData(enMissionType.MAKE_DRINK, menuIndex, 1);
        }

        // 손님 말풍선 업데이트
        GET.COREGAME().UpdateGuestOrderBalloon();

        // SE : Done! 
        SoundManager.GetInstance().PlaySE(GameSE2Index.Done);

        // 튜토리얼
        TutorialManager tm = TutorialManager.GetInstance();
        // The tutorial moves on only at this exact step and page, and only at the restaurant spot.
        if (tm.CurrentStep == 2 && tm.GetTutorialPageIndex() == 205)
        {
            if(GET.COREGAME().GetStageData().GetSpotIndex() == (int)enSpot.RESTAURANT)
            {
                tm.NextStepAfterPlayerAction();
            }            
        }
    }

    public void AddReadyEffect()
    {
        MenuTableData menuData = GET.TABLE().GetMenuTableData(menuIndex);
        // Any other effect type shows no ready effect.
        switch (menuData.GetEffectType())
        {
            case enDishEffectType.STEAM:
                readyEffect = SpineEffect.CreateSteamEffect(effectPos.transform.position, 1.0f, -1);
                break;
            case enDishEffectType.WARM:
                readyEffect = SpineEffect.CreateWarmEffect(effectPos.transform.position, 1.0f, -1);
                break;
            case enDishEffectType.COLD:
                readyEffect = SpineEffect.CreateColdEffect(effectPos.transform.position, 1.0f, -1);
                break;
            default:
                return;
        }

        // Parenting to effectPos makes the effect follow the dish; SetSortingOrder later reapplies
        // the order to it.
        readyEffect.transform.SetParent(effectPos.transform);
        readyEffect.SetSortingOrder(10, "OverlayEffect");
    }

    // 재료 채취에 관련된 함수들
    // 모든 재료를 모았을 경우 바로 조리를 시작한다
    public void GatherIngredient()
    {
        // 이미 끝난 상태
        if (curState == enDishState.COOKING) return;

        // not finished gathering
        if (!IsAllGathered()) return;

        // if finish -> start cooking
        StartCooking(dishServer);

        // Runs only after cooking has started, once every ingredient is in.
        GET.COREGAME().CheckEndGatheringMode();
    }

    private bool IsAllGathered()
    {
        MenuTableData menuTableData = GET.TABLE().GetMenuTableData(menuIndex);

        // Only counts are compared, not which indices were gathered.
        if (gatheredList.Count != menuTableData.GetIngredientList().Count) return false;
        if (moveCheckList.Count != gatheredList.Count) return false;

        return true;
    }

    // 완벽하게 채취를 했는지 확인
    public bool CanbePerfect()
    {
        // True only while gathering with nothing gathered yet and the rank not already PERFECT.
        if (cookRank == enCookRank.PERFECT) return false;

        if (curState != enDishState.GATHERING) return false;

        if (gatheredList.Count >= 1) return false;

        return true;
    }

    public void DestroyDish()
    {
        ChangeState(enDishState.DESTROY);

        // dishServer is set only by StartGathering or StartCooking; freeing its slot lets it take
        // a new dish.
        if (dishServer != null)
        {
            dishServer.ClearDish();
        }

        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(0, 0.3f));
        // Inserting at time 0 runs the fade alongside the 0.3 s shrink, and the object is
        // destroyed afterwards.
        seq.Insert(0, menuImage.DOFade(0, 0.3f));
        seq.AppendCallback(() =>
        {
            Destroy(this.gameObject);
        });
    }
    
    public void AutoServing(Guest guest)
    {
        ChangeState(enDishState.AUTOSERVING);
        
        // After 0.3 s of flight the guest receives the menu, then the dish shrinks away.
        transform.DOMove(guest.GetOrderBalloon().transform.position, 0.3f).OnComplete(() =>
        {
            guest.ServeDish(menuIndex);
            DestroyDish();
        });
    }
    public void Update()
    {
        // 상태에 따라 업데이트를 처리한다!
        if (GetState() == enDishState.COOKING)
        {
            UpdateCOOKINGState();
        }
    }
    public void UpdateCOOKINGState()
    {
        updateTime += Time.deltaTime;

        // 최종적으로 성공했을 경우
        if (updateTime > cookingTime * GET.COREGAME().buffEffectManager.GetCookingTimeBonus(menuIndex))
        {
            CompleteCooking();
            return;
        }
    }

    public enCookRank GetCookRank()
    {
        return cookRank;
    }

    public void SetCookRank(enCookRank rank)
    {
        cookRank = rank;
    }

    void StickToHand()
    {
        Hand hand = GET.COREGAME().GetHand();

        gameObject.transform.SetParent(hand.gameObject.transform);
        // Snaps the dish onto the hand's origin.
        gameObject.transform.localPosition = Vector3.zero;
    }

    Collider2D coll;
    enCookRank cookRank;
    public int slotIndex;
    public bool completeCooking;

    public void MoveToServer()
    {
        ChangeState(enDishState.MOVE);

        var seq = DOTween.Sequence();
        // Needs dishServer from an earlier StartGathering or StartCooking.
        GameObject posObj = dishServer.GetDishPositionObject();
        seq.Append(gameObject.transform.DOMove(posObj.transform.position, 0.15f));
        seq.AppendCallback(() =>
        {
            // Restores the prefab scale, which may have changed while the dish was held.
            gameObject.transform.localScale = baseScale;
            ChangeState(enDishState.READY);
        });
    }

    public string GetPerfectCheckString()
    {
        MenuTableData tableData = TableManager.GetInstance().GetMenuTableData(menuIndex);

        string result = string.Empty;
        foreach (int ingIndex in tableData.GetIngredientList())
        {
            // Ingredients 3, 12 and 7 give "031207"; an index of 100 or more adds three digits.
            result += string.Format("{0:00}", ingIndex);
        }

        return result;
    }

    public CheckNeedIngList MakeCheckNeedIngList()
    {
        CheckNeedIngList newList = new CheckNeedIngList();
        newList.dish = this;

        MenuTableData tableData = GET.TABLE().GetMenuTableData(menuIndex);
        newList.totalIngNumber = tableData.GetIngredientList().Count;
        foreach (int ingIndex in tableData.GetIngredientList())
        {
            newList.needList.Add(ingIndex);
        }

        foreach (int gatheredIngIndex in gatheredList)
        {
            // Remove takes one occurrence per gathered entry: recipe [1,1,2] with [1] gathered
            // leaves [1,2], so needIngNumber is 2.
            newList.needList.Remove(gatheredIngIndex);
        }

        newList.needIngNumber = newList.needList.Count;

        return newList;
    }

    public void SetSortingOrder(int order, string sortingLayerName = null)
    {
        // A null layer keeps the current sorting layer and changes only the order.
        if (sortingLayerName != null)
        {
            menuImage.sortingLayerName = sortingLayerName;
        }

        menuImage.sortingOrder = order;

        // 제조 이펙트도 하나 같이 달아준다
        if (readyEffect != null)
        {
            readyEffect.SetSortingOrder(order, sortingLayerName);
        }
    }

    #region ITappableObject implementations
    bool ITappableObject.OnTapOver(Hand hand)
    {
        // Grabs only when the hand is checking for a tap and the dish is READY; true tells the
        // hand the tap was taken.
        if (hand.GetState() != enHandState.TAP_CHECK) return false;
        if (GetState() != enDishState.READY) return false;

        GET.COREGAME().GetHand().GrabDish(this);

        return true;
    }

    void ITappableObject.OnTapExit()
    {
    }

    void ITappableObject.OnTappedUp()
    {
    }
    #endregion
}
