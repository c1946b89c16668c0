/// <summary>
/// A tiltable ingredient that goes into its container as soon as the pour starts, instead of after
/// the full pouring time; each later pour start tries again and adds only what is left.
/// </summary>
public class CustomTiltableIngredientObject : TiltableIngredientObject
{
	#region protected methods
	protected override void OnAddIngredientsAnimationStarted()
	{
		base.OnAddIngredientsAnimationStarted();
		AddIngredientToContainer(false);
	}
	#endregion
}
