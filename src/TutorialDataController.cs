/*
 * Reads and writes tutorial progress in the save data: the numbered main tutorial step and four
 * per-menu completion flags. Every setter writes through GET.DATA() and calls SendTutorialInfo. It
 * then writes the save data, unless the caller asks to defer that write. It also looks up the page
 * list for a step in the tutorial table, returning null when the table has no entry.
 */
using System.Collections.Generic;
using YATAI;

public class TutorialDataController
{
    public TutorialManager manager;

    public void SaveTutorialStep(int step, bool saveImmediately = true)
    {
        // Steps below 1 are stored as 1, so 0 and -5 both save step 1.
        if (step < 1)
        {
            step = 1;
        }

        YATAI.GET.DATA().GetSaveData().SetTutorialStep(step);
        YATAI.GET.DATA().SendTutorialInfo();

        if(saveImmediately)
            YATAI.GET.DATA().SaveSaveData();
    }

    public int LoadTutorialStep()
    {
        return YATAI.GET.DATA().GetSaveData().GetTutorialStep();
    }

    /// <summary>
    /// Maps the main-menu tutorial step to its flag: 51 recipe, 52 mission, 53 egg, 54 chef. Any
    /// other value saves nothing, and flags are only ever set to true here.
    /// </summary>
    public void SaveMainMenuTutorial(int mainMenuTutorialStep)
    {
        switch (mainMenuTutorialStep)
        {
            case 51:
                SaveRecipeMenuTutorial(true);
                break;
            case 52:
                SaveMissionMenuTutorial(true);
                break;
            case 53:
                SaveEggMenuTutorial(true);
                break;
            case 54:
                SaveChefMenuTutorial(true);
                break;
        }
    }

    void SaveRecipeMenuTutorial(bool value, bool saveImmediately = true)
    {
        YATAI.GET.DATA().GetSaveData().SetTutorialRecipe(value);
        YATAI.GET.DATA().SendTutorialInfo();

        if(saveImmediately)
            YATAI.GET.DATA().SaveSaveData();
    }

    public bool LoadRecipeMenuTutorial()
    {
        return YATAI.GET.DATA().GetSaveData().IsTutorialRecipe();
    }

    void SaveMissionMenuTutorial(bool value, bool saveImmediately = true)
    {
        YATAI.GET.DATA().GetSaveData().SetTutorialMission(value);
        YATAI.GET.DATA().SendTutorialInfo();

        if (saveImmediately)
            YATAI.GET.DATA().SaveSaveData();
    }

    public bool LoadMissionMenuTutorial()
    {
        return YATAI.GET.DATA().GetSaveData().IsTutorialMission();
    }

    void SaveEggMenuTutorial(bool value, bool saveImmediately = true)
    {
        YATAI.GET.DATA().GetSaveData().SetTutorialEgg(value);
        YATAI.GET.DATA().SendTutorialInfo();

        if (saveImmediately)
            YATAI.GET.DATA().SaveSaveData();
    }

    public bool LoadEggMenuTutorial()
    {
        return YATAI.GET.DATA().GetSaveData().IsTutorialEgg();
    }

    void SaveChefMenuTutorial(bool value, bool saveImmediately = true)
    {
        YATAI.GET.DATA().GetSaveData().SetTutorialChef(value);
        YATAI.GET.DATA().SendTutorialInfo();

        if (saveImmediately)
            YATAI.GET.DATA().SaveSaveData();
    }

    public bool LoadChefMenuTutorial()
    {
        return YATAI.GET.DATA().GetSaveData().IsTutorialChef();
    }

    public List<TutorialPageData> GetTutorialPageData()
    {
        // CurrentStep re-reads the step from save data, so this follows whatever step was saved
        // last.
        TutorialTableData tableData = YATAI.GET.TABLE().GetTutorialTableData(manager.CurrentStep);
        if(tableData == null)
        {
            return null;
        }

        return tableData.GetTutorialPageData();
    }

    public List<TutorialPageData> GetMainMenuTutorialPageData(int step)
    {
        TutorialTableData tableData = YATAI.GET.TABLE().GetTutorialTableData(step);

        return tableData == null ? null : tableData.GetTutorialPageData();
    }

    public void SaveAllMainMenuTutorial(bool end)
    {
        // Passing true stores step 999 and sets every flag; false stores step 1 and clears them.
        // The step is written at once, while the four flags are deferred and land in the single
        // write at the end.
        SaveTutorialStep(end ? TutorialManager.TUTORIAL_STEP_COMPLETE : 1);
        SaveRecipeMenuTutorial(end, false);
        SaveMissionMenuTutorial(end, false);
        SaveEggMenuTutorial(end, false);
        SaveChefMenuTutorial(end, false);

        YATAI.GET.DATA().SaveSaveData();
    }
}
