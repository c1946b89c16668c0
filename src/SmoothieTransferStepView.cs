/**
 * @file SmoothieTransferStepView.cs
 * @brief Contains the SmoothieTransferStepView class definition.
**/
using UnityEngine;

/**
 * @brief View component for removal of the smoothie from the blender.
 * 
 * All the functionality is in the generic base class, we just set the types correctly.
**/
public class SmoothieTransferStepView : SmoothieTransferStepView<SmoothieTransferRecipeStep>
{
}
