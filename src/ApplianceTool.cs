using UnityEngine;

/// <summary>
/// Appliance tool interface (--> required by FindObjectOfType)
/// </summary>
public class ApplianceTool : RecipeItem 
{	
	#region Public Methods
    /// <summary>
    /// Enables/disables appliance tool
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enables.</param>
    public virtual void EnableAppliance(bool enabled)
    {
    }
	#endregion
}
