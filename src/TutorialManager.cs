/*
 * Central point of the tutorial: one persistent component that owns a UI controller, a data
 * controller and a progress controller and passes calls between them. The data controller stores
 * the current step and menu flags, the progress controller advances pages and steps, and the UI
 * controller shows pages and handles taps. StartTutorial or StartMainMenuTutorial loads a page
 * list into tutorialPageData and shows page 0. Taps and player actions then move currentPage
 * forward through the progress controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using YATAI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Returns the cached instance if there is one. Otherwise it uses one found in the scene, or
    /// else creates one from the Resources prefab and keeps it across scene loads. The Init* wiring
    /// of the three controllers runs only on that last path.
    /// </summary>
    public static TutorialManager GetInstance()
    {
        if(__instance == null)
        {
            __instance = FindObjectOfType(typeof (TutorialManager)) as TutorialManager;
            if (__instance == null)
            {
                GameObject instance = Instantiate(Resources.Load("Prefab/Tutorial/TutorialManager")) as GameObject;
                DontDestroyOnLoad(instance);
                __instance = instance.GetComponent<TutorialManager>();

                __instance.InitUIController();
                __instance.InitDataController();
                __instance.InitProgressController();
            }
        }
        return __instance;
    }

    /// <summary>
    /// Not a stored field: each get reads the save data and each set saves at once, with values
    /// below 1 stored as 1. So CurrentStep++ is a read followed by a save.
    /// </summary>
    public int CurrentStep
    {
        get { return dataController.LoadTutorialStep(); }
        set { dataController.SaveTutorialStep(value); }
    }

    public bool ChefMenuTutorial
    {
        get { return dataController.LoadChefMenuTutorial(); }
    }

    public bool MissionMenuTutorial
    {
        get { return dataController.LoadMissionMenuTutorial(); }
    }

    public bool EggMenuTutorial
    {
        get { return dataController.LoadEggMenuTutorial(); }
    }

    public bool RecipeMenuTutorial
    {
        get { return dataController.LoadRecipeMenuTutorial(); }
    }

    public GameObject uiParts = null;
    public GameObject baseUIParts = null;
    public GameObject waitActionUIParts = null;
    public GameObject arrow = null;
    public GameObject smallBalloon = null;
    public GameObject largeBalloon = null;
    public Transform grid = null;
    public Text smallBalloonText = null;
    public Text largeBalloonText = null;
    public GameObject arrowInSmallBalloon = null;
    public GameObject arrowInLargeBalloon = null;

    /// <summary>
    /// Step the main-menu tutorial was started with; EndMainMenuTutorial hands it to the data
    /// controller to choose which menu flag to save.
    /// </summary>
    int mainMenuTutorialStep = 0;

    public bool mainMenuTutorialMode = false;
    public int currentPage = 0;

    static TutorialManager __instance = null;

    TutorialUIController uiController = new TutorialUIController();
    TutorialDataController dataController = new TutorialDataController();
    TutorialProgressController progressController = new TutorialProgressController();

    /// <summary>
    /// Stored as the step once the main tutorial ends; StartTutorial shows nothing when the saved
    /// step equals it.
    /// </summary>
    public const int TUTORIAL_STEP_COMPLETE = 999;
    public List<TutorialPageData> tutorialPageData = new List<TutorialPageData>();

    void Update()
    {
        // Polls for taps every frame through the UI controller.
        uiController.CheckTapControl();
    }

    void InitUIController()
    {
        uiController.manager = this;
        uiController.uiParts = uiParts;
        uiController.baseUIParts = baseUIParts;
        uiController.waitActionUIParts = waitActionUIParts;
        uiController.arrow = arrow;
        uiController.smallBalloon = smallBalloon;
        uiController.largeBalloon = largeBalloon;
        uiController.grid = grid;
        uiController.smallBalloonText = smallBalloonText;
        uiController.largeBalloonText = largeBalloonText;
        uiController.arrowInSmallBallon = arrowInSmallBalloon;
        uiController.arrowInLargeBallon = arrowInLargeBalloon;
    }

    void InitDataController()
    {
        dataController.manager = this;
    }

    void InitProgressController()
    {
        progressController.manager = this;
    }

    void InitTutorial()
    {
        // A canvas without a camera takes the object named "Main Camera".
        if(GetComponent<Canvas>().worldCamera == null)
        {
            GetComponent<Canvas>().worldCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        }

        InitTutorialVisibility();
    }

    public void StartTutorial()
    {
        if(CurrentStep == TUTORIAL_STEP_COMPLETE)
        {
            uiController.SetTutorialVisibility(false);
            return;
        }

        tutorialPageData = dataController.GetTutorialPageData();

        // A step with no table entry is treated as the end: EndTutorial saves the step as
        // complete, so the tutorial will not start again.
        if(tutorialPageData == null)
        {
            EndTutorial();
            return;
        }

        InitTutorial();

        currentPage = 0;

        uiController.InitializeTapControl();

        ShowTutorial(tutorialPageData[currentPage]);
    }

    public void EndTutorial()
    {
        CurrentStep = TUTORIAL_STEP_COMPLETE;

        HideAll();
    }

    public void StartMainMenuTutorial(int step)
    {
        InitTutorial();

        tutorialPageData = dataController.GetMainMenuTutorialPageData(step);
        currentPage = 0;

        // Set before the first page is shown, so taps go through the main-menu path of the
        // progress controller.
        mainMenuTutorialStep = step;
        mainMenuTutorialMode = true;
        uiController.InitializeTapControl();

        ShowTutorial(tutorialPageData[currentPage]);
    }

    public void EndMainMenuTutorial()
    {
        HideAll();
        mainMenuTutorialMode = false;

        dataController.SaveMainMenuTutorial(mainMenuTutorialStep);
    }

    public int GetTutorialPageIndex()
    {
        // With no current page (none loaded, or past the last) the answer matches no page.
        if (tutorialPageData == null || currentPage >= tutorialPageData.Count)
            return -1;
        return tutorialPageData[currentPage].pageIndex;
    }

    public void NextStepByTap()
    {
        if(uiController.IsWaitForAnimationEnd)
            return;

        if(!uiController.IsTapEnabled)
            return;

        // Tapping is disabled before advancing, so one tap moves at most one page; it stays off
        // until something sets IsTapEnabled again.
        uiController.IsTapEnabled = false;

        this.progressController.NextStepByTap();
    }

    public void NextStepAfterPlayerAction()
    {
        this.progressController.NextStepAfterPlayerAction();
    }

    public void HideAll()
    {
        uiController.HideAll();
    }

    public void InitTutorialVisibility()
    {
        uiController.InitTutorialVisibility();
    }

    public void ShowTutorial(TutorialPageData data)
    {
        uiController.ShowTutorial(data);
    }

    public void ResetForcusObject()
    {
        uiController.ResetWaitActionUIParts();
    }

    public bool GetUIPartsVisibility()
    {
        return uiController.GetUIPartsVisibility();
    }

    public void SaveAllMainMenuTutorial(bool end)
    {
        dataController.SaveAllMainMenuTutorial(end);
    }


}
