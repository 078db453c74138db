/*
 * Stage spot on the map that shows its number and earned star image. Create instantiates the
 * prefab, and Initiate caches the button and the star count. SetState sets the icon's size, button
 * and number by state, starting a looping pulse for the selectable stage. A tap plays the base
 * sound and then opens that stage's popup.
 */
using UnityEngine;
using DG.Tweening;


public class StageIcon : SpotIcon
{
    public UnityEngine.UI.Text stageNumber;
    public GameObject[] starImages;

    private int gainedStar;
    private StageIcon() { }
    public static StageIcon Create(int _spotIndex,int _gainedStar)
    {
        GameObject clone = GameObject.Instantiate(Resources.Load("Prefab/StageSelectScene/StageIcon")) as GameObject;
        StageIcon si = clone.GetComponent<StageIcon>();
        si.Initiate(_spotIndex, _gainedStar);
        return si;
    }

    private void Initiate(int _spotIndex, int _gainedStar)
    {
        spotIndex = _spotIndex;

        this.stageNumber.text = string.Format("{0}", this.spotIndex);
        this.button = gameObject.GetComponent<UnityEngine.UI.Button>();
        this.gainedStar = _gainedStar;
        SetStarImage();

    }


    public void SetGainedStar(int star)
    {
        // Only a higher star count is stored, so a replay with a worse result keeps the best one.
        if(star <= this.gainedStar)
        {
            return;
        }

        this.gainedStar = star;
        SetStarImage();
    }

    private void SetStarImage()
    {
        // With zero stars the prefab's star images are left as they are.
        if(this.gainedStar <= 0)
        {
            return;
        }

        foreach(GameObject go in this.starImages)
        {
            go.gameObject.SetActive(false);
        }

        // Shows exactly one image: 3 stars turn on starImages[2], so the count must not exceed the
        // array length.
        starImages[this.gainedStar-1].gameObject.SetActive(true);
    }

    public override void SetState(enSpotIconState newState)
    {
        curState = newState;
        switch (curState)
        {
            case enSpotIconState.DISABLE:
                this.button.interactable = false;
                this.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
                this.stageNumber.gameObject.SetActive(false);
                break;
            case enSpotIconState.SELECTABLE:
                this.button.interactable = true;
                this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                this.stageNumber.gameObject.SetActive(true);

                // Pulses the icon between 1.0 and 1.1 every 0.5 seconds forever, tagged "select"
                // so it can be stopped by id.
                Sequence ani = DOTween.Sequence().SetId("select");
                ani.Append(this.gameObject.transform.DOScale(1.1f, 0.50f));
                ani.SetLoops(-1, LoopType.Yoyo);
                break;
            case enSpotIconState.CLEARED:
                this.button.interactable = true;
                this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                this.stageNumber.gameObject.SetActive(true);

                // Kills every tween tagged "select", including any started by other stage icons.
                DOTween.Kill("select");
                break;
        }

    }

    public override void OnTapped()
    {
        base.OnTapped();
        StageSelectScene.GetInstance().OpenStagePopup(this.spotIndex);
    }
}
