/*
 * Creates a single-use waiter that walks in, cooks and walks off. Create loads the prefab, and
 * Initiate builds the numbered skeleton, sorts it on the gathering screen and parks it at the
 * right. TryCooking or DoTitleAnimation then runs a chained walk, cook and exit sequence whose
 * last step destroys the waiter, so each instance runs once.
 */
using Spine;
using DG.Tweening;
using UnityEngine;

public class Waiter : SpineObject {
    private int waiterIndex;

    private Waiter() {
    }

    public int GetIndex() {
        return waiterIndex;
    }

    public static Waiter Create(int _waiterIndex) {

        string filePath = string.Format("Prefab/CoreGame/Waiter");
        GameObject obj = (GameObject)Instantiate(Resources.Load(filePath));
        Waiter component = obj.GetComponent<Waiter>();
        component.Initiate(_waiterIndex);

        return component;
    }

    private void Initiate(int _waiterIndex) {
        waiterIndex = _waiterIndex;
        // The index is zero-padded to three digits, so waiter 2 loads WaiterSA002. This overload
        // then calls the inherited string version.
        string skelAniName = string.Format("Prefab/CoreGame/SkeletonAnimation/WaiterSA{0:000}", waiterIndex);
        Initiate(skelAniName);
        SetSortingOrder(20, "GatheringScreen");
        transform.position = new Vector3(5f, -2.5f, 0f);
    }

    public void TryCooking(CookingPlate plate) {
        // The landing x is random between -1.5 and 1.5. It is passed to FireIngredientsFromDish so
        // the ingredients start from where the waiter stands.
        float randomPos = UnityEngine.Random.Range(-1.5f, 1.5f);
        StartAnimation(WaiterAniName.WALK[1], true, 1.0f, true);
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMoveX(randomPos, 0.2f).SetEase(Ease.OutSine));
        // Inserted at time 0 so the X and Y moves run together over 0.2 seconds.
        seq.Insert(0f, transform.DOMoveY(-4.3f, 0.2f).SetEase(Ease.OutSine));
        seq.AppendCallback(() => {
            YATAI.GET.COREGAME().FireIngredientsFromDish(plate, randomPos);
            // The cook animation plays once. After the 0.5-second interval, the waiter walks to
            // (-5, -2.5) in 0.15 seconds and is destroyed.
            StartAnimation(WaiterAniName.COOK[1], false, 1.0f, true);
            Sequence seq2 = DOTween.Sequence();
            seq2.AppendInterval(0.5f);
            seq2.AppendCallback(()=> {
                StartAnimation(WaiterAniName.WALK[1], true, 1.0f, true);
                Sequence seq3 = DOTween.Sequence();
                seq3.Append(transform.DOMoveX(-5f, 0.15f).SetEase(Ease.InSine));
                seq3.Insert(0f, transform.DOMoveY(-2.5f, 0.15f).SetEase(Ease.InSine));
                seq3.AppendCallback(() => { Destroy(this.gameObject); });
            });
        });
    }

    public void DoTitleAnimation() {
        // Same walk, cook and exit as TryCooking, but it starts from (5, 0), lands on the fixed
        // spot (0, -4.8) and fires no ingredients.
        transform.position = new Vector3(5f, 0f, 0f);
        StartAnimation(WaiterAniName.WALK[1], true, 1.0f, true);
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMoveX(0f, 0.2f).SetEase(Ease.OutSine));
        seq.Insert(0f, transform.DOMoveY(-4.8f, 0.2f).SetEase(Ease.OutSine));
        seq.AppendCallback(() => {
            StartAnimation(WaiterAniName.COOK[1], false, 1.0f, true);
            Sequence seq2 = DOTween.Sequence();
            seq2.AppendInterval(0.5f);
            seq2.AppendCallback(() => {
                StartAnimation(WaiterAniName.WALK[1], true, 1.0f, true);
                Sequence seq3 = DOTween.Sequence();
                seq3.Append(transform.DOMoveX(-5f, 0.15f).SetEase(Ease.InSine));
                seq3.Insert(0f, transform.DOMoveY(-2.5f, 0.15f).SetEase(Ease.InSine));
                seq3.AppendCallback(() => { Destroy(this.gameObject); });
            });
        });
    }
}
