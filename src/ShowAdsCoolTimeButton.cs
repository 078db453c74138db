/*
 * Shows a countdown on a button and keeps the button disabled until it runs out; SetCoolTime sets
 * the seconds, and Update subtracts frame time and refreshes the text and interactivity every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowAdsCoolTimeButton : MonoBehaviour
{
    public Text coolTimeText;
    public Text buttonText;

    double remainedCoolTimeSec = 0;

    /// <summary>
    /// 남은 쿨타임초 세팅
    /// </summary>
    public void SetCoolTime(double coolTimeSec)
    {
        remainedCoolTimeSec = coolTimeSec;
        UpdateCoolTimeText();

        Button b = GetComponent<Button>();
        b.interactable = (remainedCoolTimeSec <= 0) ? true : false;
    }

    /// <summary>
    /// 텍스트 갱신
    /// </summary>
    public void UpdateCoolTimeText()
    {
        if (coolTimeText == null)
            return;

        if (remainedCoolTimeSec < 1)
        {
            coolTimeText.gameObject.SetActive(false);
            buttonText.gameObject.SetActive(true);
        }
        else
        {
            coolTimeText.gameObject.SetActive(true);
            buttonText.gameObject.SetActive(false);

            System.TimeSpan t = System.TimeSpan.FromSeconds(remainedCoolTimeSec);
            // Only hours, minutes and seconds are shown; for example, 5400 s displays as 01:30:00.
            coolTimeText.text = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
        }
    }

    /// <summary>
    /// 갱신
    /// </summary>
    public void Update()
    {
        if (coolTimeText == null)
            return;

        remainedCoolTimeSec -= Time.deltaTime;
        UpdateCoolTimeText();

        Button b = GetComponent<Button>();
        // Below one second is the same point at which UpdateCoolTimeText swaps the countdown for
        // the button label.
        b.interactable = (remainedCoolTimeSec < 1) ? true : false;
    }
}
