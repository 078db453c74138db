/*
 * Places a tappable recycle bin that takes away a held dish. While the hand grabs a dish, hovering
 * highlights the bin through SetSelected, and leaving removes the highlight. Releasing over the
 * bin deletes the hand's dish and may pay a score bonus from the buff manager. Create runs
 * Initiate first because SetSelected writes to the renderer that Initiate caches.
 */
using UnityEngine;

public class RecycleBin : MonoBehaviour, ITappableObject {
    private SpriteRenderer spriteRenderer;
    private bool selected;

    public RecycleBin() {
    }

    public static RecycleBin Create(Vector3 pos) {
        string filePath = "Prefab/CoreGame/RecycleBin";
        GameObject obj = (GameObject)Instantiate(Resources.Load(filePath));
        RecycleBin component = obj.GetComponent<RecycleBin>();
        component.gameObject.transform.position = pos;
        component.Initiate();

        return component;
    }

    // ---------------------------------------------------------
    // Public Methods
    // ---------------------------------------------------------

    //=========================================================
    // 初期化
    //=========================================================
    private void Initiate() {
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
    }

    //=========================================================
    // 選択時処理
    //=========================================================
    public bool SetSelected(bool flag) {
        // Repeated calls with the same flag do nothing. Since selected starts false, an early
        // SetSelected(false) keeps the prefab's own scale and colour instead of shrinking the bin
        // to 0.75.
        if (selected == flag) {
            return true;
        }
        selected = flag;
        float scale = selected ? 1.0f : 0.75f;
        Color color = selected ? new Color(0.5f, 1.0f, 0.5f, 1.0f) : Color.white;
        this.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
        spriteRenderer.color = color;

        return true;
    }

    bool ITappableObject.OnTapOver(Hand hand) {
        if (hand.GetState() != enHandState.GRAP_DISH) {
            return false;
        }
        // SetSelected always returns true, so OnTapOver reports success whenever the hand is
        // grabbing a dish.
        return SetSelected(true);
    }

    void ITappableObject.OnTapExit() {
        SetSelected(false);
    }

    void ITappableObject.OnTappedUp() {
        SetSelected(false);
        // Handの操作をDishゴミ箱に行う
        YATAI.GET.COREGAME().GetHand().DeleteDish();
        int scoreBonus = YATAI.GET.COREGAME().buffEffectManager.GetRecycleBinScoreBonus();
        // The bonus is shown and added only when it is positive; zero pays nothing.
        if (scoreBonus > 0) {
            CoinGetEffect.CreateEffect(transform.position, scoreBonus);
            YATAI.GET.COREGAME().AddScore(scoreBonus, true);
        }
    }
}
