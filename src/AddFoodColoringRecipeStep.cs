using System.Security;

/// <summary>
/// Step where drops of food colouring are added to the bowl; the next button shows once numberOfRequiredDrops drops of
/// one colour are in (1 when the attribute is missing).
/// </summary>
public class AddFoodColoringRecipeStep : RecipeStep
{
	protected const string NUMBER_OF_REQUIRED_DROPS_ATTRIBUTE_KEY = "numberOfRequiredDrops";
	protected int m_NumberOfRequiredDrops = 1;

	public AddFoodColoringRecipeStep(SecurityElement child) : base(child)
	{
	}

	public int NumberOfRequiredDrops
	{
		get { return m_NumberOfRequiredDrops; }
	}

	protected override void LoadStep(SecurityElement child)
	{
		base.LoadStep(child);

		if (child.Attributes != null && child.Attributes.ContainsKey(NUMBER_OF_REQUIRED_DROPS_ATTRIBUTE_KEY))
		{
			int.TryParse(child.Attribute(NUMBER_OF_REQUIRED_DROPS_ATTRIBUTE_KEY), out m_NumberOfRequiredDrops);
		}
	}
}
