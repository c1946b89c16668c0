using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start: the first scene's object creates the managers, the flow opens the intro, the movie
/// plays with the menu music, and its end opens the main menu.</summary>
public class GameStartTests : EngineTest
{
	private readonly StringWriter m_Log = new StringWriter();
	private readonly TextWriter m_Console = Console.Out;

	public override void Dispose()
	{
		Console.SetOut(m_Console);
		base.Dispose();
	}

	[Fact]
	public void StartPlaysTheIntroThenGoesToTheMainMenu()
	{
		Console.SetOut(m_Log);
		new GameObject("Main Camera", typeof(Camera));
		new GameObject("GameStart", typeof(GameStart));
		Engine.Run(0.2f, 0.1f);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(IntroView)));
		Assert.Equal("Intro", NativeMoviePlayer.PlayingMovie);
		Assert.True(AudioManager.Instance.IsPlayingMusic);
		Assert.False(VOController.Instance.CanPlayVO);

		Engine.Run(NativeMoviePlayer.MovieLength + 0.5f, 0.1f);
		Assert.Null(NativeMoviePlayer.PlayingMovie);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(IntroView)));
		Assert.Contains("Flow: GO_TO_MAIN_MENU", m_Log.ToString());
		Assert.Equal(View.eStateId.OPENED, ((MainMenuView)UnityEngine.Object.FindObjectsOfType(typeof(MainMenuView))[0]).State);
	}
}
