using UnityEngine;
using System.Security;

//! \class SlicingStepView
//! \brief View class for slicing steps
public class SlicingStepView : SlicingStepView<SlicingRecipeStep> {


}
