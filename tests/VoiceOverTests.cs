using UnityEngine;
using Xunit;

/// <summary>The narrator (one-second placeholder clips here): queued lines wait and call back when the last one
/// ends, a plain line is dropped while another plays, a forced line cuts in, the empty line plays nothing;
/// looping sounds play their start, loop and end clips.</summary>
public class VoiceOverTests : EngineTest
{
	[Fact]
	public void QueuedLinesWaitAndCallBackWhenTheLastOneEnds()
	{
		int ended = 0;
		VOController.Instance.m_OnQueuedVOsEnded = () => ended++;
		VOController.Instance.PlayVO(VOData.NULL_VO);
		Assert.True(VOController.Instance.CanPlayVO);

		VOController.Instance.PlayVO(VOData.INTRO_VO);
		VOController.Instance.PlayVO(VOData.INSTRUCTION_FOORCOLORING01_VO);
		VOController.Instance.PlayVO(new VOController.sVOInfo("General/Dropped", string.Empty, false, false));
		Assert.False(VOController.Instance.CanPlayVO);
		Engine.Run(1.5f, 0.1f);
		Assert.False(VOController.Instance.CanPlayVO);
		Assert.Equal(0, ended);
		Engine.Run(1f, 0.1f);
		Assert.Equal(1, ended);
		Engine.Run(1f, 0.1f);
		Assert.Equal(1, ended);
		Assert.True(VOController.Instance.CanPlayVO);
	}

	[Fact]
	public void ForcedLineCutsTheOnePlaying()
	{
		VOController.Instance.PlayVO(VOData.INTRO_VO);
		Engine.Run(0.5f, 0.1f);
		VOController.Instance.PlayVO(VOData.CAKEPOPS_INTRO_VO);
		Engine.Run(0.8f, 0.1f);
		Assert.False(VOController.Instance.CanPlayVO);
		Engine.Run(0.5f, 0.1f);
		Assert.True(VOController.Instance.CanPlayVO);
	}

	[Fact]
	public void LoopingSoundPlaysStartLoopAndEnd()
	{
		AudioClip start = (AudioClip)Resources.Load("Audio/SFX/Start", typeof(AudioClip));
		AudioClip loop = (AudioClip)Resources.Load("Audio/SFX/Loop", typeof(AudioClip));
		AudioClip end = (AudioClip)Resources.Load("Audio/SFX/End", typeof(AudioClip));
		AudioManager.Instance.PlayLoopingSFX("Mixing", start, loop, end);
		Engine.Run(3f, 0.1f);
		Assert.True(AudioManager.Instance.IsLoopingSFXPlaying("Mixing"));
		Assert.False(AudioManager.Instance.IsSFXPlaying(end));

		AudioManager.Instance.StopLoopingSFX("Mixing");
		Assert.False(AudioManager.Instance.IsLoopingSFXPlaying("Mixing"));
		Assert.True(AudioManager.Instance.IsSFXPlaying(end));
		Engine.Run(1.5f, 0.1f);
		Assert.False(AudioManager.Instance.IsSFXPlaying(end));
	}
}
