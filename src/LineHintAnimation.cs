/// <summary>
/// A hint that runs along a line (drag this there): a HintAnimation whose path is the line's two ends.
/// </summary>
public class LineHintAnimation : HintAnimation
{
}
