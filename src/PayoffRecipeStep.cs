/*
 * Recipe step that carries the completed special order into the payoff; stepping back always skips
 * it, because ShouldSkipStepOnPrevious returns true.
 */
using System.Security;

public class PayoffRecipeStep : RecipeStep {

	protected SpecialOrder m_CompletedSpecialOrder 	= null;

    public PayoffRecipeStep(SecurityElement child) : base(child) {

    }
    
    public SpecialOrder CompletedSpecialOrder {
        get {
            return m_CompletedSpecialOrder;
        }
        set {
            m_CompletedSpecialOrder = value;
        }
    }
    
    public override bool ShouldSkipStepOnPrevious () {
        return true;
    }
}
