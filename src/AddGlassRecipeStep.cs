/*
 * Glass-adding anchor step whose selected item starts as the first glass, "Glass_1".
 */
using System.Security;

public class AddGlassRecipeStep : AddToAnchorsRecipeStep
{
	protected const string STARTING_GLASS_ID = "Glass_1";
	
    public AddGlassRecipeStep(SecurityElement child) 
        : base(child)
    {
		m_SelectedItem = STARTING_GLASS_ID;
    }
}
