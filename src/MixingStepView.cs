/*
 * Runs a mixing step; MixingStepView fixes the generic view to MixingRecipeStep. LoadStep finds
 * the step's bowl and observes its MixingToolController. When the mixing tool appliance arrives,
 * it is registered at its start anchor and displayed. Once it reports DISPLAYED, the controller
 * takes it and moves it to the bowl. Controller events are forwarded as MIXING_EVENT and drive the
 * mixture reset, one checkmark per attempt, tool removal and the move to the next step. Closing
 * starts by asking the controller to remove the tool, and the base closing runs only once it
 * reports removal.
 */
using System.Security;

using UnityEngine;

public class MixingStepView : MixingStepView<MixingRecipeStep>
{

}


public class MixingStepView<T> : RecipeStepView<T> where T : MixingRecipeStep
{
    #region Members

    public const string EVENT_MIXING_EVENT = "MIXING_EVENT";

    protected Bowl                          m_Bowl = null;

    protected MixingTool                    m_MixingTool = null;

    protected MixingToolController          m_MixingToolController = null;

    /// <summary>
    /// Limits the checkmark to once per attempt; the Reset event clears it.
    /// </summary>
    protected bool                          m_HasShownCheckmark = false;

    #endregion

    #region Accessors

    protected MixingSceneSetup CustomSceneSetup
    {
        get { return SceneSetup as MixingSceneSetup; }
    }

    public MixingToolController MixingToolController
    {
        get { return m_MixingToolController; }
    }

    #endregion

