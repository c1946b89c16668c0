/*
 * Fixes the generic step view to BowlTransferRecipeStep and adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BowlTransferStepView : BowlTransferStepView<BowlTransferRecipeStep>
{

}
