// Stand-in for the game's copy of the public uGUI "ScrollSnapRect" paging script (global namespace): pages the ScrollRect
// on its object, one page per child of the ScrollRect's content; Initiate() shows startingPage.
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnapRect : MonoBehaviour
{
    public int startingPage;

    ScrollRect scrollRect;
    int pageCount;

    public int CurrentPage { get; private set; }

    // Counts the pages (children of the content) and moves to startingPage.
    public void Initiate()
    {
        scrollRect = GetComponent<ScrollRect>();
        pageCount = scrollRect.content.childCount;
        SetPage(startingPage);
    }

    public void SetPage(int page)
    {
        CurrentPage = Mathf.Clamp(page, 0, Mathf.Max(pageCount - 1, 0));
        scrollRect.horizontalNormalizedPosition = pageCount > 1 ? (float)CurrentPage / (pageCount - 1) : 0f;
    }

    // Targets of the next / previous buttons when a layout wires them.
    public void NextScreen()
    {
        SetPage(CurrentPage + 1);
    }

    public void PreviousScreen()
    {
        SetPage(CurrentPage - 1);
    }
}
