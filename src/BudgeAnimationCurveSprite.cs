/// <summary>
/// A sprite whose tint an authored animation curve drives (crumbs, explosions): a BudgeSprite; the code
/// sets its color, as for any sprite.
/// </summary>
public class BudgeAnimationCurveSprite : BudgeSprite
{
}
