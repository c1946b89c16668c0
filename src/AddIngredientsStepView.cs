using UnityEngine;

/// <summary>
/// Important : A GameObject-derived class cannot directly be instanced into a scene
/// For this reason, we use child class (AddIngredientsStep) instead of this class directly
/// </summary>
public class AddIngredientsStepView : AddIngredientsStepView<AddIngredientsRecipeStep>
{ }
