/// <summary>
/// A sprite animation that cycles its first clip (a pouring stream) from Play until Stop.
/// </summary>
public class CycleAnimation : BudgeAnimatedSprite
{
	#region public methods
	public void Play()
	{
		Play(0, true);
	}
	#endregion
}
