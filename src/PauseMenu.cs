using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pause menu, opened over a recipe step by the pause panel's button. Each button closes it: resume goes
/// back to the step where it was, back and quit hand the step the STEP_NAVIGATION_KEY it moves with.
/// </summary>
public class PauseMenu : View {

    private const string STEP_NAVIGATION_KEY = "STEP_NAVIGATION_KEY";

    enum eButtonId
    {
        RESUME = 0,
        PREVIOUS_STEP = 1,
        QUIT_STEP = 2,
    }

    override public void OnNotify(ISubject subject, System.Object args)
    {
        base.OnNotify(subject, args);

        if (subject is UIButton && (subject as UIButton).IsFired(subject, args))
        {
            eButtonId id = (eButtonId)((subject as UIButton).m_UIButtonID);
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (id != eButtonId.RESUME)
            {
                parameters.Add(STEP_NAVIGATION_KEY, id.ToString());
            }
            FlowManager.Instance.TriggerAction("CLOSE", parameters);
        }
    }
}
