/*
 * Bobs the arrow down by moveDistance and back to its rest height, pausing for waitDuration at
 * each end. It uses unscaled time, so it keeps moving while the game is paused. The move and
 * moveUp flags form a small state machine switched by SetValue, and each switch zeroes the wait
 * timer.
 */
using UnityEngine;
using YATAI;

public class TextArrowAnimation : MonoBehaviour
{
    public Transform arrow;

    float timer;

    public float moveDistance = 5f;
    public float moveDuration = 0.5f; //up/down independent
    public float waitDuration = 0.5f;

    bool move = true;
    bool moveUp = true;

    void OnEnable()
    {
        SetValue(true, false);
    }

    void Update()
    {
        if(this.gameObject.activeInHierarchy)
            PlayArrowAnimation();
        else
            arrow.localPosition = Vector3.zero;
    }

    void PlayArrowAnimation()
    {
        if(move)
        {
            if(!moveUp)
            {
                if(arrow.localPosition.y > -moveDistance)
                {
                    // Speed is moveDistance / moveDuration per second, so with the defaults the
                    // arrow covers 5 units at 10 units/s and each leg takes 0.5 s. Overshoot is
                    // clamped to the end point below.
                    arrow.localPosition = new Vector3(0f, arrow.localPosition.y - moveDistance * Time.unscaledDeltaTime * (1f/moveDuration), 0f);
                    if(arrow.localPosition.y <= -moveDistance)
                    {
                        arrow.localPosition = new Vector3(0f, -moveDistance, 0f);
                        // Reaching the bottom starts a wait whose next move is upward.
                        SetValue(false, true);
                    }
                }
                else
                {
                    // If the arrow is already at or below the bottom while heading down, it climbs
                    // back to rest instead.
                    arrow.localPosition = new Vector3(0f, arrow.localPosition.y + moveDistance * Time.unscaledDeltaTime * (1f/moveDuration), 0f);
                    if(arrow.localPosition.y >= 0f)
                    {
                        arrow.localPosition = Vector3.zero;
                        SetValue(false, false);
                    }
                }

            }
            else
            {
                arrow.localPosition = new Vector3(0f, arrow.localPosition.y + moveDistance * Time.unscaledDeltaTime * (1f/moveDuration), 0f);
                if(arrow.localPosition.y >= 0f)
                {
                    arrow.localPosition = Vector3.zero;
                    SetValue(false, false);
                }
            }
        }
        else
        {
            timer += Time.unscaledDeltaTime;
            if(timer >= waitDuration)
            {
                // After the pause, movement resumes in the direction stored when the arrow
                // stopped.
                SetValue(true, moveUp);
            }
        }
    }

    void SetValue(bool moveFlag, bool moveUpFlag)
    {
        move = moveFlag;
        moveUp = moveUpFlag;
        timer = 0f;
    }
}
