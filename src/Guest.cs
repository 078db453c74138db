/*
 * Drives one customer through a state machine: APPEAR walks it from the entrance to its counter,
 * WAITING shows the order balloon and drains patience, EATING follows each accepted dish, and EXIT
 * pays out and walks it back before the core game removes it. Initiate must run first, because it
 * builds the order list, the balloon and the waiting time that the states read. The hand reaches
 * the guest through the tap interface and ServeDish, which moves items from orderList to
 * servedList and restarts EATING. The states share the owner's fields, mainly orderList,
 * servedState, angryStep and waitingTime.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Guest : SpineObject, ITappableObject
{
    /// <summary>
    /// The order balloon is parented here, and EXIT also uses this position as the origin of the
    /// coin and emoticon effects.
    /// </summary>
    public GameObject orderBalloonPos;
    public ParticleSystem angryParticle;

    /// <summary>
    /// Picks the skeleton prefab in Initiate; for example, 7 loads "GuestSA007".
    /// </summary>
    private int guestIndex;
    private enGuestDir curDir;
    /// <summary>
    /// Indexes waitingBars and refGuestCounter, and is handed to the core game's DestroyGuest to
    /// free the seat.
    /// </summary>
    private int counterIndex;
    /// <summary>
    /// Items still owed; ServeDish removes one matching entry per serve, and EATING sends the guest
    /// out once this list is empty.
    /// </summary>
    private List<int> orderList;
    private OrderBalloon orderBalloon;
    /// <summary>
    /// Items already served; CalculateBasePayment sums their final prices.
    /// </summary>
    private List<int> servedList;
    private enGuestServedState servedState;
    /// <summary>
    /// Starts at 0 and is raised only by WAITING, up to ANGRY_STEP_MAX; it picks the tip percent
    /// and the exit emoticon.
    /// </summary>
    private int angryStep;
    private float waitingTime;
    /// <summary>
    /// Full patience captured at spawn; WAITING measures its anger thresholds in thirds of this
    /// value.
    /// </summary>
    private float defaultWaitingTime;
    private bool selected;
    private int trickIndex;

    /// <summary>
    /// Each nested state class receives this guest as owner and switches states through this
    /// machine.
    /// </summary>
    private StateMachine<enGuestState> FSM = new StateMachine<enGuestState>();

    public enGuestState GetCurState()
    {
        return FSM.GetCurState().GetState();
    }

    public void Update()
    {
        FSM.UpdateState();
    }

    public int GetGuestIndex()
    {
        return guestIndex;
    }

    public int GetTrickIndex()
    {
        return trickIndex;
    }

    public int GetCounterIndex()
    {
        return counterIndex;
    }

    public OrderBalloon GetOrderBalloon()
    {
        return orderBalloon;
    }

    public float GetWaitingTime()
    {
        return waitingTime;
    }

    /// <summary>
    /// Must be called once before the first Update, because Update ticks an FSM that only gets its
    /// initial state at the end of this method.
    /// </summary>
    public void Initiate(int _guestIndex, int _counterIndex, int _trickIndex, int _layerOrder)
    {
        guestIndex = _guestIndex;
        counterIndex = _counterIndex;
        trickIndex = _trickIndex;

        string path = string.Format("Prefab/CoreGame/SkeletonAnimation/GuestSA{0:000}", guestIndex);

        Initiate(path);

        curDir = enGuestDir.LEFT;

        float posX = YATAI.GET.COREGAME().entrancePos.position.x;
        float posY = YATAI.GET.COREGAME().refGuestPath.transform.position.y;
        // Takes the path's scale, which APPEAR then shrinks by 0.8 before tweening to the
        // counter's scale.
        this.gameObject.transform.localScale = YATAI.GET.COREGAME().refGuestPath.transform.localScale;
        this.gameObject.transform.position = new Vector3(posX, posY, 0.0f);

        SetSortingOrder(0, "GuestPath");

        MakeOrderList();

        MakeOrderBalloon();
        // Kept hidden during the walk in; WAITING activates it and plays its show animation.
        orderBalloon.gameObject.SetActive(false);

        // Both fields start equal; only waitingTime is drained, so the gap between them drives the
        // anger steps.
        defaultWaitingTime = waitingTime = GetFinalWaitingTime();
        servedList = new List<int>();

        // _layerOrder is kept by APPEAR and applied as the sorting order once the guest sits at
        // the counter.
        FSM.SetInitState(new APPEARState(this, _layerOrder));
    }

    //---------------------------------------------------

    public void MakeOrderList()
    {
        if (orderList != null)
        {
            orderList.Clear();
        }

        orderList = new List<int>();

        List<int> dishMenuList  = YATAI.GET.COREGAME().GetDishMenuList();
        List<int> drinkMenuList = YATAI.GET.COREGAME().GetDrinkMenuList();
        int order1Ratio = YATAI.GET.COREGAME().GetOrder1Ratio();
        // Random.Range on ints excludes its upper bound, so the roll is 1 to 100; with an
        // order1Ratio of 30, rolls 1 to 30 give one item, which is about 30 percent.
        int orderCount = (Random.Range(1, 101) <= order1Ratio) ? 1 : 2;

        if (orderCount == 1)
        {
            // A single item is drawn uniformly from the dish and drink lists taken together; with
            // 3 dishes and 2 drinks, randVal 3 picks drinkMenuList[0].
            int randVal = Random.Range(0, dishMenuList.Count + drinkMenuList.Count);
            if (randVal < dishMenuList.Count)
            {
                orderList.Add(dishMenuList[randVal]);
            }
            else
            {
                orderList.Add(drinkMenuList[randVal - dishMenuList.Count]);
            }
        }
        else
        {
            // Two items means one dish and one drink; if one list is empty, both picks come from
            // the other list and may repeat.
            if (dishMenuList.Count > 0)
            {
                orderList.Add(dishMenuList[Random.Range(0, dishMenuList.Count)]);
            }
            else
            {
                orderList.Add(drinkMenuList[Random.Range(0, drinkMenuList.Count)]);
            }

            if (drinkMenuList.Count > 0)
            {
                orderList.Add(drinkMenuList[Random.Range(0, drinkMenuList.Count)]);
            }
            else
            {
                orderList.Add(dishMenuList[Random.Range(0, dishMenuList.Count)]);
            }
        }
    }

    public void MakeOrderBalloon()
    {
        // The prefab matches the item count, so one item loads OrderBalloonM1 and two items load
        // OrderBalloonM2.
        string resourcePath = string.Format("Prefab/CoreGame/OrderBalloonM{0}", orderList.Count);
        orderBalloon = (Instantiate(Resources.Load(resourcePath)) as GameObject).GetComponent<OrderBalloon>();
        orderBalloon.Initiate(orderList, this);
        orderBalloon.transform.SetParent(orderBalloonPos.transform);
        orderBalloon.transform.localPosition = Vector3.zero;
        orderBalloon.transform.localScale = Vector3.one;
    }

    public void OnCompleteBalloonAnimation()
    {
        // Shows this counter's waiting bar and starts it at the full patience value from
        // GetFinalWaitingTime.
        GameObject waitingBarObj = YATAI.GET.COREGAME().waitingBars[counterIndex];
        YATAI.GET.COREGAME().SetWaitingBarVisibility(counterIndex, true);
        waitingBarObj.GetComponent<WaitingBar>().Initiate(this, GetFinalWaitingTime());
    }

    public static float GetFinalWaitingTime()
    {
        // Static, so it reads only the upgrade data and the base constant, never the guest's own
        // remaining time.
        return YATAI.GET.DATA().GetUpgradeEffect().guestWaitingTime + GuestDefines.BASE_WAITING_TIME;
    }

    public void FlipDir()
    {
        curDir = (curDir == enGuestDir.LEFT) ? enGuestDir.RIGHT : enGuestDir.LEFT;
    }

    public void DestroyGuest()
    {
        // Kills this transform's tweens without completing them, so no queued move or callback
        // runs on the guest after removal.
        transform.DOKill(false);

        YATAI.GET.COREGAME().DestroyGuest(counterIndex);
    }

    public bool ServeDish(int menuIndex)
    {
        // Dishes are accepted only while the guest sits in WAITING or EATING; during APPEAR or
        // EXIT the hand's serve fails.
        if (GetCurState() != enGuestState.WAITING && GetCurState() != enGuestState.EATING) { return false; }

        if (!orderList.Contains(menuIndex)) { return false; }

        orderList.Remove(menuIndex);
        servedList.Add(menuIndex);

        orderBalloon.FadeServedMenu(menuIndex);

        // A new EATINGState always starts its timer at zero, so serving a second item while eating
        // gives the full eating time again.
        FSM.ChangeState(new EATINGState(this));

        return true;
    }

    public void SetWaitingTime(float newValue)
    {
        waitingTime = newValue;
        // Keeps the counter's waiting bar in step with every change to the remaining time.
        YATAI.GET.COREGAME().waitingBars[counterIndex].GetComponent<WaitingBar>().SetCurValue(waitingTime);
    }

    bool ITappableObject.OnTapOver(Hand hand)
    {
        // Highlights the guest only when the hand is carrying a dish, so the hand does not
        // register a guest as tapped otherwise.
        if (hand.GetState() != enHandState.GRAP_DISH) { return false; }

        return SetSelected(true);
    }

    void ITappableObject.OnTapExit()
    {
        SetSelected(false);
    }

    void ITappableObject.OnTappedUp()
    {
        SetSelected(false);

        // The hand decides the result: on success it destroys the dish, and on a mismatch it drops
        // to NO_USE.
        YATAI.GET.COREGAME().GetHand().ServeDish(this);
    }

    public bool SetSelected(bool flag)
    {
        if (GetCurState() != enGuestState.WAITING && GetCurState() != enGuestState.EATING) { return false; }

        // Returns true when nothing changes, so hovering a guest that is already highlighted still
        // counts as a successful tap-over.
        if (selected == flag) { return true; }

        selected = flag;
        // Green, half-transparent while highlighted, and plain white otherwise.
        Color newColor = (selected) ? new Color(0, 1, 0, 0.5f) : Color.white;
        SetColor(newColor);

        if (orderBalloon != null)
        {
            orderBalloon.SetSelected(flag);
        }

        return true;
    }

    public int CalculateBasePayment()
    {
        int basePayment = 0;
        foreach (int menuIndex in servedList)
        {
            basePayment += YATAI.GET.COREGAME().CalculateFinalMenuPrice(menuIndex);
        }
        return basePayment;
    }

    public int CalculateTipPayment(int basePayment)
    {
        // The percent depends on angryStep; a base of 200 at 10 percent gives RoundToInt(200 * 10
        // * 0.01) = 20.
        int tipPayment = Mathf.RoundToInt(basePayment * YATAI.GET.COREGAME().CalculateFinalTipPercent(angryStep) * 0.01f);
        return tipPayment;
    }

    public void ForceOut()
    {
        // Only a waiting guest is sent away; guests in APPEAR, EATING or EXIT ignore this call.
        if (GetCurState() != enGuestState.WAITING) { return; }

        servedState = enGuestServedState.FORCEOUT;

        FSM.ChangeState(new EXITState(this));
    }

    public void Angry(float emitRate)
    {
        // Always stops the particles first, so a rate of 0 simply turns them off and a positive
        // rate restarts them at that rate.
        angryParticle.Stop();
        if (emitRate > 0)
        {
            ParticleSystem.EmissionModule em = angryParticle.emission;
            em.rateOverTime = emitRate;
            angryParticle.Play();
        }
    }

    //---------------------------------------------------

    #region class APPEARState
    public class APPEARState : BaseState<enGuestState>
    {
        private Guest owner;
        private int order = 0;

        public APPEARState(Guest _owner, int _order)
        {
            owner = _owner;
            order = _order;
            state = enGuestState.APPEAR;
        }

        public override void EnterState()
        {
            // Shrinks the guest to 80 percent while it is on the path; the DOScale inserted below
            // grows it to the counter's scale.
            owner.transform.localScale = new Vector3(owner.transform.localScale.x * 0.8f, owner.transform.localScale.y * 0.8f, 1.0f);

            Transform entranceTr = YATAI.GET.COREGAME().entrancePos;
            Transform counterTr = YATAI.GET.COREGAME().refGuestCounter[owner.counterIndex].gameObject.transform;

            Sequence seq = DOTween.Sequence();

            // The walk takes one second down to the entrance row, then 0.8 seconds to a point 1.5
            // units above the counter, then 0.8 seconds to drop onto it.
            seq.Append(owner.transform.DOMoveY(entranceTr.position.y, 1.0f));

            // teleport to 3rd counter(25) for spine resource exceed size
            // do not use animation
            if (owner.GetCounterIndex() != 3)
            {
                // At counter 3 this step is skipped, and because the next tween moves only Y, the
                // guest keeps the entrance's X there.
                seq.Append(owner.transform.DOMove(new Vector3(counterTr.position.x, counterTr.position.y + 1.5f, 1), 0.8f));
            }

            seq.Append(owner.transform.DOMoveY(counterTr.position.y, 0.8f));
            seq.AppendCallback(() =>
            {
                owner.SetSortingOrder(order, "Counter");
                owner.curDir = enGuestDir.RIGHT;
            });
            // Inserted at the one-second mark, so the scale change runs alongside the moves that
            // follow the first one.
            seq.Insert(1.0f, owner.transform.DOScale(counterTr.localScale, 0.5f));
            seq.OnComplete(ChangeToWaitingState);

            // The walk uses the LEFT direction set in Initiate; the callback above switches to
            // RIGHT only after arrival.
            owner.StartAnimation(GuestAniName.WALK[(int)owner.curDir], true);
        }

        public override void ExitState()
        {

        }

        public override void UpdateState()
        {

        }

        public void ChangeToWaitingState()
        {
            owner.FSM.ChangeState(new WAITINGState(owner));
        }
    }
    #endregion

    #region class EATINGState
    public class EATINGState : BaseState<enGuestState>
    {
        private Guest owner;
        private float updateTime;

        public EATINGState(Guest _owner)
        {
            owner = _owner;
            state = enGuestState.EATING;
        }

        public override void EnterState()
        {
            owner.StartAnimation(GuestAniName.EAT[(int)owner.curDir], true);
            // Stops the anger particles and hides the waiting bar while eating; waitingTime is not
            // reset, so returning to WAITING resumes the remaining patience.
            owner.Angry(0);
            YATAI.GET.COREGAME().SetWaitingBarVisibility(owner.counterIndex, false);
        }

        public override void ExitState()
        {

        }

        public override void UpdateState()
        {
            updateTime += Time.deltaTime;
            // eat time
            if (updateTime > GuestDefines.EATING_TIME)
            {
                // check remained order
                if (owner.orderList.Count == 0)
                {
                    owner.servedState = enGuestServedState.SERVED;
                    owner.FSM.ChangeState(new EXITState(owner));
                }
                else
                {
                    owner.FSM.ChangeState(new WAITINGState(owner));
                }
            }
        }
    }
    #endregion

    #region class EXITState
    public class EXITState : BaseState<enGuestState>
    {
        private Guest owner;

        public EXITState(Guest _owner)
        {
            owner = _owner;
            state = enGuestState.EXIT;
        }

        public override void EnterState()
        {
            // Hides the balloon, particles and waiting bar for every exit, whether the guest was
            // served, forced out or left angry.
            owner.orderBalloon.gameObject.SetActive(false);

            owner.Angry(0);

            YATAI.GET.COREGAME().SetWaitingBarVisibility(owner.counterIndex, false);

            if (owner.servedState == enGuestServedState.SERVED)
            {
                // For example, a base of 200 and a tip of 20 make 220, which the buff manager then
                // adjusts before it is scored.
                int basePayment = owner.CalculateBasePayment();
                int tipPayment  = owner.CalculateTipPayment(basePayment);

                basePayment += tipPayment;
                basePayment = YATAI.GET.COREGAME().buffEffectManager.CalculateSkillAndItemScoreBonus(basePayment);

                CoinGetEffect.CreateEffect(owner.orderBalloonPos.transform.position, basePayment, YATAI.GET.COREGAME().CalculateFinalTipPercent(owner.angryStep));
                YATAI.GET.COREGAME().AddScore(basePayment);
                YATAI.GET.COREGAME().AddServedGuestNum(1);

                // The TIP mission receives the tip from before the skill and item bonus was
                // applied.
                YATAI.GET.COREGAME().UpdateMisstionData(enMissionType.TIP, 0, tipPayment);

                EmoticonEffect.CreateEffect(owner.angryStep, owner.orderBalloonPos.transform.position);
                YATAI.GET.COREGAME().SetProtectNoviceOff();
            }
            else if (owner.servedState == enGuestServedState.NONE)
            {
                EmoticonEffect.CreateEffect(owner.angryStep, owner.orderBalloonPos.transform.position);
            }

            // Guests who are forced out leave after a random delay of 0.5 to 2.5 seconds, so
            // several of them do not walk out in unison.
            float delay = (owner.servedState == enGuestServedState.FORCEOUT) ? Random.Range(0.5f, 2.5f) : 0;

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(delay);
            seq.AppendCallback(() =>
            {
                owner.StartAnimation(GuestAniName.WALK[(int)owner.curDir], true);
                // Returns to the path's sorting layer before the walk back, reversing the
                // "Counter" layer set on arrival.
                owner.SetSortingOrder(0, "GuestPath");

                Sequence innerSeq = DOTween.Sequence();

                // teleport to 3rd counter(25) for spine resource exceed size
                // do not use animation
                if (owner.GetCounterIndex() != 3)
                {
                    innerSeq.Append(owner.transform.DOMoveY(owner.transform.position.y + 1.5f, 0.8f));
                }

                innerSeq.Append(owner.transform.DOMove(YATAI.GET.COREGAME().entrancePos.position, 0.8f));
                innerSeq.AppendCallback(() => { owner.StartAnimation(GuestAniName.WALK[(int)owner.curDir], true); });
                innerSeq.Append(owner.transform.DOMoveY(YATAI.GET.COREGAME().refGuestPath.transform.position.y, 1.0f));
                // Removal happens only after the full walk back to the path row.
                innerSeq.OnComplete(owner.DestroyGuest);
            });
        }

        public override void ExitState()
        {

        }

        public override void UpdateState()
        {

        }
    }
    #endregion

    #region class WAITINGState
    public class WAITINGState : BaseState<enGuestState>
    {
        private Guest owner;

        public WAITINGState(Guest _owner)
        {
            owner = _owner;
            state = enGuestState.WAITING;
        }

        public override void EnterState()
        {
            owner.StartAnimation(GuestAniName.SIT[(int)owner.curDir], true);

            // Each entry into WAITING, including after EATING, reactivates the balloon, replays
            // its show animation and asks the core game to refresh all balloons.
            owner.orderBalloon.gameObject.SetActive(true);
            owner.orderBalloon.StartShowAnimation();

            YATAI.GET.COREGAME().UpdateGuestOrderBalloon();

            // Pushes the current remaining time to the bar so it shows the correct value after
            // eating.
            owner.SetWaitingTime(owner.waitingTime);
        }

        public override void ExitState()
        {

        }

        public override void UpdateState()
        {
            if (YATAI.GET.COREGAME().IsPlayPaused()) { return; }
            // Once the step reaches the maximum (only possible outside STAGE mode), patience stops
            // draining and the guest keeps sitting.
            if (owner.angryStep == GuestDefines.ANGRY_STEP_MAX) { return; } // already full angry state've done

            float deltaTime = Time.deltaTime;
            if (YATAI.GET.COREGAME().GetHand().GetState() == enHandState.GATHERING)
            {
                deltaTime *= 0.1f; // slow decrease for touching range is made wider
            }
            // This applies after the slowdown above, so protection overrides it completely.
            if (YATAI.GET.COREGAME().isProtectNoviceOn()) { deltaTime = 0; } // Invincible time has 0 value
            // Patience drains at a third of real time: 30 units last 90 seconds, or 900 seconds
            // while the hand is gathering.
            owner.SetWaitingTime(owner.waitingTime - deltaTime / 3.0f);

            // With defaultWaitingTime 30, step 0 becomes 1 when the time falls to 20 or less while
            // above 10, and step 1 becomes 2 at 10 or less; below zero, each frame adds a step
            // until the maximum is reached.
            if ((owner.waitingTime <= owner.defaultWaitingTime / 3.0f * 2.0f && owner.waitingTime > owner.defaultWaitingTime / 3.0f && owner.angryStep == 0) ||
                (owner.waitingTime <= owner.defaultWaitingTime / 3.0f && owner.angryStep == 1) ||
                owner.waitingTime < 0.0f)
            {
                owner.angryStep++;
                // Only STAGE mode sends a fully angry guest away; other modes just update the
                // bar's anger step.
                if (owner.angryStep >= GuestDefines.ANGRY_STEP_MAX && YATAI.GET.COREGAME().GetCurMode() == enPlayMode.STAGE)
                {
                    owner.FSM.ChangeState(new EXITState(owner));
                    return;
                }
                YATAI.GET.COREGAME().waitingBars[owner.counterIndex].GetComponent<WaitingBar>().SetAngryStep(owner.angryStep);
            }
        }
    }
    #endregion
}
