using UnityEngine;

/// <summary>
/// Place step view to show enabled ingredients at step start
/// </summary>
public class PlaceStepView : PlaceStepView<PlaceRecipeStep>
{
}
