/*
 * Observer that sends a cross-promotion telemetry event tagged with m_TelemetryLocation when the
 * assigned more-apps button is released.
 */
using UnityEngine;


public class MoreAppsTelemetry : Observer
{

    public UIButton m_MoreAppsButton;

    public string m_TelemetryLocation;

    public override void OnNotify(ISubject aSubject, object aArgs)
    {
        if (aSubject is UIButton)
        {
            if ((UIButton)aSubject == m_MoreAppsButton)
            {
                // The notification args for this button are cast straight to ButtonState.
                ButtonComponent.ButtonState newState = (ButtonComponent.ButtonState)aArgs;

                if (newState == ButtonComponent.ButtonState.RELEASED)
                {
                    Telemetry.CrossPromotionmoreapps_Button_Tapped(m_TelemetryLocation);
                }
            }
        }
    }
}
