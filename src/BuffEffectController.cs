/*
 * Holds one play session's chef skill and item buffs and turns them into multipliers, flat bonuses
 * and flags for the game code. Init resets the state and must run before OnUpdate does anything.
 * SetBuffData then loads the chef's active and passive skill rows and the chosen item rows from
 * the table manager. The active skill applies only after StartActiveSkill, until OnUpdate counts
 * its duration down to zero; after that it cannot start again until Init runs. The passive skill
 * applies whenever it is loaded, and item effects apply whenever at least one item is selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffEffectController
{

    #region Member Variables

    /// <summary>
    /// Inclusive bounds for the number of coins CreateBonusCoin spawns. The max is passed as max +
    /// 1 because integer Random.Range excludes its upper bound, which gives 3 to 5 coins.
    /// </summary>
    const int BONUS_COIN_AMOUNT_MIN = 3;
    const int BONUS_COIN_AMOUNT_MAX = 5;

    /// <summary>
    /// startActiveSkill marks the skill as triggered. canUseActiveSkill turns false for good once
    /// the duration runs out. activeSkillDuration holds the remaining seconds. All three must allow
    /// it for CheckActiveSkillCondition to pass.
    /// </summary>
    bool startActiveSkill = false;
    bool canUseActiveSkill = false;
    float activeSkillDuration = 0.0f;

    ChefSkillTableData activeSkillBuffData;
    ChefSkillTableData passiveSkillBuffData;

    /// <summary>
    /// The item rows chosen for the session. A non-empty list is the only condition that item
    /// effects check.
    /// </summary>
    List<PlayItemTableData> selectedItemBuffData;
    /// <summary>
    /// Remaining trick protections, summed from every PROTECT_FROM_TRICK item and spent one at a
    /// time by CheckTrickProtection.
    /// </summary>
    int protectionCount = 0;

    /// <summary>
    /// Keeps OnUpdate from counting down before Init has reset the skill state.
    /// </summary>
    bool isInitialized = false;

    #endregion



    #region Frame Update

    public void OnUpdate()
    {
        if (!isInitialized)
            return;

        UpdateActiveSkillDuration();
    }

    public void Init()
    {
        startActiveSkill = false;
        canUseActiveSkill = true;
        activeSkillDuration = 0.0f;

        activeSkillBuffData = null;
        passiveSkillBuffData = null;

        // An existing list is cleared rather than replaced, so a repeated Init drops the old
        // items.
        if (selectedItemBuffData != null)
        {
            selectedItemBuffData.Clear();
        }
        else
        {
            selectedItemBuffData = new List<PlayItemTableData>();
        }

        protectionCount = 0;

        isInitialized = true;
    }

    #endregion


    public void SetBuffData(int chefIndex, List<int> itemIndex)
    {
        // Set Active Skill
        int skillIndex = YATAI.GET.TABLE().GetChefTableData(chefIndex).GetActiveSkillIndex();
        // A skill index of zero or less leaves that skill null, which disables every check that
        // depends on it. Items and protections are added on top of the current state, so two calls
        // without Init in between count the items twice.
        if (skillIndex > 0)
        {
            activeSkillBuffData = YATAI.GET.TABLE().GetChefSkillTableData(skillIndex);
            // The duration is copied so it can be counted down while the table keeps the full
            // length, which UpdateActiveSkillDuration later uses for progress.
            activeSkillDuration = activeSkillBuffData.GetChefSkillDuration();
        }

        // Set Passive Skill
        skillIndex = YATAI.GET.TABLE().GetChefTableData(chefIndex).GetPassiveSkillIndex();
        if (skillIndex > 0)
        {
            passiveSkillBuffData = YATAI.GET.TABLE().GetChefSkillTableData(skillIndex);
        }

        // Set Item
        foreach (int index in itemIndex)
        {
            PlayItemTableData tableData = YATAI.GET.TABLE().GetPlayItemTableData(index);
            selectedItemBuffData.Add(tableData);

            if (tableData.GetFunction().type == enPlayItemFunctionType.PROTECT_FROM_TRICK)
            {
                SetProtectionCount(tableData.GetFunction().value);
            }
        }
    }

    void SetProtectionCount(int amount)
    {
        protectionCount += amount;
    }


    #region Resource, ScoreBonus

    /// <summary>
    /// 스킬/아이템 효과로 호출되는 메서드에서 결과값 계산할때 공통으로 호출될 메서드
    /// (리턴값) 계산된 결괏값
    /// </summary>
    public int CalculateSkillAndItemScoreBonus(int tempValue)
    {
        // Each multiplier is rounded on its own. With an active 1.5 skill and items giving +20%, a
        // base of 10 becomes 15 and then 18.
        tempValue = Mathf.RoundToInt(tempValue * GetScoreBonusByActiveSkill());

        tempValue = Mathf.RoundToInt(tempValue * GetScoreBonusByItem());
        return tempValue;
    }

    #endregion



    #region Util

    public void StartActiveSkill()
    {
        startActiveSkill = true;
    }

    public string GetActiveSkillName()
    {
        return YATAI.GET.TABLE().GetText(activeSkillBuffData.GetChefSkillName());
    }

    public Vector2 GetActiveSkillBalloonPosition()
    {
        return Vector2.one;
    }

    public float GetCookingTimeBonus(int menuIndex)
    {
        float tempResult = 1.00f;
        if (CheckActiveSkillCondition())
        {
            ChefSkillFunction function = activeSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.AC_REDUCE_COOKINGTIME)
            {
                // A value1 of 0 matches every menu. Otherwise value1 must equal the menu's type as
                // an int, and value2 is returned. All other cases give the neutral 1.0.
                if (function.value1 == 0 || function.value1 == (int)YATAI.GET.TABLE().GetMenuTableData(menuIndex).GetMenuType())
                {
                    tempResult = function.value2;
                }
            }
        }
        return tempResult;
    }

    /// <summary>
    /// (리턴값) 최종 보너스 배율
    /// </summary>
    float GetScoreBonusByActiveSkill()
    {
        float tempResult = 1.00f;
        if (CheckActiveSkillCondition())
        {
            ChefSkillFunction function = activeSkillBuffData.GetChefSkillFunction();
            // Only an AC_ADD_EXTRASCORE_ALL skill changes this multiplier. value2 replaces 1.0
            // rather than being added to it.
            if (function.type == enChefSkillFunctionType.AC_ADD_EXTRASCORE_ALL)
            {
                tempResult = function.value2;
            }
        }
        return tempResult;
    }

    /// <summary>
    /// 팁 보너스 : 주방장 스킬(AC_ADD_EXTRATIP)에 적용됨 / (리턴값) 최종 보너스 배율
    /// </summary>
    public float GetTipBonus()
    {
        float tempResult = 1.00f;
        if (CheckActiveSkillCondition())
        {
            ChefSkillFunction function = activeSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.AC_ADD_EXTRATIP)
            {
                tempResult = function.value2;
            }
        }
        return tempResult;
    }

    /// <summary>
    /// 시간흐름 보너스 : 주방장 스킬(AC_SLOW_TIMEFLOW)에 적용됨 / (리턴값) 최종 보너스 배율
    /// </summary>
    public float GetTimeFlowBonus()
    {
        float tempResult = 1.00f;
        if (CheckActiveSkillCondition())
        {
            ChefSkillFunction function = activeSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.AC_SLOW_TIMEFLOW)
            {
                tempResult = function.value2;
            }
        }
        return tempResult;
    }

    /// <summary>
    /// Like CheckAutoServe, this is true only while the active skill runs and its function type
    /// matches.
    /// </summary>
    public bool CheckAutoDrink()
    {
        bool tempResult = false;
        if (CheckActiveSkillCondition())
        {
            ChefSkillFunction function = activeSkillBuffData.GetChefSkillFunction();
            tempResult = (function.type == enChefSkillFunctionType.AC_AUTOCOOK_DRINK);
        }
        return tempResult;
    }

    public bool CheckAutoServe()
    {
        bool tempResult = false;
        if (CheckActiveSkillCondition())
        {
            ChefSkillFunction function = activeSkillBuffData.GetChefSkillFunction();
            tempResult = (function.type == enChefSkillFunctionType.AC_AUTO_SERVICE);
        }
        return tempResult;
    }

    public bool CheckActiveSkillCondition()
    {
        // The null check matters because callers read activeSkillBuffData's function right after a
        // true result.
        return (startActiveSkill && canUseActiveSkill && activeSkillDuration > 0.0f && activeSkillBuffData != null);
    }

    void UpdateActiveSkillDuration()
    {
        if (!startActiveSkill)
            return;
        if (!canUseActiveSkill)
            return;
        if (activeSkillDuration <= 0.0f)
            return;

        // Counts down by frame time. The frame that reaches zero or below also clears both flags,
        // so the skill stops and stays unavailable.
        activeSkillDuration -= Time.deltaTime;
        if (activeSkillDuration <= 0.0f)
        {
            startActiveSkill = false;
            canUseActiveSkill = false;
        }
        // The displayed progress is remaining over full duration; for example, 2.5 of 10 seconds
        // gives 0.25. On the final frame it can be zero or slightly negative.
        YATAI.GET.COREGAME().ShowActiveSkillDuration(activeSkillDuration / activeSkillBuffData.GetChefSkillDuration());
    }

    #region Passive Skill

    public int GetCoinScoreBonus()
    {
        // Passive score bonuses default to 0, because they are flat amounts. value2 is truncated
        // to an int before the score multipliers apply.
        int tempResult = 0;
        if (CheckPassiveSkillCondition())
        {
            ChefSkillFunction function = passiveSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.PS_THROW_COIN)
            {
                tempResult = CalculateSkillAndItemScoreBonus((int)function.value2);
            }
        }
        return tempResult;
    }

    public void CreateBonusCoin(float sizeX, GameObject flyingObjects, ref Vector3 firePos, ref List<BonusCoin> coinList)
    {
        if (CheckPassiveSkillCondition())
        {
            ChefSkillFunction function = passiveSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.PS_THROW_COIN)
            {
                int amount = Random.Range(BONUS_COIN_AMOUNT_MIN, BONUS_COIN_AMOUNT_MAX + 1);
                for (int i = 0; i < amount; ++i)
                {
                    // Each coin's x is spread across a width of sizeX centred on the fire
                    // reference point: sizeX/2 minus a random 0 to sizeX gives -sizeX/2 to
                    // +sizeX/2. Because firePos is passed by ref, the caller's vector ends holding
                    // the last coin's x.
                    firePos.x = YATAI.GET.COREGAME().refFirePos.transform.position.x + sizeX * 0.5f - Random.Range(0.0f, sizeX);
                    BonusCoin bc = BonusCoin.Create(firePos);

                    bc.DoFire(-999.0f, -999.0f, -999.0f);
                    bc.transform.SetParent(flyingObjects.transform);
                    coinList.Add(bc);
                }
            }
        }
    }

    public int GetRecycleBinScoreBonus()
    {
        int tempResult = 0;
        if (CheckPassiveSkillCondition())
        {
            ChefSkillFunction function = passiveSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.PS_GETBONUS_RECYCLEBIN)
            {
                tempResult = CalculateSkillAndItemScoreBonus((int)function.value2);
            }
        }
        return tempResult;
    }

    public float GetPerfectTimeBonus(int rank)
    {
        float tempResult = 0.0f;
        if (CheckPassiveSkillCondition())
        {
            ChefSkillFunction function = passiveSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.PS_ADD_PLAYTIME_FROMRANK)
            {
                // value1 names the one rank that earns extra time. Any other rank gets 0.
                if (function.value1 == rank)
                {
                    tempResult = function.value2;
                }
            }
        }
        return tempResult;
    }

    public int GetIngredientScoreBonus(int ingIndex)
    {
        int tempResult = 0;
        if (CheckPassiveSkillCondition())
        {
            ChefSkillFunction function = passiveSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.PS_GETBONUS_GRABINGREDIENT)
            {
                if (function.value1 == ingIndex)
                {
                    tempResult = CalculateSkillAndItemScoreBonus((int)function.value2);
                }
            }
        }
        return tempResult;
    }

    public int GetTrickScoreBonus(int trickIndex)
    {
        int tempResult = 0;
        if (CheckPassiveSkillCondition())
        {
            ChefSkillFunction function = passiveSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.PS_GETBONUS_GRABTRICK)
            {
                if (function.value1 == trickIndex)
                {
                    tempResult = CalculateSkillAndItemScoreBonus((int)function.value2);
                }
            }
        }
        return tempResult;
    }

    public int GetIngredientPriceBonus(List<int> ingList)
    {
        // Unlike the score bonuses, this defaults to 1. The first ingredient in the list equal to
        // value1 returns value2 truncated to an int, and later matches are never reached.
        int tempResult = 1;
        if (CheckPassiveSkillCondition())
        {
            ChefSkillFunction function = passiveSkillBuffData.GetChefSkillFunction();
            if (function.type == enChefSkillFunctionType.PS_CHANGEPRICE_FROMINGREDIENT)
            {
                foreach (var ingIndex in ingList)
                {
                    if (function.value1 == ingIndex)
                    {
                        tempResult = (int)function.value2;
                        break;
                    }
                }
            }
        }
        return tempResult;
    }

    bool CheckPassiveSkillCondition()
    {
        // Passive effects need only a loaded skill row; there is no timer or start flag.
        return (passiveSkillBuffData != null);
    }

    #endregion

    #endregion


    #region Item Buff Effect Functions

    public int GetPlayTimeBonus()
    {
        int tempResult = 0;
        if (CheckItemCondition())
        {
            foreach (PlayItemTableData item in selectedItemBuffData)
            {
                if (item.GetFunction().type == enPlayItemFunctionType.ADD_PLAY_TIME)
                {
                    // This is an assignment, not a sum. With several ADD_PLAY_TIME items, only the
                    // last one in the list counts.
                    tempResult = item.GetFunction().value;
                }
            }
        }
        return tempResult;
    }

    float GetScoreBonusByItem()
    {
        float tempResult = 1.00f;
        if (CheckItemCondition())
        {
            foreach (PlayItemTableData item in selectedItemBuffData)
            {
                if (item.GetFunction().type == enPlayItemFunctionType.ADD_SCORE)
                {
                    // Percentages add up: items of 10 and 20 give 1.0 + 0.1 + 0.2 = 1.3.
                    tempResult += item.GetFunction().value * 0.01f;
                }
            }
        }
        return tempResult;
    }

    /// <summary>
    /// 트릭방해 무효 기능 들어있는 아이템인지 체크
    /// </summary>
    public bool CheckTrickProtection()
    {
        bool tempResult = false;
        if (CheckItemCondition())
        {
            // Each true result spends one protection, so calling this only to test would use up a
            // charge. GetTrickProtectionCount reads the count without spending it.
            if (protectionCount > 0)
            {
                SetProtectionCount(-1);
                tempResult = true;
            }
        }
        return tempResult;
    }

    public int GetTrickProtectionCount()
    {
        return protectionCount;
    }

    #endregion

    bool CheckItemCondition()
    {
        // Relies on Init having created selectedItemBuffData.
        return (selectedItemBuffData.Count > 0);
    }
}
