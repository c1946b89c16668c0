using UnityEngine;

/// <summary>
/// View that controls steps where we transfer content from 1 Bowl to another.
/// </summary>
public class BowlTransferStepView<T> : RecipeStepView<T> where T : BowlTransferRecipeStep
{
    #region Constants
    /// <summary>
    /// Raised through SendEvent when the source bowl reports "READY_FOR_TILT"; OnNotify always
    /// sends the name from the closed generic type
    /// BowlTransferStepView&lt;BowlTransferRecipeStep&gt;.
    /// </summary>
    public const string EVENT_BOWL_READY_FOR_TILT = "BOWL_READY_FOR_TILT";
    protected const string PROMPT_CUSTOM_VO = "PROMPT";
    #endregion

    #region Public Member
    /// <summary>
    /// Button used to pour bowl A in bowl B.
    /// </summary>
    public UIButton m_TransferButton;
    #endregion

    #region Protected Member
    /// <summary>
    /// Destination bowl. It only shows the pour and its fill level, and it is not observed.
    /// </summary>
    protected BowlTransferController m_BowlTo;
    /// <summary>
    /// Source bowl. It does the pour and is the only observed subject, so it must be unregistered
    /// in OnDestroy.
    /// </summary>
    protected BowlTransferController m_BowlFrom;
    /// <summary>
    /// Destination fill ratio at the start of the pour, used as the lower end of the interpolation.
    /// </summary>
    protected float m_BowlTo_FullRatioBeforeFill;
    /// <summary>
    /// Destination fill ratio to reach once the source reports the transfer as completed.
    /// </summary>
    protected float m_BowlTo_FullRatioAfterFill;

    /// <summary>
    /// Defines if we are currently witnessing a back to the previous view.
    /// (We are going to previous step or we have initiated that process 
    /// and are finishing the closing process, so the OnStepChanged will put the state 
    /// in CLOSING)
    /// </summary>
    protected bool m_IsGoToPreviousStep = false;
    #endregion

    protected BowlTransferSceneSetup CustomSceneSetup
    {
        get { return SceneSetup as BowlTransferSceneSetup; }
    }

	#region Unity Methods
    protected override void Awake()
    {
        base.Awake();

        m_TransferButton.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_TransferButton = null;
        m_BowlTo = null;
        if (m_BowlFrom != null)
        {
            m_BowlFrom.UnregisterObserver(this);
            m_BowlFrom = null;
        }
    }
    #endregion

