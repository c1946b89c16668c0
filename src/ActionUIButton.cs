/// <summary>
/// A button whose subclasses act while it is held, released or cancelled (the order book's pull tab,
/// MainMenuOrderButton).
/// </summary>
public class ActionUIButton : UIButton
{
}
