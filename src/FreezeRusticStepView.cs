/*
 * Bake step view that turns FreezerRustic results into view events, after the base view has
 * handled the notification: an Oven.eState of SUCCESS sends FREEZE_SUCCESS and OVER sends
 * FREEZE_FAIL. The non-generic class fixes the step type to FreezeRusticRecipeStep.
 */
using FullInspector;

public class FreezeRusticStepView : FreezeRusticStepView<FreezeRusticRecipeStep>
{
}

public class FreezeRusticStepView<T> : BakeStepView<T> where T : FreezeRusticRecipeStep
{
    public const string EVENT_FREEZE_SUCCESS = "FREEZE_SUCCESS";
    public const string EVENT_FREEZE_FAIL = "FREEZE_FAIL";

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        if (subject is FreezerRustic)
        {
            if (args is Oven.eState)
            {
                // Other oven states, other argument types and other subjects send nothing here.
                switch (((Oven.eState)args))
                {
                    case Oven.eState.SUCCESS:
                        SendEvent(EVENT_FREEZE_SUCCESS);
                        break;

                    case Oven.eState.OVER:
                        SendEvent(EVENT_FREEZE_FAIL);
                        break;
                }
            }
        }
    }
}
