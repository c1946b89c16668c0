/// <summary>
/// A button used as a switch: each fire toggles what it controls; the observer keeps the on/off state (the
/// eraser of MivilinGelStepView).
/// </summary>
public class UIToggleButton : UIButton
{
}
