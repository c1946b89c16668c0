/// <summary>
/// A bowl that holds a smoothie (the glass it is drunk from); it keeps its content as any bowl.
/// </summary>
public class SmoothieBowl : Bowl
{
}
