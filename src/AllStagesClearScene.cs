/*
 * Plays the final all-stages-clear screen: a congratulation text that pulses, retypes itself and
 * loops until killed, and a chef that walks in, pauses, walks out and comes back as the next chef
 * from the chef table. Both loops restart themselves from their last tween's completion callback,
 * and OnClickBack kills the text sequences before switching to StageSelectScene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 스테이지 최종 클리어 씬 스크립트
/// </summary>
public class AllStagesClearScene : SceneManager
{
    /// <summary>
    /// The chef shown next; it starts at 1 and advances once per walk cycle.
    /// </summary>
    private int chefIndex = 1;

    public Text message;

    /* 쉐프 */
    public Chef chef;
    public Image chefPos;
    /// <summary>
    /// The start position, copied from the chefPos marker in Start; each walk cycle snaps the chef
    /// back here.
    /// </summary>
    private Vector3 chefDefaultPos = Vector3.zero;

    /*  Congratulation Text */
    public Text congratulationText;

    /* Back 버튼 텍스트 */
    public Text backButtonText;

    // 텍스트 애니메이션 Sequences
    Sequence textAni1;
    /// <summary>
    /// Hold the most recent sequences so OnClickBack can kill them; textAni1 is replaced on every
    /// loop, and textAni2 exists only once the first typing finishes.
    /// </summary>
    Sequence textAni2;

    // 초기화
    private void Start()
    {
        // 텍스트 애니메이션 시작
        StartTextAni();

        // 백 버튼 텍스트 출력
        backButtonText.text = YATAI.GET.TABLE().GetText("Close");

        // 올 스테이지 클리어 텍스트 출력
        YATAI.Common.SetLanguageText(message, "AllStagesClear",true,false);

        #region 쉐프 이동 설정
        //쉐프 시작위치 백업
        chef.transform.localPosition = chefPos.transform.localPosition;
        // Copied after the chef is moved onto the marker, so the saved value is the marker's
        // position.
        chefDefaultPos = chef.transform.localPosition;
        chef.Initiate(chefIndex);
        chef.GetSA().transform.localScale = Vector3.one * 130.0f;
        // 쉐프 애니메이션 시작
        StartChefAnim();
        #endregion

        StartFadeIn();
    }

    // 텍스트 애니메이션 시작 함수
    private void StartTextAni()
    {
        // One pass of either sequence lasts 8.5 s: a 1 s grow to 1.1, a 0.5 s shake, then seven 1
        // s steps alternating back to 1 and up to 1.1, ending at scale 1. A full text loop is 8.5
        // + 1 + 8.5 + 1 = 19 s.
        textAni1 = DOTween.Sequence();
        textAni1.Append( congratulationText.transform.DOScale(1.1f,1f).SetEase(Ease.Unset));
        textAni1.Append(congratulationText.transform.DOShakeScale(0.5f, 1f));
        textAni1.Append(congratulationText.transform.DOScale(1f,1f).SetEase(Ease.Unset));
        textAni1.Append(congratulationText.transform.DOScale(1.1f,1f).SetEase(Ease.Unset));
        textAni1.Append(congratulationText.transform.DOScale(1f,1f).SetEase(Ease.Unset));
        textAni1.Append(congratulationText.transform.DOScale(1.1f,1f).SetEase(Ease.Unset));
        textAni1.Append(congratulationText.transform.DOScale(1f,1f).SetEase(Ease.Unset));
        textAni1.Append(congratulationText.transform.DOScale(1.1f,1f).SetEase(Ease.Unset));
        textAni1.Append(congratulationText.transform.DOScale(1f,1f).SetEase(Ease.Unset));
        textAni1.AppendCallback(
            () => { congratulationText.text = "";
                congratulationText.color = new Color(1f, 0.537f, 0.537f);
                congratulationText.DOText("All Stage Clear !!", 1f).OnComplete(
                    () => {
                        textAni2 = DOTween.Sequence();
                        textAni2.Append(congratulationText.transform.DOScale(1.1f, 1f).SetEase(Ease.Unset));
                        textAni2.Append(congratulationText.transform.DOShakeScale(0.5f, 1f));
                        textAni2.Append(congratulationText.transform.DOScale(1f, 1f).SetEase(Ease.Unset));
                        textAni2.Append(congratulationText.transform.DOScale(1.1f, 1f).SetEase(Ease.Unset));
                        textAni2.Append(congratulationText.transform.DOScale(1f, 1f).SetEase(Ease.Unset));
                        textAni2.Append(congratulationText.transform.DOScale(1.1f, 1f).SetEase(Ease.Unset));
                        textAni2.Append(congratulationText.transform.DOScale(1f, 1f).SetEase(Ease.Unset));
                        textAni2.Append(congratulationText.transform.DOScale(1.1f, 1f).SetEase(Ease.Unset));
                        textAni2.Append(congratulationText.transform.DOScale(1f, 1f).SetEase(Ease.Unset));
                        textAni2.AppendCallback(
                            () => {
                                congratulationText.text = "";
                                congratulationText.color = new Color(0.898f, 0.662f, 1f);
                                congratulationText.DOText("Congratulation !!", 1f).OnComplete(
                                    () => {
                                        // The recursion starts over with a fresh textAni1, so the
                                        // text keeps the second phrase during the next pulses.
                                        StartTextAni();
                                        return;
                                    });
                                return; });

                        return;
                    });
                return; });
    }

    private void StartChefAnim()
    {
        chef.StartAnimation(ChefAniName.WALK[1], true, 1.0f,true);
        // Walks from the marker to x = 0 in 2 s, idles 2 s, then walks to x = -400 in 2 s, so one
        // chef cycle takes 6 s.
        chef.transform.DOLocalMoveX(0.0f, 2.0f).SetEase(Ease.Linear).OnComplete(
            () => {
                chef.StopCurrentAnimation(); chef.DOAllClearAction();
                Sequence sequence = DOTween.Sequence();
                sequence.AppendInterval(2.0f);
                sequence.AppendCallback(() => {
                    chef.transform.DOLocalMoveX(-400.0f, 2.0f).SetEase(Ease.Linear).OnComplete(
                    () => {  chef.transform.localPosition = chefDefaultPos;
                        chefIndex++;
                        // Wraps at the first index the chef table lacks: after chef 9 comes 1 (the
                        // premium chefs 101 and 102 are not walked).
                        if (!YATAI.GET.TABLE().GetChefTable().ContainsKey(chefIndex)) chefIndex = 1;
                        chef.Initiate(chefIndex);
                        // Later chefs use a scale of 150, larger than the 130 set for the first
                        // chef in Start.
                        chef.GetSA().transform.localScale = Vector3.one * 150.0f;
                        StartChefAnim(); });
                    });
                return; });
    }

    public void OnClickBack()
    {
        // The null checks cover a click before a sequence exists; textAni2 stays null until the
        // first typing completes.
        if (textAni2 != null)
            textAni2.Kill();
        if (textAni1 != null)
            textAni1.Kill();
        //백버튼을 누르면 스테이지 선택 화면으로 이동
        ChangeScene("StageSelectScene");
    }
}
