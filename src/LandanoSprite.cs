/// <summary>
/// The studio framework's name for an atlas sprite: the same sprite as BudgeSprite.
/// </summary>
public class LandanoSprite : BudgeSprite
{
}
