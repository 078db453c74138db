/*
 * Moves the tutorial forward through state shared on the manager: its page list and currentPage.
 * In the main tutorial, running past the last page raises the saved step and hides the UI. In
 * main-menu mode, running past the last page ends the menu tutorial instead. Some page indexes
 * also trigger game actions when they are left by a tap or by a player action.
 */
using UnityEngine;
using YATAI;

public class TutorialProgressController
{
    public TutorialManager manager;

    void NextStep()
    {
        manager.currentPage++;

        if(manager.currentPage >= manager.tutorialPageData.Count)
        {
            manager.CurrentStep++;
            manager.currentPage = 0;
            manager.HideAll();
        }
        else
        {
            manager.ShowTutorial(manager.tutorialPageData[manager.currentPage]);
        }
    }

    void NextStepMainMenu()
    {
        manager.currentPage++;

        if(manager.currentPage < manager.tutorialPageData.Count)
        {
            manager.ShowTutorial(manager.tutorialPageData[manager.currentPage]);
        }
        else
        {
            manager.EndMainMenuTutorial();
        }
    }

    public void NextStepByTap()
    {
        // While the wait-for-action UI is active, taps do nothing.
        if(manager.waitActionUIParts.activeInHierarchy)
            return;

        if(manager.mainMenuTutorialMode)
        {
            NextStepMainMenu();
        }
        else
        {
            // The index is read before NextStep runs, so these actions belong to the page being
            // left.
            switch(manager.GetTutorialPageIndex())
            {
                case 207:
                    YATAI.GET.COREGAME().Resume(true);
                    break;
                case 304:
                    case 403:
                    case 603:
                    case 703:
                    case 801:
                    case 902:
                    {
                        StagePlayScene playScene = GameObject.Find("SceneManager").GetComponent<StagePlayScene>();
                        playScene.ChangeState();
                        break;
                    }
            }

            NextStep();
        }   
    }

    public void NextStepAfterPlayerAction()
    {
        bool bNextStep = true;

        switch(manager.GetTutorialPageIndex())
        {
            case 204:
            {
                manager.ResetForcusObject();
                manager.HideAll();

                StagePlayScene playScene = GameObject.Find("SceneManager").GetComponent<StagePlayScene>();
                playScene.ChangeState();

                YATAI.GET.COREGAME().GetHand().ForceReleaseTap();
                // Advances the page counter without showing the next page; the UI stays hidden.
                manager.currentPage++;
                bNextStep = false;
                break;
            }
            case 205:
            {
                manager.InitTutorialVisibility();
                // Shows the current page again and does not advance.
                manager.ShowTutorial(manager.tutorialPageData[manager.currentPage]);
                bNextStep = false;
                YATAI.GET.COREGAME().Resume(true);
                break;
            }
            case 1002:
            {
                manager.ResetForcusObject();
                break;
            }
        }

        if(bNextStep)
            NextStep();
    }
}
