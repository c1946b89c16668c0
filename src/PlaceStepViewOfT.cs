/*
 * Runs a placing step: on load it looks up the step's dessert and plate items by tag and registers
 * them at the scene setup's anchors. When the view opens, it passes the dessert to the plate's
 * CakePopForPlacing and observes it. Each string notification names a dessert part whose
 * PlaceTarget renderer is turned on. Each PLACING_SEQUENCE_COMPLETED raises a counter until
 * NumberOfParts is reached and the step finishes. The observer is removed on step change, and
 * Reset clears the counter and both items.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Place step view. This view registers an item as a plate for placing.
/// </summary>
/// <typeparam name="T">The PlaceRecipeStep</typeparam>
public class PlaceStepView<T> : RecipeStepView<T> where T : PlaceRecipeStep
{
    protected const string DESSERT_TAG = "dessert";
    protected const string PLATE_TAG = "plate";

    // Items
    protected RecipeItem m_Plate;
    protected RecipeItem m_Dessert;
    /// <summary>
    /// Counts PLACING_SEQUENCE_COMPLETED events. It is cleared in Reset, and the step finishes once
    /// it reaches NumberOfParts.
    /// </summary>
    protected int m_NumberOfPartsPlaced;

    protected PlacingSceneSetup CustomSceneSetup
    {
        // Null when the base SceneSetup is not a PlacingSceneSetup, in which case OnStepViewLoaded
        // registers neither item.
        get { return SceneSetup as PlacingSceneSetup; }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_Plate = null;
        m_Dessert = null;
    }

    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Only subjects of type CakePopForPlacing are handled; other placing events, such as
        // DRAG_SUCCESSFUL, fall through the switch without effect.
        if (subject is CakePopForPlacing && args is PlacingController.ePlacingEvent)
        {
            switch ((PlacingController.ePlacingEvent)args)
            {
                case PlacingController.ePlacingEvent.PLACING_SEQUENCE_COMPLETED:
                    OnPlacingSequenceCompleted();
                    break;
                case PlacingController.ePlacingEvent.DRAG_BEGAN:
                    InactivityManager.Instance.StopAllInactivityObjects();
                    break;
                case PlacingController.ePlacingEvent.DRAG_RELEASE_OUTSIDE_TARGET_ZONE:
                    InactivityManager.Instance.StartInactivityObject();
                    break;
            }
        }
        else if (subject is CakePopForPlacing && args is string)
        {
            // A string argument is taken as a dessert part name and shown through OnPlacing.
            OnPlacing((string)args);
        }
    }

    protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnStepViewLoaded(parameters);

        // Registered items
        m_Dessert = RecipeManager.Instance.GetRecipeItem(
                    RecipeManager.Instance.GetCurrentRecipeStep().RetrieveComponentIDByTag(DESSERT_TAG));
        m_Plate = RecipeManager.Instance.GetRecipeItem(
                    RecipeManager.Instance.GetCurrentRecipeStep().RetrieveComponentIDByTag(PLATE_TAG));

        // Scene setup
        if (CustomSceneSetup != null)
        {
            Transform dessertAnchor = CustomSceneSetup.m_DessertAnchor;
            if (m_Dessert != null && dessertAnchor != null)
            {
                // The dessert and plate registrations differ only in the fourth argument, true
                // here and false for the plate.
                RegisterRecipeItem(m_Dessert, dessertAnchor.position, dessertAnchor.localScale, true, true);
            }

            Transform plateAnchor = CustomSceneSetup.m_PlateAnchor;
            if (m_Plate != null && plateAnchor != null)
            {
                RegisterRecipeItem(m_Plate, plateAnchor.position, plateAnchor.localScale, false, true);
            }
        }
    }

    protected override void OnItemDisplayStarted()
    {
        base.OnItemDisplayStarted();
        if (m_Dessert != null &&  m_Dessert.GetComponentInChildren<TouchableObject>() != null)
        {
            // Deactivate the tap to progress in step for the pop itself.
            m_Dessert.GetComponentInChildren<TouchableObject>().IsActive = false;
        }
    }

    protected override void Reset()
    {
        base.Reset();
        // The counter is cleared so a replayed step needs NumberOfParts fresh completions before
        // it finishes again.
        m_NumberOfPartsPlaced = 0;
        if (m_Dessert != null && m_Dessert is CakePopZoomIn)
        {
            (m_Dessert as CakePopZoomIn).HideEarsAndNose();
        }
        if (m_Plate != null && m_Plate is CakePopForPlacing)
        {
            (m_Plate as CakePopForPlacing).Reset();
        }
    }

    protected override void OnViewOpened()
    {
        base.OnViewOpened();
        // Begin placing events
        if (m_Plate != null)
        {
            // The plate must carry a CakePopForPlacing, since its result is used without a null
            // check; Init receives the dessert before this view subscribes.
            m_Plate.GetComponent<CakePopForPlacing>().Init(m_Dessert);
            m_Plate.GetComponent<CakePopForPlacing>().RegisterObserver(this);
        }
    }

    protected override void OnStepStarted()
    {
        base.OnStepStarted();
        InactivityManager.Instance.StartInactivityObject();
    }

    protected override void OnStepChanged()
    {
        base.OnStepChanged();
        // End placing events
        if (m_Plate != null)
        {
            // Unsubscribing here keeps late placing events from reaching this view after the step
            // has moved on.
            m_Plate.GetComponent<CakePopForPlacing>().UnregisterObserver(this);
        }
    }

    protected virtual void OnPlacing(string partName)
    {
        SetTargetRendererEnabled(partName, true);
    }

    protected virtual void OnPlacingSequenceCompleted()
    {
        m_NumberOfPartsPlaced++;
        // For example, with NumberOfParts 3, the first two completions only count, and the third
        // calls OnStepFinish.
        if (m_NumberOfPartsPlaced >= m_RecipeStep.NumberOfParts)
        {
            OnStepFinish();
        }
    }

    private void SetTargetRendererEnabled(string targetName, bool isEnabled)
    {
        // m_Dessert must be set, because it is read without a check; a missing transform,
        // PlaceTarget or renderer leaves everything unchanged.
        Transform toppingTarget = BakingUtils.FindTransformInHierarchy(m_Dessert.transform, targetName);
        if (toppingTarget != null)
        {
            PlaceTarget placeTarget = toppingTarget.GetComponent<PlaceTarget>();
            if (placeTarget != null)
            {
                Renderer renderer = placeTarget.Renderer;
                if (renderer != null)
                {
                    placeTarget.Renderer.enabled = isEnabled;
                }
            }
        }
    }
}
