using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	// J01, J03, J04, J05: the title logs in, loads the player's data from the server, shows the start button, and a tap
	// changes to the stage select scene.
	[Fact]
	public void BootLoginAndStart()
	{
		Boot();
		Assert.True(PPLoginMemberInfo.GetPPIsLogin());
		Assert.True(server.Players.ContainsKey(Token));
		Assert.Equal("Ver. 1.6.1", GameObject.Find("versionText").GetComponent<UnityEngine.UI.Text>().text);
		Click("StartButton");
		Host.Run(2f);
		Assert.Equal("StageSelectScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		NoErrors();
	}
}