    #region Overrides

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_MixingToolController != null)
        {
            m_MixingToolController.UnregisterObserver(this);
            m_MixingToolController = null;
        }

        m_SceneSetups = null;

        if (m_MixingTool != null)
        {
            m_MixingTool.UnregisterObserver(this);
        }

        m_MixingTool = null;
    }

    #endregion

    #region Callbacks

    public override void LoadStep()
    {
        base.LoadStep();

        if (m_RecipeStep != null)
        {
            // Bowl for the current step; its MixingToolController is observed for the whole step
            // and released in OnDestroy.
            m_Bowl = RecipeManager.Instance.BowlsInRecipe[RecipeManager.Instance.GetCurrentRecipeStep().RecipeStepBowl()] as Bowl;

            if (m_Bowl != null)
            {
                m_MixingToolController = m_Bowl.GetComponent<MixingToolController>();

                if (m_MixingToolController != null)
                {
                    m_MixingToolController.RegisterObserver(this);
                }
            }
        }
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        if (subject is MixingToolController && args is MixingToolController.eMixingEvent)
        {
            // Every controller event is forwarded to listeners before it is handled here.
            SendEvent(EVENT_MIXING_EVENT, args);

            switch ((MixingToolController.eMixingEvent)args)
            {
                case MixingToolController.eMixingEvent.Reset:
                    ResetMixing();
                    m_HasShownCheckmark = false;
                    break;
                case MixingToolController.eMixingEvent.MixingFinished:
                    if (!m_HasShownCheckmark)
                    {
                        // With m_ExplosionOnFail set no checkmark appears, yet the flag is still
                        // set.
                        if(!m_MixingToolController.m_ExplosionOnFail)
                            BakingCommonFunctions.Instance.ShowCheckmark(Vector3.zero, null, null);

                        m_HasShownCheckmark = true;
                    }
                    break;
                case MixingToolController.eMixingEvent.MixingToolRemoved:
                    OnToolRemoved();
                    break;
                case MixingToolController.eMixingEvent.MixingToolReadyToExit:
                    OnNextStep();
                    break;
            }
        }
        else if (subject is MixingTool && args is RecipeItem.eItemState)
        {
            RecipeItem.eItemState state = (RecipeItem.eItemState)args;

            if (state == RecipeItem.eItemState.DISPLAYED)
            {
                InitMixing(m_MixingTool);
            }
        }
    }

    #endregion

    #region StepMethods

    protected override void OnPreviousStep()
    {
        base.OnPreviousStep();

        ResetMixing();
    }

    protected override void InitAppliance(ApplianceTool applianceTool)
    {
        if (applianceTool != null)
        {
            // The cast throws if the appliance is not a MixingTool.
            m_MixingTool = (MixingTool)applianceTool;
            m_MixingTool.transform.parent = transform;

            if (CustomSceneSetup != null)
            {
                Transform mixToolAnchor = CustomSceneSetup.m_MixToolStartAnchor;

                if (mixToolAnchor != null)
                {
                    RegisterRecipeItem(m_MixingTool, mixToolAnchor.position, mixToolAnchor.localScale, fromLeftSide: false);
                }
            }

            m_MixingTool.RegisterObserver(this);

            // The tool is hidden and then displayed through the positionner; its DISPLAYED state,
            // reported through OnNotify, calls InitMixing to hand it to the controller and move it
            // to the bowl.
            m_MixingTool.gameObject.SetActive(false);

            m_ItemPositionner.DisplaySingleItem(m_MixingTool);
        }

        base.InitAppliance(applianceTool);
    }

    protected override void StartOpeningSequence()
    {
        if (CustomSceneSetup != null)
        {
            Transform bowlAnchor = CustomSceneSetup.m_BowlAnchor;
            if (bowlAnchor != null)
            {
                RegisterRecipeItem(m_Bowl, bowlAnchor.position, bowlAnchor.localScale, fromLeftSide: true, shouldMove: CustomSceneSetup.m_MoveBowlIntoScene);
            }
        }

        base.StartOpeningSequence();
    }

    protected override void StartClosingSequence()
    {
        // The base closing sequence is not run here; it waits for the controller's
        // MixingToolRemoved event, handled in OnToolRemoved.
        m_MixingToolController.RemoveToolFromBowl();
    }

    protected virtual void OnToolRemoved()
    {
        base.StartClosingSequence();

        // If the view is already CLOSED, the tool is unloaded at once; otherwise the mixture is
        // told to stop slowly and the tool is unloaded in OnHideCompleted.
        if(State == eStateId.CLOSED)
        {
            UnloadMixingTool();
        }
        else if (m_Bowl != null)
        {
            ScalableMixture mixture = m_Bowl.BowlContentController.CurrentBowlContent as ScalableMixture;

            if (mixture != null)
            {
                mixture.StopMixingSlowly();
            }
        }
    }

    protected override void OnDisplayCompleted()
    {
        base.OnDisplayCompleted();

        // Expects the bowl's current content to be a ScalableMixture; the egg layer is enabled
        // when the bowl's special ingredients hold the key "Egg".
        ScalableMixture mixture = m_Bowl.BowlContentController.CurrentBowlContent as ScalableMixture;

        mixture.EggLayerEnabled = m_Bowl.BowlContentController.SpecialIngredients.ContainsKey("Egg");
        mixture.ContainsMeltingIngredientUnmelt = m_Bowl.BowlContentController.ContainsMeltingIngredientUnmelt();
    }

    protected override void OnHideCompleted()
    {
        base.OnHideCompleted();

        UnloadMixingTool();
    }

    protected virtual void ResetMixing()
    {
        if (m_Bowl != null && m_Bowl.BowlContentController.CurrentBowlContent != null)
        {
            ScalableMixture mixture = m_Bowl.BowlContentController.CurrentBowlContent as ScalableMixture;

            mixture.Reset();
            // Reapplied after Reset so the egg layer matches the bowl's special ingredients.
            mixture.EggLayerEnabled = m_Bowl.BowlContentController.SpecialIngredients.ContainsKey("Egg");
        }
    }

    protected virtual void InitMixing(MixingTool mixingTool)
    {
        if (m_MixingToolController != null)
        {
            m_MixingToolController.Init(mixingTool);

            if (CustomSceneSetup != null)
            {
                m_MixingToolController.MoveToolToBowl(CustomSceneSetup);
            }
        }
    }

    protected virtual void UnloadMixingTool()
    {
        m_MixingToolController.UnloadMixingTool();

        if (CustomSceneSetup != null)
        {
            Transform mixToolFade = CustomSceneSetup.m_MixToolFadeAnchor;

            if (mixToolFade != null)
            {
                mixToolFade.transform.parent = transform;
            }
        }
    }

    protected virtual void OnApplicationPause(bool pause)
	{
		// Unity calls this with true when the application pauses; all touches are cancelled so
		// none stays in progress after resuming.
		if (pause)
		{
			TouchManager.Instance.CancelAllTouches();
		}
	}

    #endregion
}