    #region MVCS Methods
    #region Life Cycle Methods
    /// <summary>
    /// Needs m_RecipeStep to name two bowls already present in RecipeManager.BowlsInRecipe; if
    /// either is missing, m_BowlFrom or m_BowlTo stays null and the code below throws.
    /// </summary>
    public override void LoadStep()
    {
        base.LoadStep();

        if (m_RecipeStep != null)
        {
            // Retreive objects
            RetrieveBowl(m_RecipeStep.BowlFrom);
            // The source must be retrieved first, because RetrieveBowl compares the name with
            // BowlFrom before BowlTo. If both names are equal, only m_BowlFrom is set.
            RetrieveBowl(m_RecipeStep.BowlTo);

            // Observe
            m_BowlFrom.RegisterObserver(this);

            // Setup elements in view
            if (CustomSceneSetup != null)
            {
                // Bowl From
                Bowl bowlFrom = m_BowlFrom.GetComponent<Bowl>();
                Transform bowlFromAnchor = CustomSceneSetup.m_BowlFromAnchor;
                if (bowlFrom != null && bowlFromAnchor != null)
                {
                    // Adding bowl transfer offset
                    Vector3 bowlFromPosition = bowlFromAnchor.position + m_BowlFrom.m_BowlTransferOffset;
                    // The source bowl is registered with the first flag false and the destination
                    // with it true, so they arrive from opposite sides.
                    RegisterRecipeItem(bowlFrom, bowlFromPosition, bowlFromAnchor.localScale, false, true);
                }

                // Bowl To
                Bowl bowlTo = m_BowlTo.GetComponent<Bowl>();
                Transform bowlToAnchor = CustomSceneSetup.m_BowlToAnchor;
                if (bowlTo != null && bowlToAnchor != null)
                {
                    // Adding bowl transfer offset
                    Vector3 bowlToPosition = bowlToAnchor.position + m_BowlTo.m_BowlTransferOffset;
                    RegisterRecipeItem(bowlTo, bowlToPosition, bowlToAnchor.localScale, true, true);
                }
            }

            // Bowl From Fill Ratio
            if (m_BowlFrom.m_MixtureController != null 
                && m_RecipeStep.BowlFrom_BeforeFill != -1)
            {
                // -1 in the recipe means keep the bowl's current ratio.
                m_BowlFrom.m_MixtureController.m_FullRatio = 
                    m_RecipeStep.BowlFrom_BeforeFill;
            }

            // Bowl To Fill Ratio
            if (m_BowlTo.m_MixtureController != null)
            {
                // beforeFill
                if (m_RecipeStep.BowlTo_BeforeFill != -1)
                {
                    // The start value is cached here because OnNotify overwrites m_FullRatio
                    // during the pour.
                    m_BowlTo_FullRatioBeforeFill = 
                        m_RecipeStep.BowlTo_BeforeFill;
                    m_BowlTo.m_MixtureController.m_FullRatio =
                        m_RecipeStep.BowlTo_BeforeFill;
                }
                else
                {
                    // With no recipe value, the bowl's current ratio is the start. This runs
                    // before any change.
                    m_BowlTo_FullRatioBeforeFill =
                        m_BowlTo.m_MixtureController.m_FullRatio;
                }

                // afterFill
                if (m_RecipeStep.BowlTo_AfterFill != -1)
                {
                    m_BowlTo_FullRatioAfterFill =
                        m_RecipeStep.BowlTo_AfterFill;
                }
                else
                {
                    // With no recipe value, the after ratio equals the before ratio, so the
                    // destination level stays flat during the pour.
                    m_BowlTo_FullRatioAfterFill =
                        m_BowlTo.m_MixtureController.m_FullRatio;
                }
            }
        }
    }
    #endregion

