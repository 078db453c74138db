/*
 * Wraps one BuffEffectController in a MonoBehaviour so the buff state lives on a scene object.
 * Awake creates and initialises the controller, and Update drives its active-skill countdown every
 * frame. Every other public method passes its arguments unchanged to the controller method of the
 * same name and returns its result.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffEffectManager : MonoBehaviour
{
    BuffEffectController controller;

    public void Awake()
    {
        // Init is called only here. Items and protection counts added through SetBuffData
        // therefore accumulate for as long as this component exists.
        controller = new BuffEffectController();
        controller.Init();
    }

    public void Update()
    {
        if (controller != null)
            controller.OnUpdate();
    }

    public void SetBuffData(int chefIndex, List<int> itemIndex)
    {
        // Call this after Awake has run. Nothing here sets up the skills, so StartActiveSkill has
        // an effect only once SetBuffData has loaded an active skill.
        controller.SetBuffData(chefIndex, itemIndex);
    }

    #region Resource, ScoreBonus

    /// <summary>
    /// 스킬/아이템 효과로 호출되는 메서드에서 결과값 계산할때 공통으로 호출될 메서드
    /// (리턴값) 계산된 결괏값
    /// </summary>
    public int CalculateSkillAndItemScoreBonus(int tempValue)
    {
        return controller.CalculateSkillAndItemScoreBonus(tempValue);
    }

    #endregion


    #region Util
    public void StartActiveSkill()
    {
        controller.StartActiveSkill();
    }

    public string GetActiveSkillName()
    {
        return controller.GetActiveSkillName();
    }

    public Vector2 GetActiveSkillBalloonPosition()
    {
        return controller.GetActiveSkillBalloonPosition();
    }

    public float GetCookingTimeBonus(int menuIndex)
    {
        return controller.GetCookingTimeBonus(menuIndex);
    }

    public float GetTipBonus()
    {
        return controller.GetTipBonus();
    }

    public float GetTimeFlowBonus()
    {
        return controller.GetTimeFlowBonus();
    }

    public bool CheckAutoDrink()
    {
        return controller.CheckAutoDrink();
    }

    public bool CheckAutoServe()
    {
        return controller.CheckAutoServe();
    }

    public bool CheckActiveSkillCondition()
    {
        return controller.CheckActiveSkillCondition();
    }


    #region Passive Skill

    public int GetCoinScoreBonus()
    {
        return controller.GetCoinScoreBonus();
    }

    public void CreateBonusCoin(float sizeX, GameObject flyingObjects, ref Vector3 firePos, ref List<BonusCoin> coinList)
    {
        // Both ref arguments are forwarded as ref, so the caller's firePos ends holding the last
        // spawned coin's x.
        controller.CreateBonusCoin(sizeX, flyingObjects, ref firePos, ref coinList);
    }

    public int GetRecycleBinScoreBonus()
    {
        return controller.GetRecycleBinScoreBonus();
    }

    public float GetPerfectTimeBonus(int rank)
    {
        return controller.GetPerfectTimeBonus(rank);
    }

    public int GetIngredientScoreBonus(int ingIndex)
    {
        return controller.GetIngredientScoreBonus(ingIndex);
    }

    public int GetTrickScoreBonus(int trickIndex)
    {
        return controller.GetTrickScoreBonus(trickIndex);
    }

    public int GetIngredientPriceBonus(List<int> ingList)
    {
        return controller.GetIngredientPriceBonus(ingList);
    }

    #endregion
    

#endregion




#region Item Buff Effect Functions

    public int GetPlayTimeBonus()
    {
        return controller.GetPlayTimeBonus();
    }

    public bool CheckTrickProtection()
    {
        // This is the consuming check: each true result spends one stored protection.
        return controller.CheckTrickProtection();
    }

    public int GetTrickProtectionCount()
    {
        return controller.GetTrickProtectionCount();
    }

    #endregion
}
