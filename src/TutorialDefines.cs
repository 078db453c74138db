/*****
 * メインメニューのチュートリアル番号
 * TutorialManager.StartMainMenuTutorial(int) にそのまま渡すので int の定数にしている
 ******/
public class enMainMenu_TutorialSectionName
{
    public const int MissionMenu = 52;	// ミッションメニュー
}
