/// <summary>
/// A button that hands the flow its action when it fires (the order book's pull tab, MainMenuOrderButton, opens
/// the order book); its subclasses also act while it is held, released or cancelled.
/// </summary>
public class ActionUIButton : UIButton
{
	public string m_FlowAction = string.Empty;

	public override void OnButtonFire()
	{
		base.OnButtonFire();

		if (!string.IsNullOrEmpty(m_FlowAction))
		{
			FlowManager.Instance.TriggerAction(m_FlowAction);
		}
	}
}
