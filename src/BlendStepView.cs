/*
 * Closes the generic BlendStepView over BlendRecipeStep and adds no members of its own.
 */
using UnityEngine;

public class BlendStepView : BlendStepView< BlendRecipeStep >
{

}
