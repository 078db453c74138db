/*
 * Builds read-only tutorial step data from one JSON atom, turning each JSON page into a
 * TutorialPageData with its balloon, icon, text and image paths.
 */
using UnityEngine;
using System.Collections.Generic;

/*****
 * Tutorialテーブルデータの定義
 ******/
public class TutorialTableData
{
    private TutorialTableData() { }

    int stepIndex;  //チュートリアルインデックス
    int checkValue;  //セーブデータチェック実行時に参照する値
    int pageNumber;  //ページ枚数

    List<TutorialPageData> pages = new List<TutorialPageData>();

    public TutorialTableData(TutorialTableJSONAtom jsonData) {

        stepIndex = jsonData.index;
        checkValue = jsonData.checkvalue;
        // Taken from the JSON as given rather than counted from pages, so the two values can
        // differ.
        pageNumber = jsonData.pagenumber;

        foreach (TutorialPageJSONAtom jsonPage in jsonData.pages) {
            TutorialPageData page = new TutorialPageData();

            page.pageIndex = jsonPage.index;
            page.balloonPos = jsonPage.dialogballoonpos;
            page.balloonSize = jsonPage.dialogballoonsize;
            page.iconPos  = jsonPage.iconpos;
            page.text = jsonPage.text;
            // Image paths are appended one by one, in JSON order, to the page's own list.
            foreach (string str in jsonPage.image) {
                page.imagePath.Add(str);
            }

            pages.Add(page);
        }
    }
    //チュートリアルの番号
	public int GetStepIndex() { return stepIndex; }
    //チュートリアルの開始判定の値
    public int GetCheckValue() { return checkValue; }
    //ページ数
    public int GetPageNumber() { return pageNumber; }
    //ページデータ
    public List<TutorialPageData> GetTutorialPageData() { return pages; }
}
