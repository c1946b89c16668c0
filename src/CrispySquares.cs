/// <summary>
/// Takes on the main color of the dessert named by m_CopyFromID.
/// </summary>
public class CrispySquares : Dessert
{
	public override void Copy()
	{
		if(!string.IsNullOrEmpty(m_CopyFromID))
		{
			Dessert dessert = RecipeManager.Instance.DessertsInRecipe[m_CopyFromID];
			UpdateDessertColor(dessert.DessertMainColor);
		}
	}
}
