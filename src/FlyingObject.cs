/*
 * A tossed object moves by its own velocity, gravity and spin inside the cook-space rectangle.
 * DoFire sets random or given launch values, and each FixedUpdate steps the physics. It bounces
 * off the rectangle's edges. While the hand is GATHERING, the object moves at the timeScale rate
 * instead of normal speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YATAI;

public class FlyingObjectDefines
{
    public const float GRAVITY = -9.81f;

    public static YATAI.RangeFloat forceXRange = new YATAI.RangeFloat(-2.5f, 2.5f);
    public static YATAI.RangeFloat forceYRange = new YATAI.RangeFloat(10.0f, 15.0f);
    public static YATAI.RangeFloat rotateRange = new YATAI.RangeFloat(-600f, 600f);
    public static YATAI.RangeFloat gravityRange = new YATAI.RangeFloat(1.0f, 2.0f);
}

public class FlyingObject : MonoBehaviour
{
    private float torque;
    protected bool isImmune;
    private bool isStop = false;
    protected float timeScale = 1.0f;
    private Vector2 velocity = Vector2.zero;
    private float gravityScale = 1.0f;

    public void DoFire(float xForce = -999, float yForce = -999, float gravity = -999)
    {
        isStop = false;

        // -999 means "not given", so the value is drawn at random from the matching range.
        velocity.x = (xForce == -999) ? FlyingObjectDefines.forceXRange.GetRandom() : xForce;
        velocity.y = (yForce == -999) ? FlyingObjectDefines.forceYRange.GetRandom() : yForce;
        gravityScale = (gravity == -999) ? FlyingObjectDefines.gravityRange.GetRandom() : gravity;
        torque = FlyingObjectDefines.rotateRange.GetRandom();

        SetImmuneDelay();

        // 플라잉 객체의 부모를 플라잉 오브젝트 컨테이너로 바꿔준다
        transform.SetParent(GET.COREGAME().GetFlyingObjectContainer().transform);
    }

    protected void SetImmuneDelay()
    {
        if (isImmune) return;

        // The coroutine keeps isImmune true for 0.25 s, and repeat calls during that window don't
        // restart it.
        StartCoroutine(DelayCoroutine());
    }

    private IEnumerator DelayCoroutine()
    {
        isImmune = true;
        yield return new WaitForSeconds(0.25f);
        isImmune = false;
    }

    public void Stop()
    {
        velocity = Vector2.zero;
        torque = 0;
        isStop = true;
    }

    public void FixedUpdate()
    {
        if (isStop) return;

        // 홀드중에는 fly timescale 을 설정값으로 만든다
        float useTimeScale = 1.0f;
        // timeScale is used only while the hand is GATHERING; otherwise the object moves at normal
        // speed.
        if (GET.COREGAME().GetHand().GetState() == enHandState.GATHERING)
        {
            useTimeScale = timeScale;
        }

        float delta = Time.fixedDeltaTime * useTimeScale;

        Vector3 pos = gameObject.transform.position;

        // Velocity is updated before position: with gravityScale 1.5 and a 0.02 s step, velocity.y
        // drops by 0.2943 each step.
        velocity.y += FlyingObjectDefines.GRAVITY * gravityScale * delta;

        float xInc = velocity.x * delta;
        float yInc = velocity.y * delta;

        pos.x = gameObject.transform.position.x + xInc;
        pos.y = gameObject.transform.position.y + yInc;

        // 화면 위로 넘어가지 않도록 처리
        bool changeTorqueByMoveBoundary = false;
        Rect cookSpaceRect = GET.COREGAME().GetCookSpaceRect();

        // Crossing an edge flips that velocity component and clamps the position onto the edge, so
        // the object bounces back.
        if (pos.x < cookSpaceRect.xMin || pos.x > cookSpaceRect.xMax)
        {
            changeTorqueByMoveBoundary = true;

            velocity.x *= -1;
            pos.x = (pos.x < cookSpaceRect.xMin) ? cookSpaceRect.xMin : cookSpaceRect.xMax;
        }

        if (pos.y < cookSpaceRect.yMin || pos.y > cookSpaceRect.yMax)
        {
            changeTorqueByMoveBoundary = true;

            velocity.y *= -1;
            pos.y = (pos.y < cookSpaceRect.yMin) ? cookSpaceRect.yMin : cookSpaceRect.yMax;
        }

        // 화면 경계로 스쳐지나갈때 회전 방향이 바뀌도록 설정
        if (changeTorqueByMoveBoundary)
        {
            // Any bounce picks a new random spin, so the rotation can change direction at the
            // edge.
            torque = FlyingObjectDefines.rotateRange.GetRandom();
        }

        gameObject.transform.position = pos;
        gameObject.transform.Rotate(new Vector3(0, 0, torque * delta));
    }
}
