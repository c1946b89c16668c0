/// <summary>
/// Binds the generic payoff step view to PayoffRecipeStep.
/// </summary>
public class PayoffStepView : PayoffStepView<PayoffRecipeStep> {
}
