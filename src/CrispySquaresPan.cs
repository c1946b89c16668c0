/// <summary>
/// Takes its color from the average tint of the bowl named by m_CopyFromID.
/// </summary>
public class CrispySquaresPan : Dessert
{
	public override void Copy()
	{
		if(!string.IsNullOrEmpty(m_CopyFromID))
		{
			Bowl bowl = RecipeManager.Instance.BowlsInRecipe[m_CopyFromID] as Bowl;
			UpdateDessertColor(bowl.GetAverageTint());
		}
	}
}
