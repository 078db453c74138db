/*
 * Runs one timed cooking round as a scene singleton. Setup builds the cook-space rectangle,
 * upgrade sprites, the seat array, the hand, the chef, the cooking plates, the menu books and the
 * drink servers from scene reference objects and player data. StartPlay then opens the door, sets
 * the timer and seats a first guest. UpdatePlay is called each frame: it drains the timer, spawns
 * guests, runs the post-processing trick countdown and auto-serving, and returns false once time
 * is out, the seats are empty and the door has shut. TryCooking enters gathering mode, and
 * gathering mode ends when no plate holds a gathering dish. The score and rank counters drive the
 * 0–3 star result and mission progress.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoreGame : MonoBehaviour
{

    #region SerializeFields

    [SerializeField] public Image refGuestPath = null;

    [SerializeField] public Image[] refGuestCounter = null;

    [SerializeField] public Image refCookSpace = null;

    [SerializeField] public Image[] refDrinkServer = null;

    [SerializeField] public Image[] refMenuBook = null;

    [SerializeField] public Image refFirePos = null;

    [SerializeField] public Image[] refCookingPlate = null;

    [SerializeField] public Image refRecycleBin = null;

    /// <summary>
    /// Only its vertical position and its scale are taken for the chef; the chef's horizontal
    /// position is set in code.
    /// </summary>
    [SerializeField] public Image refChefPos = null;

    [SerializeField] public Button chefSkillButton = null;

    [SerializeField] public Transform entrancePos = null;

    [SerializeField] public Image gatheringScreen = null;

    [SerializeField] public Text scoreText = null;

    [SerializeField] public Transform menuButtons = null;

    [SerializeField] public SpriteRenderer[] chairs = null;

    [SerializeField] public SpriteRenderer counterImage = null;

    [SerializeField] public SpriteRenderer timeOverImage = null;

    [SerializeField] public SpriteRenderer floorImage = null;

    /// <summary>
    /// Indexed by cooking plate: Setup reads the sorting order of each of the first cookingPlateNum
    /// entries and hides them, so the array needs at least that many entries.
    /// </summary>
    [SerializeField] public SpriteRenderer[] cookTableBlock = null;

    [SerializeField] public TimeGuage uiTimeGuage = null;

    [SerializeField] public StarGuage uiStarGuage = null;

    [SerializeField] public BuffEffectManager buffEffectManager = null;

    [SerializeField] public GameObject playItemIcons = null;

    /// <summary>
    /// Indexed by play item function type minus one in MovePlayItemIcons.
    /// </summary>
    [SerializeField] public GameObject[] playItemShowPos = null;

    /// <summary>
    /// Indexed by seat; ForcedGuestOut hides all of them.
    /// </summary>
    [SerializeField] public GameObject[] waitingBars = null;

    [SerializeField] public GameObject activeSkillBalloon = null;

    [SerializeField] public Image activeSkillClock = null;

    [SerializeField] public Text activeSkillNameText = null;

    [SerializeField] public Text touchGuage = null;

    [SerializeField] public Image touchGugageBack = null;

    /// <summary>
    /// Moved between two fixed world positions by OpenDoor and CloseDoor.
    /// </summary>
    [SerializeField] public GameObject door = null;

    #endregion

    #region ReferenceVariable

    private enPlayMode curMode = enPlayMode.STAGE;
    /// <summary>
    /// Starts true and stays true until StartPlay, so UpdatePlay does nothing before the round
    /// begins; Resume toggles it.
    /// </summary>
    private bool playPaused = true;
    /// <summary>
    /// World-space bounds of the cooking area, derived from refCookSpace in Setup.
    /// </summary>
    private Rect cookSpace;

    /// <summary>
    /// One slot per counter seat, where null means the seat is vacant. The slot index is the seat
    /// index used by the waiting bars and the trick lists.
    /// </summary>
    private Guest[] guestCounter = null;
    private List<int> dishMenuList = null;
    private List<int> drinkMenuList = null;

    private SpineEffect duringSkillEffect = null;

    private List<TrickInfo> trickList = null;
    /// <summary>
    /// Set in SetupWithMode as the base plate count plus the upgrade bonus, and read by
    /// SetupWithCookingPlate, so SetupWithMode must run first.
    /// </summary>
    private int cookingPlateNum = 0;
    private int order1Ratio = 0;

    private List<MenuBook> menuBook = null;
    private List<DrinkServer> drinkServer = null;
    private List<CookingPlate> cookingPlate = null;
    private Hand hand = null;
    private Chef chef = null;
    private bool gatheringState = false;

    private GameObject flyingObjects = null;
    /// <summary>
    /// At most one object trick exists at a time. CheckFireTrick returns early while one is set,
    /// and EndGatheringMode destroys it.
    /// </summary>
    private Trick flyingTrick = null;
    /// <summary>
    /// Seat indices of waiting guests with post-processing tricks, filled by CheckFireTrick and
    /// emptied after one trick fires or when gathering ends.
    /// </summary>
    private List<int> postTrickGuest = new List<int>();
    /// <summary>
    /// Countdown for the post-processing trick. It is armed by FireIngredientsFromDish and is
    /// inactive while zero or below.
    /// </summary>
    private float postTrickUpdateTime = 0f;

    private float remainTime = 0f;
    private ClearCondition clearCondition = null;
    /// <summary>
    /// Seconds until the next spawn attempt; it counts down with unscaled frame time.
    /// </summary>
    private float guestSpawnTime = 0f;

    private int curScore = 0;
    private int curServedGuestNum = 0;
    private int curOverGreatRankNum = 0;
    private int curPerfectRankNum = 0;

    private StageTableData stageData = null;
    private int curClearStar = 0;

    /// <summary>
    /// Keeps the heartbeat loop from being restarted every frame once fewer than ten seconds
    /// remain.
    /// </summary>
    private bool playHeartBeat = false;

    private List<PlayItemIcon> playItemIconList = new List<PlayItemIcon>();
    /// <summary>
    /// Stays false until StartPlay, so the pause and back-key handlers ignore input before the
    /// round begins.
    /// </summary>
    private bool isPauseEnable = false;

    private List<BonusCoin> coinList = null;
    /// <summary>
    /// While true the timer does not drain. It is set for the restaurant spot in Setup and cleared
    /// only through SetProtectNoviceOff.
    /// </summary>
    private bool protectNovice = false;
    private bool isActiveSkillUsed = false;

    /// <summary>
    /// Set only by the completion callback of the close-door tween; UpdatePlay waits for it before
    /// reporting the round over.
    /// </summary>
    private bool finishClosingDoor = false;

    #endregion

    #region InstanceControl

    private static CoreGame __instance = null;

    /// <summary>
    /// Finds the scene instance on first call and caches it. It returns null if no CoreGame exists
    /// in the scene.
    /// </summary>
    public static CoreGame GetInstance()
    {
        if (__instance == null)
            __instance = FindObjectOfType(typeof(CoreGame)) as CoreGame;
        return __instance;
    }

    #endregion

    #region ManagementFunctions

    public enPlayMode GetCurMode() { return curMode; }

    public bool IsPlayPaused() { return playPaused; }

    public Rect GetCookSpaceRect() { return cookSpace; }
    public void SetCookSpaceRect(Rect value) { cookSpace = value; }

    public Hand GetHand() { return hand; }

    public Chef GetChef() { return chef; }

    public bool IsGatheringState() { return gatheringState; }

    public StageTableData GetStageData() { return stageData; }

    public float GetRemainTime() { return remainTime; }

    public List<int> GetDishMenuList() { return dishMenuList; }

    public List<int> GetDrinkMenuList() { return drinkMenuList; }

    public int GetOrder1Ratio() { return order1Ratio; }

    public int GetCurScore() { return curScore; }

    public int GetCurClearStar() { return curClearStar; }

    public GameObject GetFlyingObjectContainer() { return flyingObjects; }

    public bool isProtectNoviceOn() { return protectNovice; }

    public void SetProtectNoviceOff() { protectNovice = false; }

    public bool IsActiveSkillUsed() { return isActiveSkillUsed; }

    #endregion

    #region GameFlowFunctions

    /// <summary>
    /// Must run before StartPlay. Calls made after this one depend on the mode data it loads, such
    /// as stageData and the menu lists.
    /// </summary>
    public void Setup(enPlayMode mode)
    {
        curMode = mode;

        playPaused = true;

        isPauseEnable = false;

        finishClosingDoor = false;

        // Only one touch is processed, so the hand gets a single pointer.
        Input.multiTouchEnabled = false;

        #region Cooking Space
        // The rect is scaled by 0.01 and then shifted by the object's world position. For example,
        // a rect xMin of -300 with position x 1 gives a world xMin of -2.
        cookSpace.xMin = refCookSpace.rectTransform.rect.xMin * 0.01f + refCookSpace.transform.position.x;
        cookSpace.xMax = refCookSpace.rectTransform.rect.xMax * 0.01f + refCookSpace.transform.position.x;
        cookSpace.yMin = refCookSpace.rectTransform.rect.yMin * 0.01f + refCookSpace.transform.position.y;
        cookSpace.yMax = refCookSpace.rectTransform.rect.yMax * 0.01f + refCookSpace.transform.position.y;
        #endregion

        #region Upgrade Object Image
        // The level is padded to two digits, so counter level 3 loads the sprite "Counter03".
        counterImage.sprite = Resources.Load<Sprite>(string.Format("Sprite/CoreGame/Object/Counter{0:00}", YATAI.GET.DATA().GetUpgradeEffect().counterLevel));

        floorImage.sprite = Resources.Load<Sprite>(string.Format("Sprite/CoreGame/Object/Background{0:00}", YATAI.GET.DATA().GetUpgradeEffect().floorLevel));

        var newChairSprite = Resources.Load<Sprite>(string.Format("Sprite/CoreGame/Object/Chair{0:00}", YATAI.GET.DATA().GetUpgradeEffect().chairLevel));
        foreach (SpriteRenderer chair in chairs)
            chair.sprite = newChairSprite;
        #endregion

        #region Create Sign Board and Hand, Chef

        // The initializer lists four entries, so the seat count constant has to be four for this
        // to compile.
        guestCounter = new Guest[PlayDefine.GUEST_COUNTER_NUM] { null, null, null, null };

        hand = Hand.Create(Vector3.zero);

        chef = Chef.Create(YATAI.GET.DATA().GetCurChef());
        chef.transform.position = new Vector3(7f, refChefPos.transform.position.y, 0f);
        // The chef is drawn 1.28 times larger than the reference marker's scale.
        chef.transform.localScale = new Vector3(refChefPos.transform.localScale.x * 1.28f, refChefPos.transform.localScale.y * 1.28f, 1f);
        chef.SetSortingOrder(0, "Chef");

        // The skill button's height is multiplied by the chef table's height factor, so the touch
        // area follows the chef's size; the button then copies the chef's scale.
        var chefButtonSize = chefSkillButton.GetComponent<Image>().rectTransform.sizeDelta;
        var chefButtonHeight = YATAI.GET.TABLE().GetChefTableData(YATAI.GET.DATA().GetCurChef()).GetHeight();
        chefSkillButton.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(chefButtonSize.x, chefButtonSize.y * chefButtonHeight);
        chefSkillButton.transform.localScale = chef.transform.localScale;

        RecycleBin.Create(refRecycleBin.transform.position);

        buffEffectManager.SetBuffData(chef.GetIndex(),YATAI.GET.DATA().GetCurUseItems());

        // With a zero percent this hides the skill balloon and the clock fill at the start of the
        // round.
        ShowActiveSkillDuration(0f);
        #endregion

        #region Setup Related With Current Mode
        // The order matters here. SetupWithMode fills cookingPlateNum and the menu lists that the
        // next two calls consume.
        SetupWithMode();

        SetupWithCookingPlate();

        SetupWithMenuList();
        #endregion

        #region UI Related

        gatheringScreen.gameObject.SetActive(false);

        curScore = 0;
        SetCurScore();

        // This shows the unbuffed stage time; StartPlay re-initialises the gauge with the buff
        // bonus added.
        uiTimeGuage.Initiate(remainTime, remainTime, false);

        flyingObjects = new GameObject("FlyingObjects");

        #endregion

        if(YATAI.GET.DATA().GetCurLanguageType() == enLanguageType.JA)
        {
            timeOverImage.sprite = Resources.Load<Sprite>("Sprite/CoreGame/TextImage/TimeOverText_JP");
        }

        // On the restaurant spot the clock is frozen until protectNovice is switched off
        // elsewhere.
        if (stageData.GetSpotIndex() == (int)enSpot.RESTAURANT)
        {
            protectNovice = true;
        }
    }

    /// <summary>
    /// Works only in debug builds. It updates the score text but not the stars, which stay
    /// unchanged until the next CheckClearCondition call.
    /// </summary>
    public void CheatClear()
    {
        if (Debug.isDebugBuild)
        {
            curScore = 6666666;
            remainTime = 3f;
            SetCurScore();
        }
    }

    /// <summary>
    /// Only STAGE mode loads data. In any other mode the menu lists stay empty and stageData,
    /// trickList and clearCondition keep their previous values.
    /// </summary>
    public void SetupWithMode()
    {
        dishMenuList = new List<int>();
        drinkMenuList = new List<int>();

        if (curMode == enPlayMode.STAGE)
        {
            stageData = (StageTableData)YATAI.GET.TABLE().GetSpotTableData(YATAI.GET.DATA().GetCurPlaySpotIndex());

            foreach (var menuIndex in stageData.GetMenuList())
            {
                // Any menu whose type is not DISH is treated as a drink.
                if (YATAI.GET.TABLE().GetMenuTableData(menuIndex).GetMenuType() == enMenuType.DISH)
                {
                    dishMenuList.Add(menuIndex);
                }
                else
                {
                    drinkMenuList.Add(menuIndex);
                }
            }

            trickList = stageData.GetTrickList();
            remainTime = stageData.GetPlayTime();
            cookingPlateNum = PlayDefine.BASE_COOKINGPLATE_NUM + YATAI.GET.DATA().GetUpgradeEffect().cookingPlateNumber;
            clearCondition = stageData.GetClearCondition();

            uiStarGuage.gameObject.SetActive(true);
            uiStarGuage.Initiate(clearCondition);
            order1Ratio = stageData.GetOrder1Ratio();
        }
    }

    /// <summary>
    /// Before rebuilding, it destroys dishes on the existing plates and drops the old list. It then
    /// creates plates 0 to cookingPlateNum-1. For example, a base of 2 plus 1 upgrade gives plates
    /// 0, 1 and 2, and hides table blocks 0 to 2.
    /// </summary>
    public void SetupWithCookingPlate()
    {
        if (cookingPlate != null)
        {
            foreach (var plate in cookingPlate)
            {
                if (plate.GetDish() != null)
                {
                    plate.GetDish().DestroyDish();
                }
            }
            cookingPlate.Clear();
            cookingPlate = null;
        }

        cookingPlate = new List<CookingPlate>();

        for (int i = 0; i < cookingPlateNum; i++)
        {
            // Each plate reuses the sorting order of the table block it replaces, so it draws at
            // the same depth.
            var sortingOrder = cookTableBlock[i].GetComponent<SpriteRenderer>().sortingOrder;
            var plate = CookingPlate.Create(refCookingPlate[i].transform.position, i, YATAI.GET.DATA().GetUpgradeEffect().cookingPlateLevel, sortingOrder);
            cookingPlate.Add(plate);

            cookTableBlock[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the dish menu books and drink servers from the lists filled by SetupWithMode.
    /// refMenuBook and refDrinkServer need at least as many entries as their lists.
    /// </summary>
    public void SetupWithMenuList()
    {
        if (menuBook != null)
        {
            menuBook.Clear();
        }
        menuBook = null;

        if (drinkServer != null)
        {
            foreach (var server in drinkServer)
            {
                if (server.GetDish() != null)
                {
                    server.GetDish().DestroyDish();
                }
            }
            drinkServer.Clear();
        }
        drinkServer = null;

        menuBook = new List<MenuBook>();
        var i = 0;
        foreach (var menuIndex in dishMenuList)
        {
            // Books sit 0.2 units above their reference marker and are parented under menuButtons
            // at 95% scale.
            var book = MenuBook.Create(menuIndex, refMenuBook[i].transform.position + Vector3.up * 0.2f);
            book.transform.SetParent(menuButtons.transform);
            book.transform.localScale = Vector3.one * 0.95f;
            menuBook.Add(book);
            i++;
        }

        drinkServer = new List<DrinkServer>();
        i = 0;
        foreach (var menuIndex in drinkMenuList)
        {
            drinkServer.Add(DrinkServer.Create(menuIndex, refDrinkServer[i].transform.position, i));
            i++;
        }
    }

    /// <summary>
    /// Requires stageData from SetupWithMode. A chef active skill index of 0 means no skill, so in
    /// that case the gauge gets no skill duration.
    /// </summary>
    public void StartPlay()
    {
        YATAI.GET.DATA().playNumber++;
        LogSender.GALogPlayNumber();
        OpenDoor();
        remainTime = stageData.GetPlayTime() + buffEffectManager.GetPlayTimeBonus();
        var chefTableData = YATAI.GET.TABLE().GetChefTableData(YATAI.GET.DATA().GetCurChef());
        if(chefTableData.GetActiveSkillIndex() != 0)
        {
            var chefSkillTableData = YATAI.GET.TABLE().GetChefSkillTableData(chefTableData.GetActiveSkillIndex());
            uiTimeGuage.Initiate(remainTime, remainTime, true,chefSkillTableData.GetChefSkillDuration());
        }else
        {
            uiTimeGuage.Initiate(remainTime, remainTime, false);
        }
        isPauseEnable = true;
        playHeartBeat = false;
        playPaused = false;
        // The spawn timer is reset and one guest is seated at once, so the first guest does not
        // wait a full interval.
        guestSpawnTime = PlayDefine.GUEST_SPAWN_TIME;
        SpawnGuest();
    }

    /// <summary>
    /// Returns true while the round continues, including while paused. It returns false only after
    /// time has run out, every seat is empty and the close-door tween has completed.
    /// </summary>
    public bool UpdatePlay()
    {
        if (playPaused)
        {
            return true;
        }

        // While the hand is gathering, the clock runs at a tenth of the frame time; for example, a
        // 0.02 s frame drains only 0.002 s times the time-flow buff.
        var delta = GetHand().GetState() == enHandState.GATHERING ? Time.deltaTime * 0.1f : Time.deltaTime;
        if (remainTime > 0f)
        {
            if (!protectNovice)
            {
                remainTime -= delta * buffEffectManager.GetTimeFlowBonus();
            }
            // The timer is clamped to exactly zero, so this branch and the outer branch stop
            // running. Time-over therefore plays once, and the equality checks below can match.
            if (remainTime <= 0f)
            {
                remainTime = 0f;

                SoundManager.GetInstance().StopLoopSE();

                ShowTimeOver();
            }
            uiTimeGuage.SetTime(remainTime);

            // Post-trick timing, like the spawn timer, uses the unscaled frame time and does not
            // slow during gathering.
            CheckPostProcessTrick(Time.deltaTime);

            //check auto serve
            if(buffEffectManager.CheckAutoServe())
            {
                AutoServe();
            }
        }

        if (remainTime < 10f && remainTime > 0f && !playHeartBeat)
        {
            playHeartBeat = true;
            SoundManager.GetInstance().PlayLoopSE(LoopSEIndex.Heartbeat);
        }

        hand.UpdateHand();

        // Spawning keeps being attempted after time out, but SpawnGuest returns early once the
        // timer is zero.
        guestSpawnTime -= Time.deltaTime;
        if (guestSpawnTime < 0)
        {
            guestSpawnTime = PlayDefine.GUEST_SPAWN_TIME;

            SpawnGuest();
        }

        // This is repeated every frame after time out, so guests who remain are pushed out and the
        // waiting bars stay hidden.
        if (remainTime == 0f)
        {
            ForcedGuestOut();
        }

        // CloseDoor is called on each frame that meets these conditions. The method returns false
        // only after a close tween has completed and set finishClosingDoor.
        if (remainTime == 0f && GetCurrentGuestNumber() == 0)
        {
            CloseDoor();
            if (finishClosingDoor)
                return false;
        }
        
        return true;
    }

    public void EndPlay()
    {
        playPaused = true;
    }

    #region Score

    /// <summary>
    /// The score is clamped at zero, but missions receive the raw amount, including negative
    /// amounts. Pass checkClear as false to skip the star update.
    /// </summary>
    public void AddScore(int addAmount, bool checkClear = true)
    {
        curScore += addAmount;
        if (curScore < 0)
            curScore = 0;

        SetCurScore();

        if (checkClear)
            CheckClearCondition();

        UpdateMisstionData(enMissionType.SCORE, 0, addAmount);
    }

    private void SetCurScore()
    {
        // Pads to at least seven digits with group separators, so 1234 shows as 0,001,234 under a
        // comma-grouping culture.
        scoreText.text = string.Format("{0:0,000,000}", curScore);
    }

    /// <summary>
    /// No clamp is applied; the gauge is updated right away.
    /// </summary>
    public void AddTime(float addAmount)
    {
        remainTime += addAmount;
        uiTimeGuage.SetTime(remainTime);
    }

    public void AddServedGuestNum(int addAmount = 1)
    {
        curServedGuestNum += addAmount;
        CheckClearCondition();

        UpdateMisstionData(enMissionType.GUEST_CLEAR, 0, addAmount);
    }

    public void AddOverGreatRankNum(int addAmount = 1)
    {
        curOverGreatRankNum += addAmount;
        CheckClearCondition();

        UpdateMisstionData(enMissionType.DISH_RANK, (int)enCookRank.GREAT, addAmount);
    }

    public void AddPerfectRankNum(int addAmount = 1)
    {
        curPerfectRankNum += addAmount;
        CheckClearCondition();

        UpdateMisstionData(enMissionType.DISH_RANK, (int)enCookRank.PERFECT, addAmount);
    }

    /// <summary>
    /// The metric chosen by the clear condition is compared against three thresholds in order. It
    /// stops at the first threshold not reached, so thresholds of 100, 200 and 300 with a score of
    /// 250 give i = 2 stars. Stars change only in STAGE mode.
    /// </summary>
    public void CheckClearCondition()
    {
        var checkValue = 0;
        switch (clearCondition.type)
        {
            case enClearCondiionType.SCORE:
                checkValue = curScore;
                break;
            case enClearCondiionType.GREAT_RANK:
                checkValue = curOverGreatRankNum;
                break;
            case enClearCondiionType.PERFECT_RANK:
                checkValue = curPerfectRankNum;
                break;
            case enClearCondiionType.GUEST_CLEAR:
                checkValue = curServedGuestNum;
                break;
        }

        int i;
        for (i = 0; i < 3; i++)
        {
            if (checkValue < clearCondition.value[i])
                break;
        }

        if (curMode == enPlayMode.STAGE)
        {
            curClearStar = i;
            uiStarGuage.SetCurValue(checkValue, i);
        }
    }

    /// <summary>
    /// Adds the amount to every current mission of the given type. For dish rank, make-dish and
    /// make-drink missions, the mission's own value must also equal missionValue. Progress is
    /// capped at the mission's target value.
    /// </summary>
    public void UpdateMisstionData(enMissionType type, int missionValue, int amount)
    {
        foreach (var mission in YATAI.GET.DATA().GetCurMissionList())
        {
            var missionInfo = YATAI.GET.TABLE().GetMissionTableData(mission.index);

            if (missionInfo.GetMissionType() != type)
                continue;

            if (type == enMissionType.DISH_RANK ||
                type == enMissionType.MAKE_DISH ||
                type == enMissionType.MAKE_DRINK)
            {
                if (missionInfo.GetMissionValue() != missionValue)
                    continue;
            }

            mission.value += amount;
            if (mission.value > missionInfo.GetValue())
            {
                mission.value = missionInfo.GetValue();
            }
        }
    }

    /// <summary>
    /// The menu table price is multiplied by the buff manager's ingredient bonus, but only in STAGE
    /// mode.
    /// </summary>
    public int CalculateFinalMenuPrice(int menuIndex)
    {
        var menuInfo = YATAI.GET.TABLE().GetMenuTableData(menuIndex);

        var finalPrice = menuInfo.GetFinalPrice();

        if (curMode == enPlayMode.STAGE)
            finalPrice *= buffEffectManager.GetIngredientPriceBonus(menuInfo.GetIngredientList());

        return finalPrice;
    }

    /// <summary>
    /// angryStep indexes the tip table. A zero base tip returns zero with no bonuses. Otherwise the
    /// upgrade bonus is added, and in STAGE mode the result is multiplied by the tip buff and
    /// rounded; for example, 10 + 2 with a 1.5 buff gives 18.
    /// </summary>
    public float CalculateFinalTipPercent(int angryStep)
    {
        float tipPercent = PlayDefine.TIP_PERCENT[angryStep];

        if (tipPercent == 0)
        {
            return tipPercent;
        }

        tipPercent += YATAI.GET.DATA().GetUpgradeEffect().guestTipBonus;

        if (curMode == enPlayMode.STAGE)
        {
            tipPercent = Mathf.RoundToInt(tipPercent * buffEffectManager.GetTipBonus());
        }

        return tipPercent;
    }

    /// <summary>
    /// Besides returning the rank's bonus, in STAGE mode this adds the buff's bonus time for the
    /// rank to the clock. It shows the time effect only when that time is positive. Ranks with a
    /// zero bonus return before any time is added.
    /// </summary>
    public float CalculateFinalRankBonus(enCookRank rank)
    {
        var rankBonus = PlayDefine.RANK_BONUS[(int)rank];

        if (rankBonus == 0)
        {
            return rankBonus;
        }

        if (curMode == enPlayMode.STAGE)
        {
            var bonusTime = buffEffectManager.GetPerfectTimeBonus((int)rank);
            AddTime(bonusTime);
            if(bonusTime > 0f)
            {
                TimeGetEffect.CreateEffect(uiTimeGuage.transform.position, bonusTime);
            }
        }

        return rankBonus;
    }

    #endregion

    public float GetGuestSpawnTime()
    {
        if (curMode == enPlayMode.STAGE)
        {
            return stageData.GetGuestSpawnTime();
        }
        else
        {
            return 0f;
        }
    }

    /// <summary>
    /// Does nothing once time is out or every seat is taken.
    /// </summary>
    public void SpawnGuest()
    {
        if (remainTime <= 0)
            return;

        var guestCounterIndex = GetRandomVacantCounter();

        var tutorialManager = TutorialManager.GetInstance();
        // During tutorial step 2, up to page 207 on the restaurant spot, the guest always takes
        // seat 1, and no guest spawns while seat 1 is occupied.
        if (tutorialManager.CurrentStep == 2 && tutorialManager.GetTutorialPageIndex() <= 207 && GetStageData().GetSpotIndex() == (int)enSpot.RESTAURANT)
        {
            guestCounterIndex = 1;

            if (guestCounter[1] != null)
                return;
        }

        if (guestCounterIndex == -1)
        {
            return;
        }

        var trickIndex = GetTrickIndexFromTrickList();
        // Without a trick, one of guest types 1, 2 or 3 is picked, because the integer range
        // excludes its upper bound; a trick guest uses the trick's NPC index.
        var guestIndex = trickIndex == 0 ? UnityEngine.Random.Range(1, 4) : YATAI.GET.TABLE().GetTrickTableData(trickIndex).GetNpcIndex();
        var guest = (Instantiate(Resources.Load("Prefab/CoreGame/Guest")) as GameObject).GetComponent<Guest>();
        // The last argument counts down with the seat, so seat 0 passes 4 and seat 3 passes 1.
        guest.Initiate(guestIndex, guestCounterIndex, trickIndex, guestCounter.Length - guestCounterIndex);

        guestCounter[guestCounterIndex] = guest;

        // Every seated guest also goes on the auto-serve list; DestroyGuest removes it again.
        autoServeTargets.Add(guest);
    }

    public int GetRandomVacantCounter()
    {
        List<int> vacantCounter = new List<int>();

        for (int i = 0; i < PlayDefine.GUEST_COUNTER_NUM; i++)
        {
            if (guestCounter[i] == null)
            {
                vacantCounter.Add(i);
            }
        }

        if (vacantCounter.Count == 0)
        {
            return -1;
        }

        // Each vacant seat is equally likely to be picked.
        return vacantCounter[UnityEngine.Random.Range(0, vacantCounter.Count)];
    }

    /// <summary>
    /// Rolls 1 to 100 against cumulative ratios. For example, ratios of 20 and 30 map rolls 1–20 to
    /// the first trick, 21–50 to the second, and 51–100 to 0, meaning no trick.
    /// </summary>
    public int GetTrickIndexFromTrickList()
    {
        var randomNumber = UnityEngine.Random.Range(1, 101);
        var number = 0;

        foreach (var info in trickList)
        {
            number += info.ratio;
            if (randomNumber <= number)
            {
                return info.index;
            }
        }

        return 0;
    }

    /// <summary>
    /// The seat must be occupied. The guest leaves the auto-serve list before its object is
    /// destroyed, and the seat becomes vacant.
    /// </summary>
    public void DestroyGuest(int guestCounterIndex)
    {
        autoServeTargets.Remove(guestCounter[guestCounterIndex]);

        Destroy(guestCounter[guestCounterIndex].gameObject);
        guestCounter[guestCounterIndex] = null;
    }

    public int GetCurrentGuestNumber()
    {
        var number = 0;
        foreach (var guest in guestCounter)
        {
            if (guest != null)
            {
                number++;
            }
        }

        return number;
    }

    public void ForcedGuestOut()
    {
        foreach (var guest in guestCounter)
        {
            if (guest != null)
            {
                guest.ForceOut();
            }
        }

        foreach (var bar in waitingBars)
        {
            bar.SetActive(false);
        }
    }

    #region PostProcessTrick

    /// <summary>
    /// Launches one ingredient object per ingredient of the dish's menu from the fire marker's
    /// height at posX. It then lets the buff manager add bonus coins across the fire marker's
    /// width, in world units, into coinList.
    /// </summary>
    public void FireIngredient(Dish dish, float posX)
    {
        var menuData = TableManager.GetInstance().GetMenuTableData(dish.GetMenuIndex());

        var firePos = refFirePos.transform.position;
        firePos.x = posX;

        foreach (var ingIndex in menuData.GetIngredientList())
        {
            var singleIng = Ingredient.Create(ingIndex, firePos);
            singleIng.DoFire(-999f, -999f , -999f);
        }

        if (coinList == null)
            coinList = new List<BonusCoin>();

        float fireWidth = refFirePos.rectTransform.rect.width / 100f;
        buffEffectManager.CreateBonusCoin(fireWidth, flyingObjects, ref firePos, ref coinList);
    }

    /// <summary>
    /// Does nothing while an object trick is already flying.
    /// </summary>
    public void CheckFireTrick()
    {
        if (flyingTrick != null)
        {
            //if state is under action
            return;
        }

        var firePos = refFirePos.transform.position;
        var fireWidth = refFirePos.rectTransform.rect.width / 100f;
        // The launch point is random within the fire marker's width, centred on its position; for
        // example, a width of 4 at x 0 gives x between -2 and 2.
        firePos.x = refFirePos.transform.position.x + fireWidth * 0.5f - UnityEngine.Random.Range(0f, fireWidth);

        List<int> objectTrickGuest = new List<int>();

        // Only waiting guests with a trick count. Object tricks are candidates to launch now, and
        // post-processing tricks are queued for CheckPostProcessTrick.
        for (int i = 0; i < guestCounter.Length; i++)
        {
            if(guestCounter[i] == null)
            {
                continue;
            }
            if (guestCounter[i].GetCurState() != enGuestState.WAITING)
            {
                continue;
            }

            var trickIndex = guestCounter[i].GetTrickIndex();

            if (trickIndex == 0)
                continue;

            if(YATAI.GET.TABLE().GetTrickTableData(trickIndex).GetTrickType() == enTrickType.OBJECT)
            {
                objectTrickGuest.Add(i);
            }
            else if(YATAI.GET.TABLE().GetTrickTableData(trickIndex).GetTrickType() == enTrickType.POSTPROCESSING)
            {
                postTrickGuest.Add(i);
            }
        }

        if(objectTrickGuest.Count == 0)
        {
            //can not found vaild objective case for period
            return;
        }

        var guest = guestCounter[objectTrickGuest[UnityEngine.Random.Range(0, objectTrickGuest.Count)]];
        // Trick indices 1 to 5 map to the five trick objects; any other index leaves flyingTrick
        // null, but the guest effect still plays.
        switch (guest.GetTrickIndex())
        {
            case 1:
                flyingTrick = Frypan.Create(firePos);
                break;
            case 2:
                flyingTrick = Ketchup.Create(firePos);
                break;
            case 3:
                flyingTrick = Harisenbon.Create(firePos);
                break;
            case 4:
                flyingTrick = Bomb.Create(firePos);
                break;
            case 5:
                flyingTrick = RedBomb.Create(firePos);
                break;
        }

        TrickGuestEffect.Create(guest.GetGuestIndex());
    }

    public void CheckPostProcessTrick(float deltaTime)
    {
        // A collected guest may leave its seat before the countdown ends.
        postTrickGuest.RemoveAll(i => guestCounter[i] == null);
        if(postTrickGuest.Count == 0)
        {
            return;
        }

        // Runs only while the countdown is armed. When it reaches zero, one random queued guest's
        // trick is applied to every Ingredient under the flying container. The countdown is then
        // disarmed and the queue cleared, so each firing triggers at most one post-processing
        // trick.
        if(postTrickUpdateTime <= 0f)
        {
            return;
        }

        postTrickUpdateTime -= deltaTime;

        if(postTrickUpdateTime > 0f)
        {
            return;
        }

        var guest = guestCounter[postTrickGuest[UnityEngine.Random.Range(0, postTrickGuest.Count)]];

        foreach(Transform child in flyingObjects.transform)
        {
            var ingredient = child.GetComponent<Ingredient>();
            if(ingredient == null)
            {
                continue;
            }
            ingredient.DoPostProcessTrick(guest.GetTrickIndex());
        }

        TrickGuestEffect.Create(guest.GetGuestIndex());

        postTrickUpdateTime = 0f;

        postTrickGuest.Clear();
    }

    #endregion

    #region Cooking

    /// <summary>
    /// Picks the first plate without a dish; if every plate holds a dish, the request is ignored.
    /// </summary>
    public void TryCooking(int menuIndex)
    {
        var cookingPlateIndex = -1;
        for (int i = 0; i < cookingPlate.Count; i++)
        {
            if (cookingPlate[i].GetDish() == null)
            {
                cookingPlateIndex = i;
                break;
            }
        }

        if (cookingPlateIndex == -1)
        {
            return;
        }

        // Gathering starts before the dish is made. StartGatheringMode is a no-op if gathering is
        // already active.
        StartGatheringMode();

        cookingPlate[cookingPlateIndex].MakeDish(menuIndex);

        // The waiter type is picked from 1 to 8, because the integer range excludes its upper
        // bound.
        var randomIndex = UnityEngine.Random.Range(1, 9);
        var waiter = Waiter.Create(randomIndex);

        waiter.TryCooking(cookingPlate[cookingPlateIndex]);
    }

    #endregion

    #region Fire Ingredient

    /// <summary>
    /// Firing a dish's ingredients also arms the post-processing trick countdown that UpdatePlay
    /// advances.
    /// </summary>
    public void FireIngredientsFromDish(CookingPlate plate, float posX)
    {
        FireIngredient(plate.GetDish(), posX);
        postTrickUpdateTime = PlayDefine.POSTPROCESSING_TRICK_TIME;
    }

    #endregion

    #region Gathering

    /// <summary>
    /// Entered once per gathering. Entering also rolls for an object trick and queues
    /// post-processing trick guests through CheckFireTrick.
    /// </summary>
    public void StartGatheringMode()
    {
        if (gatheringState)
        {
            return;
        }

        gatheringState = true;

        SoundManager.GetInstance().PlaySE(UISEIndex.FlyOut, BGMMode.KeepPlaying);
        gatheringScreen.gameObject.SetActive(true);

        chef.DoCookActionLooping(enChefDir.CURRENT);
        CheckFireTrick();
    }

    /// <summary>
    /// Clears the trick, the bonus coins and the post-trick queue. Ingredients in flight are not
    /// touched here; ForceCancelGatheringState handles those.
    /// </summary>
    public void EndGatheringMode()
    {
        if (!gatheringState)
        {
            return;
        }

        gatheringState = false;

        gatheringScreen.gameObject.SetActive(false);

        if (flyingTrick != null)
        {
            flyingTrick.ChangeState(enTrickState.DESTROY);
            flyingTrick = null;
        }

        if(coinList != null)
        {
            if(coinList.Count > 0)
            {
                foreach(var coin in coinList)
                {
                    coin.ChangeState(enBonusCoinState.DESTROY);
                }
                coinList.Clear();
            }
        }

        chef.DoIdleActionLooping(enChefDir.CURRENT);

        postTrickGuest.Clear();
    }

    /// <summary>
    /// Ends gathering only when no plate holds a dish still in the GATHERING state, which is also
    /// the case when every plate is empty.
    /// </summary>
    public void CheckEndGatheringMode()
    {
        var endFlag = true;
        foreach (var plate in cookingPlate)
        {
            var dish = plate.GetDish();
            if (dish != null && dish.GetState() == enDishState.GATHERING)
            {
                endFlag = false;
                break;
            }
        }

        if (endFlag)
        {
            EndGatheringMode();
        }
    }

    /// <summary>
    /// Destroys everything from the current gathering: flying ingredients, held ingredients and the
    /// dishes on all plates, whatever their state. It then ends gathering and sets the hand to
    /// NO_USE.
    /// </summary>
    public void ForceCancelGatheringState()
    {
        if (!gatheringState)
            return;

        foreach (Transform child in flyingObjects.transform)
        {
            var ingredient = child.GetComponent<Ingredient>();
            if (ingredient == null)
                continue;
            ingredient.ChangeState(enIngredientState.DESTROY);
        }

        foreach (var ing in hand.GetGrabbedList())
        {
            ing.ChangeState(enIngredientState.DESTROY);
        }

        foreach (var plate in cookingPlate)
        {
            var dish = plate.GetDish();
            if (dish == null)
                continue;
            dish.DestroyDish();
        }

        EndGatheringMode();

        hand.ChangeState(enHandState.NO_USE);
    }

    #endregion

    #region Dish and Drink - Cooking Ingredient 

    /// <summary>
    /// Each gathering dish that is not already PERFECT builds a list of ingredients it still needs.
    /// Each held ingredient not bound to a PERFECT dish is bound to the first dish still needing
    /// its index, and one need is consumed. When a dish's list empties, it ranks GREAT if
    /// needIngNumber equals totalIngNumber and GOOD otherwise.
    /// </summary>
    public void CheckMoveTargetOfIngredients()
    {
        var ingNeedCheckList = new List<CheckNeedIngList>();
        foreach(var plate in cookingPlate)
        {
            var dish = plate.GetDish();
            if (dish == null)
            {
                continue;
            }
            if (dish.GetState() != enDishState.GATHERING)
            {
                continue;
            }
            if(dish.GetCookRank() == enCookRank.PERFECT)
            {
                continue;
            }
            ingNeedCheckList.Add(dish.MakeCheckNeedIngList());
        }

        foreach(var ing in hand.GetGrabbedList())
        {
            if (ing.GetDish() != null && ing.GetDish().GetCookRank() == enCookRank.PERFECT)
                continue;

            foreach(var item in ingNeedCheckList)
            {
                if (!item.needList.Contains(ing.GetIndex()))
                {
                    continue;
                }

                ing.SetDish(item.dish);
                item.needList.Remove(ing.GetIndex());
                if(item.needList.Count == 0)
                {
                    if(item.needIngNumber == item.totalIngNumber)
                    {
                        item.dish.SetCookRank(enCookRank.GREAT);
                    }else
                    {
                        item.dish.SetCookRank(enCookRank.GOOD);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Encodes the held ingredients in grab order as two characters each. An ingredient already on
    /// a PERFECT dish becomes "##"; any other becomes its two-digit index and loses its binding. A
    /// dish turns PERFECT when its check string appears at an even offset, which means a
    /// consecutive run of grabs. For example, grabs 3, 12, 5 give "031205", and "1205" matches at
    /// offset 2, so ingredients 1 and 2 are bound.
    /// </summary>
    public void CheckPerfectRank()
    {
        var checkString = string.Empty;
        var grabbedList = hand.GetGrabbedList();
        foreach(var ing in grabbedList)
        {
            if (ing.GetDish() != null && ing.GetDish().GetCookRank() == enCookRank.PERFECT)
            {
                checkString += "##";
            }
            else
            {
                checkString += string.Format("{0:00}", ing.GetIndex());
                ing.SetDish(null);
            }
        }

        foreach (var plate in cookingPlate)
        {
            if(plate.GetDish() == null)
            {
                continue;
            }
            if (!plate.GetDish().CanbePerfect())
            {
                continue;
            }
            var perfectCheckString = plate.GetDish().GetPerfectCheckString();
            var location = checkString.IndexOf(perfectCheckString);
            // A match at an odd offset straddles two entries, so the search goes on to the next
            // match on an even offset.
            while (location % 2 == 1)
            {
                location = checkString.IndexOf(perfectCheckString, location + 1);
            }
            // In C#, -1 % 2 is -1, so a failed search leaves the loop above and lands here.
            if (location <= -1)
            {
                continue;
            }
            plate.GetDish().SetCookRank(enCookRank.PERFECT);
            var ingNeedStart = location / 2;
            var ingNeedEnd = ingNeedStart + perfectCheckString.Length / 2 - 1;
            var checkChars = checkString.ToCharArray();
            for (var i = ingNeedStart; i <= ingNeedEnd; i++)
            {
                grabbedList[i].SetDish(plate.GetDish());
                // Masking the used pair with "##" keeps a later plate from claiming the same
                // ingredients.
                checkChars[i * 2] = '#';
                checkChars[i * 2 + 1] = '#';
            }

            YATAI.GET.DATA().AddPerfectOrderKnownList(plate.GetDish().GetMenuIndex());

            checkString = new string(checkChars);
        }

        // Leaves ingredients bound only to PERFECT dishes.
        foreach(var ing in grabbedList)
        {
            if(ing.GetDish() == null)
            {
                continue;
            }
            if(ing.GetDish().GetCookRank() == enCookRank.PERFECT)
            {
                continue;
            }
            ing.SetDish(null);
        }
    }
    #endregion

    #region Dish Delivering to Guest

    public void UpdateGuestOrderBalloon()
    {
        var readyDish = GetReadyDishList();
        foreach (var guest in guestCounter)
        {
            if (guest == null)
                continue;

            guest.GetOrderBalloon().CheckDishReady(readyDish);
        }
    }

    /// <summary>
    /// Collects dishes in the CATCHED or READY state, from plates first and then from drink
    /// servers.
    /// </summary>
    public List<Dish> GetReadyDishList()
    {
        var readyDish = new List<Dish>();

        foreach (var plate in cookingPlate)
        {
            if (plate.GetDish() == null)
            {
                continue;
            }
            if (plate.GetDish().GetState() == enDishState.CATCHED ||
                plate.GetDish().GetState() == enDishState.READY)
            {
                readyDish.Add(plate.GetDish());
            }
        }
        foreach (var drink in drinkServer)
        {
            if (drink.GetDish() == null)
            {
                continue;
            }
            if (drink.GetDish().GetState() == enDishState.CATCHED ||
                drink.GetDish().GetState() == enDishState.READY)
            {
                readyDish.Add(drink.GetDish());
            }
        }

        return readyDish;
    }

    /// <summary>
    /// Mirrors the occupied seats; guests are added in SpawnGuest and removed in DestroyGuest.
    /// </summary>
    private List<Guest> autoServeTargets = new List<Guest>();

    /// <summary>
    /// Runs only when the auto-serve buff triggers. It sorts the targets in place by ascending
    /// waiting time and then tries to serve each in turn.
    /// </summary>
    private void AutoServe()
    {
        if(autoServeTargets.Count > 0)
        {
            autoServeTargets.Sort(CompareByWaitingTime);
            foreach(var guest in autoServeTargets)
            {
                DoAutoServeToGuest(guest);
            }
        }
    }

    /// <summary>
    /// Waiting times are truncated to whole seconds, so guests within the same second compare as
    /// equal.
    /// </summary>
    private static int CompareByWaitingTime(Guest a, Guest b)
    {
        return (int)a.GetWaitingTime() - (int)b.GetWaitingTime();
    }

    /// <summary>
    /// Only waiting or eating guests are served. Each order that is neither served nor already on
    /// its way gets the first completed READY dish or drink with the same menu. The order is then
    /// marked COMMING, so later passes skip it. Every guest's balloon is refreshed at the end.
    /// </summary>
    public void DoAutoServeToGuest(Guest guest)
    {
        if(guest == null)
        {
            return;
        }

        if(guest.GetCurState() != enGuestState.WAITING && guest.GetCurState() != enGuestState.EATING)
        {
            return;
        }

        foreach (var order in guest.GetOrderBalloon().orderMenu)
        {
            if (order.GetState() == enOrderMenuState.SERVED)
            {
                continue;
            }
            if (order.GetState() == enOrderMenuState.COMMING)
            {
                continue;
            }
            var menuInfo = YATAI.GET.TABLE().GetMenuTableData(order.GetMenuIndex());
            if (menuInfo.GetMenuType() == enMenuType.DISH)
            {
                foreach (var plate in cookingPlate)
                {
                    if (plate.GetDish() == null)
                        continue;
                    if (!plate.GetDish().completeCooking)
                        continue;
                    if (plate.GetDish().GetState() != enDishState.READY)
                        continue;

                    if (plate.GetDish().GetMenuIndex() == order.GetMenuIndex())
                    {
                        plate.GetDish().AutoServing(guest);
                        order.ChangeState(enOrderMenuState.COMMING);
                        break;
                    }
                }
            }
            else if (menuInfo.GetMenuType() == enMenuType.DRINK)
            {
                foreach (var drink in drinkServer)
                {
                    if (drink.GetDish() == null)
                        continue;
                    if (!drink.GetDish().completeCooking)
                        continue;
                    if (drink.GetDish().GetState() != enDishState.READY)
                        continue;

                    if (drink.GetDish().GetMenuIndex() == order.GetMenuIndex())
                    {
                        drink.GetDish().AutoServing(guest);
                        order.ChangeState(enOrderMenuState.COMMING);
                        break;
                    }
                }
            }
        }

        UpdateGuestOrderBalloon();
    }

    #endregion Dish and Drink

    #region Play Item Icon
    /// <summary>
    /// Icons are spaced one unit apart and centred; three items sit at -1, 0 and 1, and each
    /// appears 0.1 s after the previous one.
    /// </summary>
    public void ShowPlayItemIcons()
    {
        var startX = 1f * (YATAI.GET.DATA().GetCurUseItems().Count - 1) * -0.5f;
        var delay = 0f;

        foreach (var index in YATAI.GET.DATA().GetCurUseItems())
        {
            var newIcon = PlayItemIcon.Create(index, playItemIcons);
            playItemIconList.Add(newIcon);

            newIcon.transform.localPosition = new Vector3(startX, 0f, 0f);

            newIcon.StartShowAnimation(delay);

            startX += 1f;
            delay += 0.1f;
        }
    }

    public void MovePlayItemIcons()
    {
        var delay = 0f;
        foreach (var icon in playItemIconList)
        {
            // Function type values start at 1, so type 1 uses show position 0.
            icon.StartMoveAnimation(delay, playItemShowPos[(int)icon.GetFunction().type - 1].transform.position);
            delay += 0.1f;
        }
    }

    public void SetTrickShieldIconAmount(int newAmount)
    {
        foreach (var icon in playItemIconList)
        {
            if (icon.GetFunction().type == enPlayItemFunctionType.PROTECT_FROM_TRICK)
            {
                icon.UpdateText(newAmount);
            }
        }
    }

    #endregion

    #region Cameara Control
    /// <summary>
    /// Shakes the main camera for half a second, then puts it back at the origin at z -10.
    /// </summary>
    public void ShakeCamera(float duration)
    {
        Camera.main.DOShakePosition(0.5f, 0.5f, 10, 90).OnComplete(() =>
        {
            Camera.main.transform.position = new Vector3(0f, 0f, -10f);
        });
    }
    #endregion Camera

    #region Time Over
    /// <summary>
    /// Slides the banner in from x 7 to the centre, then pulses its scale through 0.8, then 1.4 for
    /// Japanese or 1.1 otherwise, then 1. It then slides out to x -7 and hides the banner.
    /// </summary>
    public void ShowTimeOver()
    {
        float bigScale = YATAI.GET.DATA().GetCurLanguageType() == enLanguageType.JA ? 1.4f : 1.1f;
        var endPos = timeOverImage.transform.position;
        timeOverImage.gameObject.SetActive(true);
        timeOverImage.transform.position = new Vector3(7.0f, endPos.y, 0f);

        timeOverImage.transform.DOMoveX(0f, 0.75f).SetEase(Ease.OutElastic).OnComplete(() =>
        {
            var showSequence = DG.Tweening.DOTween.Sequence();

            showSequence.Append(timeOverImage.transform.DOScale(0.8f, 0.4f).SetEase(Ease.OutElastic));
            showSequence.Append(timeOverImage.transform.DOScale(bigScale, 1f).SetEase(Ease.OutElastic));
            showSequence.Append(timeOverImage.transform.DOScale(1f, 0.2f));
            showSequence.Append(timeOverImage.transform.DOMoveX(-7f, 0.3f).SetEase(Ease.InSine));
            showSequence.AppendCallback(() => {
                timeOverImage.gameObject.SetActive(false);
            });
        });
    }
    #endregion Time Over

    #region Button Event

    public void OnClickPauseMenu()
    {
        Resume();
    }

    /// <summary>
    /// Toggles the pause, and the time scale flips between 0 and 1. The popup is created only when
    /// going from playing to paused outside the tutorial, because playPaused is read before it
    /// flips.
    /// </summary>
    public void Resume(bool isTutorial = false)
    {
        if (!isPauseEnable)
        {
            return;
        }

        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        Time.timeScale = Time.timeScale <= 0 ? 1.0f : 0f;

        if (!playPaused && !isTutorial)
            GamePausePopup.Create();

        playPaused = !playPaused;
    }

    /// <summary>
    /// Unlike Resume, this always pauses, then flags the back key as handled.
    /// </summary>
    public void ResumeByAndroidBackKey()
    {
        if (!isPauseEnable)
            return;

        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        Time.timeScale = 0;
        GamePausePopup.Create();

        playPaused = true;

        AndroidBackKeyChecker.GetInstance().SetBackKeyDown(true);
    }

    /// <summary>
    /// Restores the time scale first, since pausing sets it to 0, and then leaves the play scene in
    /// STAGE mode.
    /// </summary>
    public void Retire()
    {
        Time.timeScale = 1f;

        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);

        if (curMode == enPlayMode.STAGE)
        {
            StagePlayScene.GetInstance().ExitPlayScene(true);
        }
    }

    public void ConfirmRetire()
    {
        // The positive button runs the retire; the negative button has no callback.
        string description = YATAI.GET.TABLE().GetText("ConfirmRetire");
        string[] buttonText = new string[] {
            YATAI.GET.TABLE().GetText("CommonPositive"),
            YATAI.GET.TABLE().GetText("CommonNegative"),
        };

        System.Action[] callbacks = new System.Action[]
        {
            ExecuteRetire,
            null,
        };

        CommonPopup.Create(description, buttonText, callbacks, "PopupUI", 100, false);
    }

    private void ExecuteRetire()
    {
        Retire();
    }

    public void SetWaitingBarVisibility(int index, bool visibility)
    {
        waitingBars[index].SetActive(visibility);
    }

    #region ActiveSkill

    /// <summary>
    /// Ignored while paused or gathering. StartActiveSkill runs before the condition check, and the
    /// effects follow only when the check passes.
    /// </summary>
    public void OnClickActiveSkillButton()
    {
        if (playPaused)
            return;
        if (gatheringState)
            return;

        buffEffectManager.StartActiveSkill();

        if (buffEffectManager.CheckActiveSkillCondition())
        {
            SetActiveSkillBalloonVisibility(true);

            LogSender.GALogChefSkillUsed();
            isActiveSkillUsed = true;
            uiTimeGuage.SetAutoSkillFalse();

            SoundManager.GetInstance().PlaySE(UISEIndex.Gacha, BGMMode.KeepPlaying);

            var chefTop = GetChef().heightTop.transform.position;
            var offset = chefTop.y - GetChef().transform.position.y;
            var effectPos = GetChef().transform.position;
            // The use effect is placed 85% of the way from the chef's base to its head marker; for
            // example, a base at y 0 with the top at y 2 gives 1.7.
            effectPos.y += offset * 0.85f;

            SpineEffect.CreateUseSkill(effectPos, 0.4f);
            duringSkillEffect = SpineEffect.CreateDuringSkill(GetChef().transform.position);
        }
    }

    /// <summary>
    /// percent sets the clock fill; at zero or below the balloon is hidden and the during-skill
    /// effect is destroyed.
    /// </summary>
    public void ShowActiveSkillDuration(float percent)
    {
        activeSkillClock.fillAmount = percent;

        if(percent <= 0f)
        {
            SetActiveSkillBalloonVisibility(false);
            if(duringSkillEffect != null)
            {
                duringSkillEffect.DestroySelf();
            }
        }
    }

    public void SetActiveSkillBalloonVisibility(bool visibility)
    {
        if (visibility)
        {
            YATAI.Common.SetLanguageText(activeSkillNameText, buffEffectManager.GetActiveSkillName(), false);
            var showSequence = DG.Tweening.DOTween.Sequence();
            // Showing tweens the balloon's scale from its current value to 0.7 with an elastic
            // ease; hiding sets its scale to zero at once.
            showSequence.Append(activeSkillBalloon.transform.DOScale(0.7f, 0.5f).SetEase(Ease.OutElastic, 1.2f));
        }
        else
        {
            activeSkillBalloon.transform.localScale = Vector3.zero;
        }
    }

    #endregion

    #region Tap Control
    public void ShowTouchGuage(bool showFlag, float time = 0f)
    {
        if (!showFlag)
        {
            touchGuage.gameObject.SetActive(false);
            touchGugageBack.gameObject.SetActive(false);
        }
        else
        {
            touchGuage.gameObject.SetActive(true);
            // The time is shown with two decimals, for example 1.50.
            touchGuage.text = string.Format("{0:0.00}", time);
            touchGugageBack.gameObject.SetActive(true);
        }
    }

    public void ForceReleaseTap()
    {
        hand.ForceReleaseTap();
    }
    #endregion Tap

    #region OpenClose Control

    private void OpenDoor()
    {
        door.transform.DOMove(new Vector3(2.45f, 2.49f, 1.0f), 0.5f);
    }

    /// <summary>
    /// The completion callback sets finishClosingDoor, which lets UpdatePlay end the round.
    /// </summary>
    private void CloseDoor()
    {
        door.transform.DOMove(new Vector3(1.09f, 2.94f, 1.0f), 0.5f).OnComplete(() => {
            finishClosingDoor = true;
        });
    }
    #endregion

    #endregion

    #endregion

}
