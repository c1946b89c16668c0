/// <summary>
/// The studio framework's name for an animated sprite: a BudgeAnimatedSprite whose clips are played by
/// name and that tells m_AnimationCompleteDelegate when a clip played once is over.
/// </summary>
public class LandanoAnimatedSprite : BudgeAnimatedSprite
{
	#region Declarations
	public delegate void AnimationCompleteDelegate(LandanoAnimatedSprite sprite, int clipId);
	#endregion

	#region Members
	public AnimationCompleteDelegate m_AnimationCompleteDelegate = null;
	#endregion

	#region public methods
	public void Play(string clipName, bool loop)
	{
		Play(GetClipId(clipName), loop);
	}
	#endregion

	#region protected methods
	protected override void OnClipCompleted(int clipId)
	{
		if (m_AnimationCompleteDelegate != null)
		{
			m_AnimationCompleteDelegate(this, clipId);
		}
	}
	#endregion
}
