/*
 * Shows a guest's remaining wait as the fill of one of three bars and switches bars as the guest's
 * anger step rises. Initiate must run first: it stores the owner and the maximum, fills bar1 and
 * reports step 0. After that, SetCurValue updates the fill, and SetAngryStep swaps bars and tells
 * the owner.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingBar : MonoBehaviour {
    public GameObject background;
    public Image bar1;
    public Image bar2;
    public Image bar3;

    private float maxValue;
    private float curValue;
    private Guest owner;

    private Image currentBar;
    /// <summary>
    /// Starts at -1 so the SetAngryStep(0) call in Initiate is never skipped.
    /// </summary>
    private int angryStep = -1;

    public WaitingBar() {
    }

    public void Initiate(Guest owner, float _maxValue) {
        this.owner = owner;
        maxValue = _maxValue;
        background.SetActive(true);
        bar1.gameObject.SetActive(true);
        bar2.gameObject.SetActive(false);
        bar3.gameObject.SetActive(false);

        currentBar = bar1;
        SetCurValue(maxValue);
        SetAngryStep(0);
    }

    public void SetCurValue(float newValue) {
        curValue = newValue;
        if (curValue < 0.0f) {
            curValue = 0.0f;
        }
        // The fill is the ratio to the maximum, so 15 of 30 gives 0.5. Values above the maximum
        // cap at 1, and negatives are raised to 0 first.
        float newFillAmount = curValue / maxValue;
        if (newFillAmount > 1f) {
            newFillAmount = 1f;
        }
        if (currentBar != null) {
            currentBar.fillAmount = newFillAmount;
        }
    }

    public void SetAngryStep(int newStep) {
        if (angryStep == newStep) {
            return;
        }
        angryStep = newStep;

        float newStepValue = 0.0f;
        Image newBar = bar1;
        float newFillAmount = 1.0f;
        switch (angryStep) {
        case 1:
            bar1.gameObject.SetActive(false);
            bar2.gameObject.SetActive(true);
            bar3.gameObject.SetActive(false);
            newBar = bar2;
            // The new bar takes over the current fill, so the level does not jump when bars
            // switch.
            newFillAmount = currentBar.fillAmount;
            newStepValue = 1;
            break;
        case 2:
            bar1.gameObject.SetActive(false);
            bar2.gameObject.SetActive(false);
            bar3.gameObject.SetActive(true);
            newBar = bar3;
            newFillAmount = currentBar.fillAmount;
            newStepValue = 2;
            break;
        // Any other step, including 0, sets bar1's fill to 1 without changing which bars are
        // active, and the owner is told 0.
        default:
            break;
        }
        newBar.fillAmount = newFillAmount;
        currentBar = newBar;

        owner.Angry(newStepValue);
    }
}
