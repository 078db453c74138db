using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	// J01, J03, J05: the title plays its music and sends waiters across, logs in, loads the player's data from the server,
	// shows the start button, and a tap changes to the stage select scene.
	[Fact]
	public void BootLoginAndStart()
	{
		Boot();
		AudioSource bgm = Object.FindObjectOfType<SoundManager>().bgmAudioSource;
		Assert.True(bgm.isPlaying);
		Assert.Equal("Title", bgm.clip.name);
		bool waiter = false;
		for (int frame = 0; frame < 120 && !waiter; frame++)
		{
			Host.Step();
			waiter = Object.FindObjectOfType<Waiter>() != null;
		}
		Assert.True(waiter);
		Assert.True(PPLoginMemberInfo.GetPPIsLogin());
		Assert.True(Data.IsJapanStore());
		Assert.True(server.Players.ContainsKey(Token));
		Assert.Equal("Ver. 1.6.1", TextOf("versionText"));
		Click("StartButton");
		Host.Run(2f);
		Assert.Equal("StageSelectScene", Scene);
		NoErrors();
	}
}
