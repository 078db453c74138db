/*
 * Shows a paged grid of the recipes whose stage is open, with a detail area for the selected dish.
 * ShowPopup reloads the tables, builds the pages once through MakePages and forces the slot keyed
 * 1 on. When a RecipeSlot is selected it calls OnRecipeSelect, which runs UpdateSelectedRecipe.
 * That method shows the name, price and cook time and replaces the dish preview. It also rebuilds
 * the perfect-order icon row: real ingredient sprites if the order is known, placeholder icons if
 * not. The preview dish, icon list and arrow tween are held in fields so each selection can
 * destroy or kill the previous ones.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// レシピ表示クラス
/// </summary>
public class RecipeMenu : BasePopup
{
    // "ShowPopup"(クラスの表示)に最初に呼ばれたかどうかを判定するための物。
    private bool pageCreated;

    // 選択中の料理を表示する位置
    public GameObject dishPos;
    // 選択中の料理の名前
    public Text nameText;
    // 料理の値段
    public Text priceText;
    // 料理の調理時間
    public Text cooktimeText;
    // 全スロットをまとめるGroup
    public ToggleGroup toggleGroup;
    // スクロールしたスロットを生成するパネル
    public GameObject pageContainer;
    // ページを知らせる「・」を描くパネル
    public GameObject indicator;
    // Flicking ScrollView代わり
    public ScrollSnapRect scrollView;

    // 完璧な注文を表示するための文言
    public Text perfectDescText;
    // ドリンク説明のための文言
    public Text drinkDescText;
    // 完璧な注文のレシピを見せるOrderリストのベース
    public Image orderPanel;
    // 完璧な注文のアイコンリストの矢印
    public Image orderArrow;
    // 閉じるボタンの文言
    public Text closeButtonText;

    // 完璧な注文レシピ画像を生成するリスト
    private List<GameObject> orderList = new List<GameObject>();

    // 料理番号をキーとしてレシピスロットを持つ辞書
    private Dictionary<int, RecipeSlot> recipeSlotList;

    // 最後に選ばれた料理
    private Dish selectedDish;

    // 完璧な注文の点滅している矢印
    private Sequence arrowAni;
    /// <summary>
    /// プレハブからレシピメニューを生成する
    /// </summary>
    /// <returns>レシピメニュー</returns>
    public static RecipeMenu Create()
    {
        // Instantiates the prefab and calls ShowPopup right away, so the caller receives a built
        // menu.
        var prefab = Resources.Load("Prefab/MainMenu/UIRecipeMenu") as GameObject;

        GameObject gamebaseObj = GameObject.Instantiate(prefab);

        RecipeMenu ret = gamebaseObj.GetComponent<RecipeMenu>();
        ret.ShowPopup();
        return ret;
    }

    // 表示直後に初期化などを行う
    public override void ShowPopup()
    {
        // Canvas
        Canvas canvas = this.gameObject.GetComponent<Canvas>();
        // Tables are reloaded before MakePages reads the menu table. recipeSlotList[1] requires
        // the dish with menu index 1 to have passed MakePages' open-spot filter, or the dictionary
        // lookup throws.
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = Camera.main;

        // 最新のテーブルを読み込んでから表示
        YATAI.GET.TABLE().LoadAllTables();

        // レシピのページ生成
        MakePages();

        // 完璧な注文の文言
        YATAI.Common.SetLanguageText(perfectDescText, "UIText_Recipe_PerfectOrder");
        YATAI.Common.SetLanguageText(drinkDescText, "UIText_Recipe_DrinkDesc");

        // 初期レシピを強制選択
        recipeSlotList[1].SetForcedToggle(true);
        
        // 閉じるボタンの文言
        YATAI.Common.SetLanguageText(closeButtonText, "Close", true);

        // 元のスクリプトを呼ぶ
        base.ShowPopup();

        // StartMainMenuTutorial runs only while RecipeMenuTutorial is false.
        TutorialManager manager = TutorialManager.GetInstance();

        // チュートリアルが始めてのものであれば、チュートリアル開始
        if (!manager.RecipeMenuTutorial)
        {
            manager.StartMainMenuTutorial(51);
        }

        // SendRecipeInfo runs after every show, not just the first.
        YATAI.GET.DATA().SendRecipeInfo();
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public override void ClosePopup()
    {
        // Plays the button sound and closes straight away, with no confirmation.
        SoundManager.GetInstance().PlaySE(UISEIndex.Button, BGMMode.KeepPlaying);
        // ポップアップ閉じ
        base.ClosePopup();
    }

    /// <summary>
    /// ページ生成をする(1回だけ)。
    /// </summary>
    private void MakePages()
    {
        // pageCreated stops a second ShowPopup from adding duplicate slots or pages.
        if (this.pageCreated)   // 生成済みなら何もしない
        {
            return;
        }

        // 料理辞書
        this.recipeSlotList = new Dictionary<int, RecipeSlot>();

        // The two arrays make a 4-column by 2-row grid, so each page holds eight slots.
        float[] posX = { -233, -78, 78, 233 };  // ページ上の位置
        float[] posY = { 78, -78 };             // 位置

        int index = 0;
        GameObject page = null;                 // ページ
        int pageCount = 0;                      // ページ数
        int indexX = 0, indexY = 0;
        int initPage = 0;                       // 初期化ページ

        // ロックを解除した料理のみ出力
        foreach (var data in TableManager.GetInstance().GetMenuTable())
        {
            // Dishes whose display stage has no open spot data are skipped and take no grid
            // position.
            if (YATAI.GET.DATA().GetSaveData().GetOpenSpotData(data.Value.GetDisplayStageInRecipe()) == null)
            {
                continue;
            }

            // 8個毎にページを生成
            if (index % 8 == 0)
            {
                pageCount++;
                // Pages are named with two-digit numbers starting at 1, such as "Page01".
                page = new GameObject(string.Format("Page{0:00}", pageCount));
                page.AddComponent<RectTransform>();
                page.transform.SetParent(this.pageContainer.transform);
                page.transform.localPosition = Vector3.zero;
                page.transform.localScale = Vector3.one;

                // The grid position restarts at the top-left on each new page.
                indexX = 0;
                indexY = 0;
            }

            // 料理を生成
            RecipeSlot recipe = RecipeSlot.Create(data.Value, this);
            // Keyed by menu index, so two menu entries with the same index would make Add throw.
            recipeSlotList.Add(recipe.GetMenuIndex(), recipe);

            // 最初の料理のページを初期ページにする
            if (index == 0)
            {
                // Zero-based page of the first listed slot, passed to scrollView as its starting
                // page.
                initPage = pageCount - 1;
            }

            // 料理スロットの配置
            recipe.transform.SetParent(page.transform);
            // Example: the sixth open dish (index 5) has indexX 1 and indexY 1, so it sits at
            // (-78, -78) on page 1.
            recipe.transform.localPosition = new Vector3(posX[indexX], posY[indexY], 0);
            recipe.transform.localScale = Vector3.one;

            indexX++;
            if (indexX >= 4)
            {
                indexX = 0;
                indexY++;
            }

            // Only listed slots advance index, so the index % 8 paging counts open dishes only.
            index++;
        }

        // ページが2以上ならページインジケーターを表示する
        float width = 64;
        // Dots are built only when there are at least two pages.
        if (pageCount > 1)
        {
            for (int i = 0; i < pageCount; i++)
            {
                GameObject pageInd = new GameObject(string.Format("Page{0:00}", i + 1));
                Image pageIndImage = pageInd.AddComponent<Image>();
                pageIndImage.sprite =
                    Resources.Load<Sprite>("Sprite/Common/UI/PagerDot/OtherPage");
                pageIndImage.color =
                    new Color(pageIndImage.color.r, pageIndImage.color.g, pageIndImage.color.b, 0.3f); // 透明度30%
                // Each dot uses the OtherPage sprite at 30% opacity and its native size.
                pageIndImage.SetNativeSize();
                pageInd.transform.SetParent(indicator.transform);
                // Centers the dots 64 apart; with 3 pages, x is -64, 0 and 64.
                float localPosX = i * width - (((pageCount - 1) * width) * 0.5f);
                pageInd.transform.localPosition = new Vector3(localPosX, 0, 0);
                pageInd.transform.localScale = Vector3.one;
            }
        }

        // startingPage must be set before Initiate.
        this.scrollView.startingPage = initPage;
        this.scrollView.Initiate();

        this.pageCreated = true;    // ページ生成完了
    }

    /// <summary>
    /// 選択したレシピを更新
    /// </summary>
    /// <param name="menuIndex">メニュー番号</param>
    public void UpdateSelectedRecipe(int menuIndex)
    {
        // The price and cook time come from table format strings filled with the final values.
        MenuTableData menuData = YATAI.GET.TABLE().GetMenuTableData(menuIndex);

        YATAI.Common.SetLanguageText(this.nameText, menuData.GetName());
        YATAI.Common.SetLanguageText(this.priceText, string.Format(YATAI.GET.TABLE().GetText("UIText_Recipe_Score"), menuData.GetFinalPrice()), false);
        YATAI.Common.SetLanguageText(this.cooktimeText, string.Format(YATAI.GET.TABLE().GetText("UIText_Recipe_CookTime"), menuData.GetFinalCookTime()), false);

        // 料理を生成
        if (this.selectedDish != null)
        {
            // Only one preview dish exists at a time; the previous one is destroyed before a new
            // one is made.
            Destroy(this.selectedDish.gameObject);
        }
        this.selectedDish = null;
        this.selectedDish = Dish.Create(menuIndex, dishPos.transform.position);
        // The ready effect and sorting order 10 on layer "PopupUI" are set before the dish is
        // re-parented under dishPos at half scale.
        selectedDish.AddReadyEffect();
        selectedDish.SetSortingOrder(10, "PopupUI");
        this.selectedDish.gameObject.AddComponent<RectTransform>();
        this.selectedDish.transform.SetParent(dishPos.transform);
        this.selectedDish.transform.localPosition = Vector3.zero;
        this.selectedDish.transform.localScale = Vector3.one / 2;

        // 以前のレシピを取り出して注文リストの初期化
        List<int> ings = menuData.GetIngredientList();
        // Old icons are destroyed for every menu type, so a drink leaves the order row empty.
        foreach (var obj in this.orderList)
        {
            Destroy(obj);
        }
        this.orderList.Clear();

        // ドリンク時には組み合わせ別途表示
        if (menuData.GetMenuType() == enMenuType.DRINK)
        {
            // A drink hides the arrow and shows the drink note. A type that is neither DRINK nor
            // DISH changes neither.
            this.drinkDescText.gameObject.SetActive(true);
            this.orderArrow.gameObject.SetActive(false);
        }
        // 料理時には完璧な注文のレシピ出力
        else if (menuData.GetMenuType() == enMenuType.DISH)
        {
            this.drinkDescText.gameObject.SetActive(false);

            // Centers the icons 80 apart; with 3 ingredients, initX is 160 and the icons sit at x
            // -80, 0 and 80.
            float contentSize = 80f;
            // 出力開始点
            float initX = contentSize * (ings.Count - 1);
            float startX = (initX * 0.5f) * -1f;

            // 既に気づいている完璧な注文レシピ
            bool already = YATAI.GET.DATA().GetSaveData().IsPerfectOrderKnown(menuIndex);

            // 以前の点滅している矢印を止める
            if (this.arrowAni != null)
            {
                // The previous looping tween is killed so loops do not pile up on the shared
                // arrow.
                this.arrowAni.Kill();
            }
            this.arrowAni = null;

            // 矢印を初期化
            this.orderArrow.transform.localScale = Vector3.one;
            // The arrow is reset to full scale at 15% alpha before it is shown or hidden.
            this.orderArrow.color = new Color(1f, 1f, 1f, 0.15f);
            if (already)
            {
                this.orderArrow.gameObject.SetActive(true);
                this.arrowAni = DOTween.Sequence();
                // For a known order, the arrow narrows to 0.9 wide, grows to 1.1 tall and fades to
                // 0.5 alpha over 1 s. SetLoops(-1, Yoyo) repeats this back and forth without end.
                this.arrowAni.Append(this.orderArrow.transform.DOScaleX(0.9f, 1f).SetEase(Ease.Unset));
                this.arrowAni.Insert(0f, this.orderArrow.transform.DOScaleY(1.1f, 1f).SetEase(Ease.Unset));
                this.arrowAni.Insert(0f, this.orderArrow.DOFade(0.5f, 1f).SetEase(Ease.Unset));
                this.arrowAni.SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                this.orderArrow.gameObject.SetActive(false);
            }

            // レシピを出力
            foreach (var ingId in ings)
            {
                GameObject ingIcon = new GameObject("ing");
                Image ingImage = ingIcon.AddComponent<Image>();
                string resPath;
                if (already)
                {
                    // Ingredient sprites use three-digit IDs; ID 7 loads "Ingredient007".
                    resPath = string.Format("Sprite/CoreGame/Ingredient/Ingredient{0:000}", ingId);
                }
                else
                {
                    // An unknown order shows this placeholder for every ingredient and reveals
                    // only the ingredient count.
                    resPath = "Sprite/MainMenu/RecipeMenu/UnknownedIcon";
                }
                ingImage.sprite = Resources.Load<Sprite>(resPath);
                ingImage.SetNativeSize();
                ingIcon.transform.SetParent(this.orderPanel.transform);
                ingIcon.transform.localPosition = new Vector3(startX, 5f, 0f);
                ingIcon.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

                // Each icon is tracked in orderList so the next selection can destroy it.
                startX += contentSize;
                this.orderList.Add(ingIcon);
            }
        }
    }

    /// <summary>
    /// Callback used by RecipeSlot.OnSelected, so slots depend only on this method name.
    /// </summary>
    public void OnRecipeSelect(int menuIndex)
    {
        UpdateSelectedRecipe(menuIndex);
    }
}