    #region Notifications Methods observer
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // This string comes from the source bowl and is checked before the type test, so it never
        // counts as a fill update.
        if (args is string && (string)args == "READY_FOR_TILT")
        {
            SendEvent(BowlTransferStepView<BowlTransferRecipeStep>.EVENT_BOWL_READY_FOR_TILT);
        }
        else if (subject is BowlTransferController)
        {
            BowlTransferController bowlFrom = subject as BowlTransferController;

            if (bowlFrom.IsTransferCompleted)
            {
                OnTransferOver();

                // Set final fill ratio
                if (m_BowlTo.m_MixtureController != null)
                {
                    // Applied after OnTransferOver so the final level is exact, not the last
                    // interpolated value.
                    m_BowlTo.m_MixtureController.m_FullRatio =
                        m_BowlTo_FullRatioAfterFill;
                }
            }
            else
            {
                // Update bowlTo fill ratio
                UpdateBowlTo_FullRatio();
            }
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Resets the scene.
    /// </summary>
    protected override void Reset()
    {
        // Bowls are fetched again only if they are null, for example when Reset runs before
        // LoadStep.
        base.Reset();

        if (m_BowlFrom == null)
        {
            RetrieveBowl(m_RecipeStep.BowlFrom);
        }

        if (m_BowlTo == null)
        {
            RetrieveBowl(m_RecipeStep.BowlTo);
        }

        if (CustomSceneSetup != null)
        {
            Transform bowlToAnchor = CustomSceneSetup.m_BowlToAnchor;
            if (bowlToAnchor != null)
            {
                // The destination gets the ingredients and food colouring the step adds; the
                // source gets back the ingredients the step removes.
                m_BowlTo.ResetBowl(bowlToAnchor, m_RecipeStep.AddedIngredientsToBowl, m_RecipeStep.AddedFoodColoringToBowl);
            }

            Transform bowlFromAnchor = CustomSceneSetup.m_BowlFromAnchor;
            if (bowlFromAnchor != null)
            {
                m_BowlFrom.ResetBowl(bowlFromAnchor, m_RecipeStep.RemovedIngredientsFromBowl);
            }
        }
    }

    /// <summary>
    /// Reaction when the step is started.
    /// </summary>
    protected override void OnStepStarted()
    {
        base.OnStepStarted();

        // Prepare BowlTransferController for transfer
        if (CustomSceneSetup != null)
        {
            // BowlFrom is the one that moves. We give him the BowlTo referenced to know
            // where to pour
            Transform bowlFromAnchor = CustomSceneSetup.m_BowlFromAnchor;
            if (bowlFromAnchor != null)
            {
                m_BowlFrom.InitBowlTransfer(bowlFromAnchor, m_BowlTo.GetComponent<Bowl>());
            }

            Transform bowlToAnchor = CustomSceneSetup.m_BowlToAnchor;
            if (bowlToAnchor != null)
            {
                //BowlTo only displays information about the transfer. It doesn't take
                //part of it (except for fill %)
                m_BowlTo.InitBowlTransfer(bowlToAnchor, null);
            }
        }

        // Only the source bowl is enabled for transfer; the destination takes its anchor but stays
        // passive.
        m_BowlFrom.EnableBowlTransfer(true);

        // Showing transfer button
        m_TransferButton.SetActive(true);
    }

    /// <summary>
    /// Starts the closing sequence.
    /// </summary>
    protected override void StartClosingSequence()
    {
        // A view that is already closed is not closed again, so the button and the transfer are
        // not toggled twice.
        if (State == eStateId.CLOSED)
        {
            return;
        }

        // Hiding transfer button
        m_TransferButton.SetActive(false);

        base.StartClosingSequence();
        
        // Transfer is disabled after the base closing starts, so a pour in progress can still
        // finish within that call.
        m_BowlFrom.EnableBowlTransfer(false);
    }

    /// <summary>
    /// Copies the content of the destination bowl into the source bowl.
    /// </summary>
    protected virtual void CopyBowlContent()
    {
        // Despite its summary, this copies from the destination into the source bowl.
        m_BowlFrom.GetComponent<Bowl>().CopyContentFrom(m_BowlTo.GetComponent<Bowl>());
    }

    /// <summary>
    /// Called when nothing else can be poured from bowlA to bowlB.
    /// </summary>
    protected virtual void OnTransferOver()
    {
        // Completion while going back must not finish the step and advance, which would fight the
        // backward navigation.
        if (m_StepState != eStepState.GOING_TO_PREVIOUS)
        {
            OnStepFinish();
        }
    }

    /// <summary>
    /// Retrieves the bowl.
    /// </summary>
    /// <param name="bowlType">Type of the bowl.</param>
    protected virtual void RetrieveBowl(string bowlType)
    {
        // Bowl has been loaded
        if (RecipeManager.Instance.BowlsInRecipe.ContainsKey(bowlType))
        {
            Bowl bowl = RecipeManager.Instance.BowlsInRecipe[bowlType] as Bowl;
            if (bowlType == m_RecipeStep.BowlFrom)
            {
                m_BowlFrom = bowl.GetComponent<BowlTransferController>();
                // The percentage is applied each time the source is retrieved, so it also follows
                // the recipe after Reset.
                m_BowlFrom.TransferPercentage = m_RecipeStep.TransferPercentage;
            }
            else if (bowlType == m_RecipeStep.BowlTo)
            {
                m_BowlTo = bowl.GetComponent<BowlTransferController>();
            }
        }
    }

    /// <summary>
    /// Linear interpolation driven by how much the source has emptied. Example: before 0.2, after
    /// 0.8, source ratio 0.25 gives 0.2 + 0.6 * 0.75 = 0.65.
    /// </summary>
    protected virtual void UpdateBowlTo_FullRatio()
    {
        if (m_BowlTo.m_MixtureController != null)
        {
            // Get bowlFrom liquid ratio
            float mixtureRatio = m_BowlFrom.m_MixtureController.CurrentMixtureRatio;

            // Lerp full ratio between before and after from recipe
            m_BowlTo.m_MixtureController.m_FullRatio =
                m_BowlTo_FullRatioBeforeFill +
                    ((m_BowlTo_FullRatioAfterFill - m_BowlTo_FullRatioBeforeFill) 
                     * (1f - mixtureRatio));
        }
    }
    #endregion
    #endregion
}
