/*
 * Shows one chef's skill card. SetChef looks up the chef, picks its skill, fills the description
 * and skill-type texts, and builds a non-interactive chef slot inside the chefSlotPos image.
 * StartAnimation pops the card open and then starts the attached ScaleAnimation.
 * DisappearAnimation stops that animation, folds the card shut and destroys the object, so nothing
 * should be called on it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// シェフのスキル紹介
/// </summary>
public class ChefSkillDisplay : MonoBehaviour
{
    public Image chefSlotPos;
    public Text skillDesc;
    public Text skillTypeDesc;

    //スロットの参照
    ChefSlot chefSlot;

    /// <summary>
    /// シェフをセットする
    /// </summary>
    /// <param name="chefIndex"></param>
    public void SetChef(int chefIndex)
    {
        var chefData = YATAI.GET.TABLE().GetChefTableData(chefIndex);
        // A non-zero passive index wins. The active index is used only when the passive one is 0,
        // and if both are 0 the card hides itself below.
        int skillIndex = chefData.GetPassiveSkillIndex() == 0
                ? chefData.GetActiveSkillIndex() : chefData.GetPassiveSkillIndex();

        if (skillIndex == 0)
        {
            //発動しない
            this.gameObject.SetActive(false);
            return;
        }
        //有効化する

        this.gameObject.SetActive(true);
        //各項目設定
        YATAI.Common.SetLanguageText(skillDesc, YATAI.GET.TABLE().GetChefSkillDescText(skillIndex), false);

        // The key is the skill type as a three-digit number, so type 5 reads "ChefSkillType005".
        YATAI.Common.SetLanguageText(skillTypeDesc, string.Format("ChefSkillType{0:000}", (int)YATAI.GET.TABLE().GetChefSkillTableData(skillIndex).GetChefSkillType()), true);

        //スロット生成表示
        chefSlot = ChefSlot.Create(chefData, null, true);
        // Alpha 0 hides the placeholder image while it still serves as the slot's parent.
        chefSlotPos.color = new Color(1, 1, 1, 0);
        chefSlot.transform.SetParent(chefSlotPos.gameObject.transform);
        chefSlot.transform.localPosition = Vector3.zero;
        chefSlot.transform.localScale = Vector3.one;
        //解放
        chefSlot.SetUnlock();
        //ボタンを殺しておく
        chefSlot.GetComponent<Toggle>().interactable = false;
    }

    public void StartAnimation()
    {
        // The card starts flat (Y scale 0), waits 0.75 s, then grows elastically to full height in
        // 0.15 s.
        this.transform.localScale = new Vector3(1, 0, 1);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.75f);

        seq.Append(this.transform.DOScaleY(1, 0.15f).SetEase(Ease.InOutElastic));
        seq.AppendCallback(() =>
        {
            this.GetComponent<ScaleAnimation>().Play();
        });
    }

    public void DisappearAnimation()
    {
        this.GetComponent<ScaleAnimation>().Stop();
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.15f);
        seq.Append(this.transform.DOScaleY(0, 0.15f).SetEase(Ease.InOutElastic));
        seq.AppendCallback(() =>
        {
            Destroy(this.gameObject);
        });
    }
}
