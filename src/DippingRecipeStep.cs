/*
 * Recipe step data adding the useApplianceForDipping flag. An absent attribute leaves it false,
 * and bool.Parse throws on any value other than true or false.
 */
using System.Security;


public class DippingRecipeStep : RecipeStep 
{
  public const string USE_APPLIANCE_ATTRIBUTE_KEY = "useApplianceForDipping";

  protected bool m_UseApplianceForDipping;

  public bool UseApplianceForDipping
  {
    get { return m_UseApplianceForDipping; }
  }

  public DippingRecipeStep(SecurityElement child) : base(child) 
  {
  }

  protected override void LoadStep(SecurityElement child)
  {
    base.LoadStep(child);

    if (child.Attributes != null && child.Attributes.ContainsKey(USE_APPLIANCE_ATTRIBUTE_KEY))
    {
      m_UseApplianceForDipping = bool.Parse(child.Attribute(USE_APPLIANCE_ATTRIBUTE_KEY));
    }
  }
}
