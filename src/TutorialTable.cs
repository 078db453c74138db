/*
 * Holds data for tutorial pages. One class is the runtime page with default values, and the other
 * is the serializable JSON shape of a page: index, dialog balloon position and size, narrator icon
 * position, text and images.
 */
using System.Collections.Generic;

//-------------------------------------------------------------------
// 튜토리얼 테이블 매니저
// 여러가지 타입의 튜토리얼을 지원하기 위해
// 튜토리얼종류-페이지의 count : description 방식으로 처리
//-------------------------------------------------------------------
public class TutorialPageData
{
    public int pageIndex = 0;
    public enTutorialBalloonPos balloonPos;
    public enTutorialBalloonSize balloonSize;
    public enTutorialNarratorPos iconPos;
    public string text = string.Empty;

    /// <summary>
    /// Starts as an empty list, so paths can be added without a null check.
    /// </summary>
    public List<string> imagePath = new List<string>();
}

[System.Serializable]
public class TutorialPageJSONAtom
{
    public int index;
    public enTutorialBalloonPos dialogballoonpos;
    public enTutorialBalloonSize dialogballoonsize;
    public enTutorialNarratorPos iconpos;
    public string text;
    public List<string> image;
}
