using System;
using UnityEngine;
using System.Security;
using BakingTools;

public class PhotoLibraryPopup : View {

    enum eButtonId
    {
        CLOSE = 0,
    }

    /// <summary>
    /// Determines whether this instance receive notification the specified subject args.
    /// </summary>
    /// <param name='subject'>
    /// Subject.
    /// </param>
    /// <param name='args'>
    /// Arguments.
    /// </param>
    override public void OnNotify(ISubject subject, System.Object args)
    {
        base.OnNotify(subject, args);

        //button on off
        if (subject is UIButton
            && args is ButtonComponent.ButtonState)
        {
            // Acts on release only, so pressing alone does nothing.
            if ((ButtonComponent.ButtonState)args == ButtonComponent.ButtonState.RELEASED)
            {
                // The button id is cast straight to the enum; ids with no case are ignored.
                eButtonId id = (eButtonId)((subject as UIButton).m_UIButtonID);

                switch (id)
                {
                    case eButtonId.CLOSE:
                        FlowManager.Instance.TriggerAction("CLOSE");
                        break;
                }
            }
        }
    }

}
