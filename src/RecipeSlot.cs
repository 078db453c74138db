/*
 * Holds one dish in the recipe grid: a toggle in the menu's ToggleGroup plus the dish icon. Create
 * instantiates the prefab and Initiate stores the menu index and owning RecipeMenu. OnSelected
 * reports that index back through OnRecipeSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecipeSlot : MonoBehaviour
{
    // 料理のアイコン
    public Image icon;
    // 料理番号
    int menuIndex;
    // Radio Buttonで強調表示される料理である場合は、この料理を示す。
    Toggle toggle;
    // このスロットが属する料理ウィンドウ
    RecipeMenu menuPopup;

    /// <summary>
    /// Slots are made through Create rather than constructed directly.
    /// </summary>
    private RecipeSlot() { }

    /// <summary>
    /// 料理スロットをインスタンス化
    /// </summary>
    /// <param name="menuData">料理データ</param>
    /// <param name="_menuPopup">このウィンド</param>
    /// <returns>料理スロット</returns>
    public static RecipeSlot Create(MenuTableData menuData, RecipeMenu _menuPopup)
    {
        var prefab = Resources.Load("Prefab/MainMenu/RecipeSlot") as GameObject;
        var go = GameObject.Instantiate(prefab);
        var ret = go.GetComponent<RecipeSlot>();
        ret.Initiate(menuData, _menuPopup);
        return ret;
    }

    public int GetMenuIndex()
    {
        return menuIndex;
    }

    /// <summary>
    /// 料理スロットの初期化
    /// </summary>
    /// <param name="menuData">料理データ</param>
    /// <param name="_menuPopup">このウィンド</param>
    void Initiate(MenuTableData menuData, RecipeMenu _menuPopup)
    {
        // The toggle joins the menu's ToggleGroup, so only one slot in the grid is on at a time.
        menuIndex = menuData.GetIndex();
        menuPopup = _menuPopup;

        this.toggle = base.gameObject.GetComponent<Toggle>();
        this.toggle.group = _menuPopup.toggleGroup;

        // Icons use four-digit indices; menu index 12 loads "Menu0012".
        string path = string.Format("Sprite/CoreGame/Menu/Menu{0:0000}", menuIndex);
        icon.sprite = Resources.Load<Sprite>(path);
        icon.SetNativeSize();
    }

    /// <summary>
    /// このスロットを強調表示されるように割り込んで設定する。
    /// </summary>
    public void SetForcedToggle(bool flag)
    {
        // Leaves the toggle untouched when it already matches flag.
        if (this.toggle.isOn == flag)
        {
            return;
        }

        this.toggle.isOn = flag;
    }

    /// <summary>
    /// 選択時に指定した料理をウィンドに知らせる
    /// </summary>
    public void OnSelected()
    {
        // Plays the button sound, then passes this slot's menu index to the owning RecipeMenu.
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
        menuPopup.OnRecipeSelect(menuIndex);
    }
}
