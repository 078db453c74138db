/*
 * Manages one piggy bank on the stage select map. Create instantiates the prefab, and Initiate
 * parents it, starts its floating animation and sets its enabled state from whether the premium
 * package was bought. SetEnable compares the table cooldown with the saved last-collection time
 * through GetCoolTime. It then swaps between the normal and disabled bodies, the button state and
 * the countdown text. OnTap either grants a random resource reward and stamps the collection time,
 * which puts the bank back into cooldown, or shows a purchase popup. Update re-applies the enabled
 * state every frame while enableFlag is set, so the view switches back once the cooldown ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class PiggyBank : MonoBehaviour
{
    public GameObject normalBody;
    public GameObject disableBody;
    public UnityEngine.UI.Text coolTimeText;
    public Button button;

    //저금통 종류 인덱스.
    private int pigIndex;
    //애니메이션 주기
    private float defaultPiggyEndValue = 0.4f;
    private float defaultPiggyDuration = 0.8f;

    private FlyAnimation flyAni = null;

    /// <summary>
    /// Set by SetEnable; Update does nothing while it is false, which is the case until the premium
    /// package is bought.
    /// </summary>
    private bool enableFlag;

    /// <summary>
    /// Seconds left before the next collection; GetCoolTime never returns less than zero for it,
    /// and UpdateCoolTimeText formats it.
    /// </summary>
    private double remainedCoolTimeSec;

    private PiggyBank() { }
    public static PiggyBank Create(int _index, GameObject _parent)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Prefab/StageSelectScene/PiggyBank")) as GameObject;
        PiggyBank piggy = go.GetComponent<PiggyBank>();
        piggy.Initiate(_index,_parent);
        return piggy;
    }

    private void Initiate(int _index, GameObject _parent)
    {
        this.pigIndex = _index;
        // Makes the button image fully transparent so only the body objects show while the button
        // still receives taps.
        this.button.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

        this.transform.SetParent(_parent.transform);
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;

        flyAni = GetComponent<FlyAnimation>();
        flyAni.SetEndValue(defaultPiggyEndValue);
        flyAni.SetDuration(defaultPiggyDuration);
        flyAni.StartAnimation();

        Vector3 normalBodyScale = normalBody.transform.localScale;
        // Banks placed left of the world origin get both bodies mirrored on x, each using the
        // normal body's scale.
        if (this.transform.position.x < 0f)
        {
            normalBody.transform.localScale       = new Vector3(normalBodyScale.x * -1f, normalBodyScale.y, normalBodyScale.z);
            disableBody.transform.localScale      = new Vector3(normalBodyScale.x * -1f, normalBodyScale.y, normalBodyScale.z);
        }

        // Without the premium package the bank stays tappable and shows no countdown, so a tap
        // leads to the purchase popup.
        SetEnable(YATAI.GET.DATA().GetSaveData().DidPremiumPackageBuy());
    }


    public void SetEnable(bool flag)
    {
        enableFlag = flag;
        if (enableFlag)
        {
            remainedCoolTimeSec = GetCoolTime();
            if (remainedCoolTimeSec <= 0)
            {
                normalBody.SetActive(true);
                disableBody.SetActive(false);
                button.interactable = true;
                coolTimeText.gameObject.SetActive(false);
            }
            else
            {
                normalBody.SetActive(false);
                disableBody.SetActive(true);
                button.interactable = false;
                coolTimeText.gameObject.SetActive(true);
                UpdateCoolTimeText();
            }
        }
        else
        {
            normalBody.SetActive(true);
            disableBody.SetActive(false);
            button.interactable = true;
            coolTimeText.gameObject.SetActive(false);
        }

        // 쿨다운 시간이 표시되면, 애니메이션 폭을 줄입니다.
        if (this.coolTimeText.gameObject.activeInHierarchy) {
            flyAni.SetEndValue(defaultPiggyEndValue / 4.0f);
            flyAni.SetDuration(defaultPiggyDuration);
        } else {
            flyAni.SetEndValue(defaultPiggyEndValue);
            flyAni.SetDuration(defaultPiggyDuration);
        }        
    }

    public void OnTap()
    {
        SoundManager.GetInstance().PlaySE(UISEIndex.Button);

        if (YATAI.GET.DATA().GetSaveData().DidPremiumPackageBuy()) // 프리미엄 패키지를 구입했다면,
        {
            // 보상 획득.
            PiggyBankTableData piggyData = YATAI.GET.TABLE().GetPiggyBankData(pigIndex);
            // Unity's int Random.Range excludes its maximum, so the +1 makes it inclusive: a min
            // of 5 and a max of 10 give 5 to 10.
            int rewardAmount = UnityEngine.Random.Range(piggyData.GetRewardMin(), piggyData.GetRewardMax() + 1);
            YATAI.Reward reward = new YATAI.Reward(YATAI.enRewardType.RESOURCE, (int)piggyData.GetRewardType(), rewardAmount);

            ResourceGetEffect openEffect = ResourceGetEffect.CreateEffect(Vector3.zero, reward, gameObject, 0.65f);
            openEffect.SetSortingOrder(40, "GatheringScreen");
            YATAI.GET.DATA().GetReward(reward);
            // 리소스 카운트 갱신
            StageSelectScene.GetInstance().mainMenu.UpdateResourcesAndBadges();
            // 로그 남기기.
            LogSender.AFLogPiggyBank(pigIndex, reward);//돼지저금통 받기.
            LogSender.GALogGetPig(pigIndex, reward);

            
            SpineEffect starEffect = SpineEffect.CreateStarSmoke(transform.position, 0.33f);
            starEffect.SetParent(this.gameObject, Vector3.zero);
            starEffect.transform.localPosition = new Vector3(0f, -0.2f, 0f);
            starEffect.SetSortingOrder(20, "GatheringScreen");
            
            // 마지막 획득 시간 저장.
            YATAI.GET.DATA().SetLastTimeForPiggyBank(pigIndex, System.DateTime.Now);
            // 서버에 마지막으로 받은 돼지저금통 시간 전송
            YATAI.GET.DATA().SendLastPiggyGetList();
            // 일시적인 돼지 비활성화.
            SetEnable(true);
        }
        else
        {
            // 프리미엄 패키지 미구입전까지는 팝업만 표시합니다.
            string explainText      = YATAI.GET.TABLE().GetText("PiggyBankDesc");
            string[] popupButtonText = new string[] { YATAI.GET.TABLE().GetText("Buy"), YATAI.GET.TABLE().GetText("CommonConfirm") };
            System.Action[] popupButtonactions = new System.Action[] { StageSelectScene.GetInstance().mainMenu.ShowPremiumPackage, null };
            CommonPopup.Create(explainText, popupButtonText, popupButtonactions);

            LogSender.GALogClickPigBeforeBuy();
        }

    }

    public System.Double GetCoolTime()
    {
        // Example: a 3600-second cooldown with the last collection 600 seconds ago leaves 3000
        // seconds; anything at or below zero returns 0.
        double cooltime = YATAI.GET.TABLE().GetPiggyBankData(pigIndex).GetCoolTime();
        System.DateTime lastTime = YATAI.GET.DATA().GetSaveData().GetLastTimePiggyBankGet(pigIndex);
        System.TimeSpan span = System.DateTime.Now - lastTime;
        double remainTime = cooltime - span.TotalSeconds;
        if (remainTime <= 0)
            return 0;
        return remainTime;
    }

    public void UpdateCoolTimeText()
    {
        if (this.coolTimeText == null)
            return; //이미 꺠진 상태

        // Under one second the text is hidden, in line with SetEnable switching back to the normal
        // body at zero.
        if (remainedCoolTimeSec < 1d)
        {
            this.coolTimeText.gameObject.SetActive(false);
        }
        else
        {
            this.coolTimeText.gameObject.SetActive(true);
            System.TimeSpan span = System.TimeSpan.FromSeconds(remainedCoolTimeSec);
            // 3000 seconds becomes "00:50:00"; only the span's hours, minutes and seconds fields
            // are printed.
            this.coolTimeText.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes,span.Seconds);
        }

    }

    public void Update()
    {
        if (enableFlag == false)
            return;

        remainedCoolTimeSec -= Time.deltaTime;
        // Recomputes the remaining time from the clock and refreshes the bodies, button and text
        // on each frame.
        SetEnable(true);
    }
}
