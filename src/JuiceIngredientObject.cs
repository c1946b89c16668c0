/// <summary>
/// On its first add only, tells the bowl, cast to FruitPopMold, which ingredient type arrived, then
/// adds as the base does.
/// </summary>
public class JuiceIngredientObject : CustomTiltableIngredientObject
{
	protected bool m_IngredientAddingStarted;

	protected override void AddIngredientToContainer(bool isTransfer = false)
	{
		if(!m_IngredientAddingStarted)
		{
			m_IngredientAddingStarted = true;
			(m_Bowl as FruitPopMold).OnAddIngredient(m_RecipeIngredient.IngredientType);
		}

		base.AddIngredientToContainer(isTransfer);
	}
}
