/*
 * Shows one ordered dish inside a balloon and its progress through ORDERED, READY, COMMING and
 * SERVED. Initiate loads the dish sprite, records the base scale and starts at ORDERED.
 * ChangeState sets the colour, scale, check mark and tweens for each state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 料理注文クラス
/// </summary>
public class OrderMenu : MonoBehaviour
{
    public SpriteRenderer checkImage;

    /// <summary>料理のインデックス</summary>
    private int menuIndex;

    /// <summary>現在のステート</summary>
    private enOrderMenuState curState;

    private SpriteRenderer spriteRenderer;

    private Vector3 baseScale = Vector3.one;

    public int GetMenuIndex()
    {
        return menuIndex;
    }

    public enOrderMenuState GetState()
    {
        return curState;
    }

    /// <summary>
    /// 調理・食事中の料理クラス生成処理
    /// </summary>
    /// <param name="_menuIndex">料理のインデックス</param>
    public void Initiate(int _menuIndex)
    {
        //初期化
        menuIndex = _menuIndex;
        spriteRenderer = GetComponent<SpriteRenderer>();
        string path = string.Format("Sprite/CoreGame/Menu/Menu{0:0000}", menuIndex);
        spriteRenderer.sprite = Resources.Load<Sprite>(path);
        // The prefab's own scale is the base, so the READY pulse and every reset are relative to
        // it.
        baseScale = transform.localScale;
        checkImage.gameObject.SetActive(false);
        // Set directly, without the visuals ChangeState would apply.
        curState = enOrderMenuState.ORDERED;
    }

    /// <summary>
    /// ステート変更
    /// </summary>
    /// <param name="newState">新ステート</param>
    public void ChangeState(enOrderMenuState newState)
    {

        // The early return keeps READY's looping tweens from being started twice on top of each
        // other.
        if (curState == newState)
        {
            return;
        }
        curState = newState;

        switch (curState)
        {
            case enOrderMenuState.READY:
                spriteRenderer.color = Color.white;
                // Alpha swings between 1 and 0.5, and scale between base and 1.2× base, each every
                // 0.5 s until another state kills them.
                spriteRenderer.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                transform.localScale = baseScale;
                transform.DOScale(1.2f * baseScale, 0.5f).SetLoops(-1, LoopType.Yoyo);
                checkImage.gameObject.SetActive(false);
                break;
            case enOrderMenuState.COMMING:
                spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                transform.localScale = baseScale;
                checkImage.gameObject.SetActive(false);

                // DOKill(false) stops the tweens without completing them, so the colour and scale
                // just set remain.
                spriteRenderer.DOKill(false);
                transform.DOKill(false);
                break;
            case enOrderMenuState.SERVED:
                // Fainter than COMMING (0.35 against 0.5 alpha), with the check mark shown.
                spriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.35f);
                transform.localScale = baseScale;
                checkImage.gameObject.SetActive(true);

                spriteRenderer.DOKill(false);
                transform.DOKill(false);
                break;
            case enOrderMenuState.ORDERED:
                spriteRenderer.color = Color.white;
                transform.localScale = baseScale;
                checkImage.gameObject.SetActive(false);
                spriteRenderer.DOKill(false);
                transform.DOKill(false);
                break;
        }
    }
}
