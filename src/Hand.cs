/*
 * Follows the pointer and turns mouse input into the hand's modes: idle (NO_USE), probing
 * (TAP_CHECK), gathering ingredients on a time gauge, carrying a dish, or stunned. The core game
 * calls UpdateHand every frame, which picks the state from the button and the core game's
 * gathering flag, while the 2D trigger callbacks find tappable objects under the hand and track
 * the one currently tapped. The hand owns at most one dish, parented to itself, and a list of
 * grabbed ingredients. Leaving to NO_USE hands both back: the dish to its server and the
 * ingredients to the dish.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Hand : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private enHandState curState;
    /// <summary>
    /// The object that gets OnTappedUp on release; SetTappedObject sends OnTapExit to the old one
    /// before replacing it.
    /// </summary>
    private ITappableObject tappedObject;
    private List<Ingredient> grabbedList = new List<Ingredient>();
    private Dish dish;

    private float stateUpdateTime;

    // blocked hand should release tap button
    private bool blocked;

    /// <summary>
    /// Starts false, so a held button does nothing until the button has been released once or
    /// ForceReleaseTap is called; it is also cleared when the touch gauge runs out.
    /// </summary>
    private bool releaseTap;

    // the gauge maximum value can change. so save time at hand
    private float touchTime;

    //--------------------------------------

    public enHandState GetState()
    {
        return curState;
    }

    public bool IsBlocked()
    {
        return blocked;
    }

    public List<Ingredient> GetGrabbedList()
    {
        return grabbedList;
    }

    public Dish GetDish()
    {
        return dish;
    }

    //--------------------------------------

    public static Hand Create(Vector3 pos)
    {
        Hand hand = (Instantiate(Resources.Load("Prefab/CoreGame/Hand")) as GameObject).GetComponent<Hand>();
        hand.gameObject.transform.position = pos;
        // Initiate puts the hand into NO_USE, which hides it until a press is seen.
        hand.Initiate();
        return hand;
    }

    private void Initiate()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        ChangeState(enHandState.NO_USE);
    }

    public void ChangeState(enHandState newState)
    {
        // Re-entering the current state is a no-op, so the per-frame calls to ChangeState do not
        // restart colors, tweens or touchTime.
        if (curState == newState) { return; }

        curState = newState;

        // Stops the looping STUN color and shake tweens before any other state sets its own look.
        DOTween.Kill(transform, false);
        DOTween.Kill(spriteRenderer, false);

        switch (curState)
        {
            case enHandState.NO_USE:
                // Leaving play drops everything the hand holds: the tapped object gets OnTapExit,
                // the dish returns to its server and the ingredients move to the dish.
                SetTappedObject(null);
                ReleaseDish();
                ReleaseIngredients();

                gameObject.SetActive(false);
                gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                spriteRenderer.color = new Color(1, 1, 1, 0.3f);
                blocked = false;
                break;
            case enHandState.TAP_CHECK:
                gameObject.SetActive(true);
                gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                spriteRenderer.color = new Color(1, 1, 1, 0.3f);
                blocked = false;
                break;
            case enHandState.GATHERING:
                gameObject.SetActive(true);
                gameObject.transform.localScale = Vector3.one;
                spriteRenderer.color = Color.white;
                blocked = false;
                // The gauge restarts at each entry into GATHERING; for example, a base of 3 and a
                // bonus of 1 give 4 seconds of holding.
                touchTime = PlayDefine.BASE_TOUCH_GUAGE + YATAI.GET.DATA().GetUpgradeEffect().touchTimeBonus;
                break;
            case enHandState.GRAP_DISH:
                gameObject.SetActive(true);
                gameObject.transform.localScale = Vector3.one;
                spriteRenderer.color = new Color(0, 1, 0, 0.5f);
                blocked = false;
                break;
            case enHandState.STUN:
                gameObject.SetActive(true);
                transform.localScale = Vector3.one;
                spriteRenderer.DOColor(new Color(0, 0, 1, 0.5f), 0.1f).SetLoops(-1, LoopType.Yoyo);
                transform.DOShakePosition(1.0f, 0.1f, 30, 90.0f, false, false).SetLoops(-1);
                blocked = false;
                break;
        }
    }


    //--------------------------------------

    private void StickToMouse()
    {
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.x));

        gameObject.transform.position = new Vector3(mousePos.x, mousePos.y, 0);
    }

    public void UpdateHand()
    {
        if (curState == enHandState.STUN)
        {
            // While stunned, input and triggers are ignored until the timer runs out, then the
            // hand drops back to TAP_CHECK.
            stateUpdateTime -= Time.deltaTime;
            if (stateUpdateTime < 0.0f)
            {
                ChangeState(enHandState.TAP_CHECK);
            }
            return;
        }

        // On release, the tapped object is told first and then forgotten, and the gauge is hidden.
        if (Input.GetMouseButtonUp(0))
        {
            releaseTap = true;
            YATAI.GET.COREGAME().ShowTouchGuage(false, 0.0f);

            if (tappedObject != null)
            {
                tappedObject.OnTappedUp();
            }
            tappedObject = null;
        }

        if (Input.GetMouseButton(0) && releaseTap)
        {
            // Carrying a dish only follows the pointer; the gathering logic does not run.
            if (curState == enHandState.GRAP_DISH)
            {
                StickToMouse();
            }
            else
            {
                if (YATAI.GET.COREGAME().IsGatheringState())
                {
                    if (curState == enHandState.GATHERING)
                    {
                        touchTime -= Time.deltaTime;
                        YATAI.GET.COREGAME().ShowTouchGuage(true, touchTime);

                        // When the gauge runs out, the stun is short, but releaseTap stays false,
                        // so the player must lift the finger before gathering can start again.
                        if (touchTime < 0)
                        {
                            releaseTap = false;

                            touchTime = 0;
                            YATAI.GET.COREGAME().ShowTouchGuage(false, 0.0f);
                            SetStun(0.1f);

                            return;
                        }
                    }
                    else
                    {
                        ChangeState(enHandState.GATHERING);
                    }
                }
                else
                {
                    ChangeState(enHandState.TAP_CHECK);
                }
                StickToMouse();
            }
        }
        else
        {
            // This branch runs when the button is not held or when releaseTap is false, and it
            // returns the hand to NO_USE and hands back what it holds.
            ChangeState(enHandState.NO_USE);
        }
    }

    private void SetTappedObject(ITappableObject newObject)
    {
        if (tappedObject != null)
        {
            tappedObject.OnTapExit();
        }

        tappedObject = newObject;
    }

    public void GrabDish(Dish target)
    {
        // Holding a dish already makes this a no-op, so a second dish is never caught.
        if (dish != null) { return; }

        target.ChangeState(enDishState.CATCHED);
        // The state is switched before dish is assigned, so no earlier dish is sent back to the
        // server here.
        ChangeState(enHandState.GRAP_DISH);
        dish = target;
        target.gameObject.transform.SetParent(gameObject.transform);
        target.gameObject.transform.localPosition = Vector3.zero;
    }

    public void ServeDish(Guest target)
    {
        if (dish == null) { return; }

        // A mismatch drops to NO_USE, which sends the dish back to its server instead of
        // destroying it.
        if (target.ServeDish(dish.GetMenuIndex()))
        {
            dish.transform.SetParent(null);
            dish.DestroyDish();
            dish = null;
        }
        else
        {
            // mis-serve
            ChangeState(enHandState.NO_USE);
        }

        // Both outcomes change what is being carried or ordered, so the balloons are refreshed
        // either way.
        YATAI.GET.COREGAME().UpdateGuestOrderBalloon();
    }

    private void ReleaseDish()
    {
        if (dish == null) { return; }

        dish.gameObject.transform.SetParent(null);
        dish.MoveToServer();
        dish = null;
    }

    public void DeleteDish()
    {
        // Unlike ReleaseDish, this destroys the dish and plays the trash sound instead of
        // returning the dish to its server.
        if (dish == null) { return; }

        dish.gameObject.transform.SetParent(null);
        dish.DestroyDish();
        dish = null;

        SoundManager.GetInstance().PlaySE(GameSE1Index.Trash);
        YATAI.GET.COREGAME().UpdateGuestOrderBalloon();
    }

    private void ReleaseIngredients()
    {
        if (grabbedList.Count == 0) { return; }

        // These core game checks run before the ingredients are sent, while grabbedList still
        // holds them.
        YATAI.GET.COREGAME().CheckPerfectRank();

        YATAI.GET.COREGAME().CheckMoveTargetOfIngredients();
        float delay = 0;
        foreach (Ingredient ing in grabbedList)
        {
            // Launches are staggered by 0.1 seconds each; three ingredients leave at 0, 0.1 and
            // 0.2 seconds.
            ing.MoveToDish(delay);
            delay += 0.1f;
        }
        grabbedList.Clear();
    }

    public void AddToGrabbedList(Ingredient ing)
    {
        SoundManager.GetInstance().PlaySE(GameSE4Index.Catch);
        grabbedList.Add(ing);
        // Each newly grabbed ingredient draws above the earlier ones: the first gets sorting order
        // 11 and the second 12.
        ing.SetSortingOrder(grabbedList.Count + 10, null);
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        if (curState == enHandState.STUN) { return; }

        ITappableObject tappableObj = null;
        // On entry, the tag picks the component; Dish and OrderBalloon take it from the collider's
        // parent, and untagged colliders are ignored.
        switch (collider.tag)
        {
            case "DrinkServer":
                tappableObj = collider.GetComponent<DrinkServer>();
                break;
            case "Ingredient":
                tappableObj = collider.GetComponent<Ingredient>();
                break;
            case "BonusCoin":
                tappableObj = collider.GetComponent<BonusCoin>();
                break;
            case "Dish":
                tappableObj = collider.transform.parent.GetComponent<Dish>();
                break;
            case "OrderBalloon":
                tappableObj = collider.transform.parent.GetComponent<OrderBalloon>();
                break;
            case "RecycleBin":
                tappableObj = collider.GetComponent<RecycleBin>();
                break;
            case "Trick":
                tappableObj = collider.GetComponent<Trick>();
                break;
        }

        if (tappableObj != null)
        {
            // An object becomes the tapped one only if it accepts the hover.
            if (tappableObj.OnTapOver(this))
            {
                SetTappedObject(tappableObj);
            }
        }
    }

    public void OnTriggerExit2D(Collider2D collider)
    {
        if (curState == enHandState.STUN) { return; }

        ITappableObject tappableObj = null;
        // On exit, only these tags are handled, so objects such as ingredients or guests keep
        // their tapped status after the hand leaves them.
        switch (collider.tag)
        {
            case "DrinkServer":
                tappableObj = collider.GetComponent<DrinkServer>();
                break;
            case "OrderBalloon":
                tappableObj = collider.transform.parent.GetComponent<OrderBalloon>();
                break;
            case "RecycleBin":
                tappableObj = collider.GetComponent<RecycleBin>();
                break;
            case "Frypan":
                tappableObj = collider.GetComponent<Frypan>();
                break;
        }

        if (tappableObj != null)
        {
            tappableObj.OnTapExit();

            // Only the current tapped object is cleared here; the direct OnTapExit above is
            // followed by a second one from SetTappedObject.
            if (tappableObj == tappedObject)
            {
                SetTappedObject(null);
            }
        }
    }

    public void OnTriggerStay2D(Collider2D collider)
    {
        if (curState == enHandState.STUN) { return; }

        ITappableObject tappableObj = null;
        switch (collider.tag)
        {
            // While the hand stays over a frypan, OnTapOver runs every physics step instead of
            // once on entry.
            case "Frypan":
                tappableObj = collider.GetComponent<Frypan>();
                break;
        }

        if (tappableObj != null)
        {
            tappableObj.OnTapOver(this);

            if (tappableObj == tappedObject)
            {
                SetTappedObject(null);
            }
        }
    }

    public void SetStun(float duration)
    {
        stateUpdateTime = duration;
        // STUN does not run the NO_USE release, so the grabbed ingredients are not sent to the
        // dish; each gets DoFire and the list is emptied.
        ChangeState(enHandState.STUN);

        foreach(Ingredient ing in grabbedList)
        {
            ing.DoFire(-999, -999, -999);
        }
        grabbedList.Clear();
    }

    public void SetBlocked()
    {
        if (blocked) { return; }
        // Only a hand that is gathering can be blocked, and any state change clears the flag
        // again.
        if (curState != enHandState.GATHERING) { return; }

        blocked = true;
        spriteRenderer.color = new Color(1, 0, 0, 0.4f);
    }

    public void ReleaseBlocked()
    {
        if (!blocked) { return; }
        if (curState != enHandState.GATHERING) { return; }

        blocked = false;
        spriteRenderer.color = Color.white;
    }

    public void ForceReleaseTap()
    {
        // Lets the next held frame act without first waiting for a button release.
        releaseTap = true;
    }
}
