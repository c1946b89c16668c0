/*
 * Runs a dipping recipe step. It picks the dessert, or the appliance when the step asks for it, as
 * the item to dip. It places that item and the bowl at the scene setup's anchors, and gives the
 * bowl to the item's DippingController when the view opens. Controller events tint the item and
 * notify the bowl on each dip. The step finishes when the whole sequence completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class DippingStepView : DippingStepView<DippingRecipeStep>
{
}

public class DippingStepView<T> : RecipeStepView<T> where T : DippingRecipeStep
{
  /// <summary>
  /// Sent after the dippable's layer is revealed on each dip.
  /// </summary>
  public const string EVENT_DIP_COMPLETED = "DIP_COMPLETED";

  protected Bowl m_Bowl;
  protected Dessert m_Dessert;
  protected RecipeItem m_DippableObject;

  /// <summary>
  /// Null when the scene setup is not a DippingSceneSetup, and then no custom anchors are applied.
  /// </summary>
  protected DippingSceneSetup CustomSceneSetup
  {
    get
    {
      return SceneSetup as DippingSceneSetup;
    }
  }

#region Unity
  protected override void OnDestroy()
  {
    base.OnDestroy();

    m_Bowl = null;
    m_Dessert = null;
    m_DippableObject = null;
  }
#endregion

#region Observer
  /// <summary>
  /// Only DippingController events are handled. A drag start stops inactivity objects, and a
  /// release outside the zone starts them again.
  /// </summary>
  public override void OnNotify(ISubject subject, object args)
  {
    base.OnNotify(subject, args);
    if (subject is DippingController && args is DippingController.eDippingEvent)
    {
      switch ((DippingController.eDippingEvent)args)
      {
        case DippingController.eDippingEvent.DIP_COMPLETED:
          OnDipping();
          SendEvent(EVENT_DIP_COMPLETED, null);
          break;
        case DippingController.eDippingEvent.DIP_SEQUENCE_COMPLETED:
          OnDippingSequenceCompleted();
          break;
        case DippingController.eDippingEvent.DRAG_BEGAN:
          InactivityManager.Instance.StopAllInactivityObjects();
          break;
        case DippingController.eDippingEvent.DRAG_RELEASE_OUTSIDE_TARGET_ZONE:
          InactivityManager.Instance.StartInactivityObject();
          break;
      }
    }
  }
#endregion

#region RecipeStepView Overrides
  protected override void OnStepViewLoaded(Dictionary<string, object> parameters)
  {
    base.OnStepViewLoaded(parameters);

    m_Bowl = RecipeManager.Instance.BowlsInRecipe[m_RecipeStep.RecipeStepBowl(string.Empty)] as Bowl;
    m_Dessert = RecipeManager.Instance.DessertsInRecipe[m_RecipeStep.RecipeStepDessert(string.Empty)];

    // The dessert becomes the dippable only when the step does not use the appliance. Its dipping
    // layer is hidden so it starts undipped.
    if (m_Dessert is IDippable && !m_RecipeStep.UseApplianceForDipping)
    {
      m_DippableObject = m_Dessert;
      (m_Dessert as IDippable).HideDippingLayer();
    }

    if(CustomSceneSetup != null)
    {
      Transform customAnchor = CustomSceneSetup.m_DessertAnchor;
      if (m_Dessert != null && customAnchor != null)
      {
        RegisterRecipeItem(m_Dessert, customAnchor.position, customAnchor.localScale, false, true);
      }

      customAnchor = CustomSceneSetup.m_BowlAnchor;
      if (m_Bowl != null && customAnchor != null)
      {
        RegisterRecipeItem(m_Bowl, customAnchor.position, customAnchor.localScale, true, CustomSceneSetup.m_MoveBowlIntoScene);
      }
    }
  }

  /// <summary>
  /// The appliance becomes the dippable only when it implements IDippable and the step uses it. It
  /// is then placed at the appliance anchor and shown alone; the base call runs either way.
  /// </summary>
  protected override void InitAppliance(ApplianceTool appliance)
  {
    if (appliance is IDippable && m_RecipeStep.UseApplianceForDipping)
    {
      m_DippableObject = appliance;
      (m_DippableObject as IDippable).HideDippingLayer();

      if (CustomSceneSetup != null)
      {
        Transform customAnchor = CustomSceneSetup.m_ApplianceAnchor;
        if (customAnchor != null)
        {
          RegisterRecipeItem(appliance, customAnchor.position, customAnchor.localScale, false, true);
        }
      }

      m_ItemPositionner.DisplaySingleItem(appliance);
    }
    base.InitAppliance(appliance);
  }

  /// <summary>
  /// Turns off touch on the dessert's TouchableObject, if it has one.
  /// </summary>
  protected override void OnItemDisplayStarted()
  {
    base.OnItemDisplayStarted();

    if (m_Dessert != null && m_Dessert.GetComponentInChildren<TouchableObject>() != null)
    {
      m_Dessert.GetComponentInChildren<TouchableObject>().IsActive = false;
    }
  }

  protected override void Reset()
  {
    base.Reset();

    // Hides the layer again so a reset step shows the item undipped.
    if (m_DippableObject != null && m_DippableObject is IDippable)
    {
      (m_DippableObject as IDippable).HideDippingLayer();
    }
  }

  /// <summary>
  /// Init uses the bowl resolved in OnStepViewLoaded. The dippable must carry a DippingController
  /// for this view to register for its events.
  /// </summary>
  protected override void OnViewOpened()
  {
    base.OnViewOpened();

    if (m_DippableObject != null)
    {
      m_DippableObject.GetComponent<DippingController>().Init(m_Bowl);
      m_DippableObject.GetComponent<DippingController>().RegisterObserver(this);
      InactivityManager.Instance.AddInactivityObject(m_DippableObject.gameObject);
    }
  }

  protected override void OnStepStarted()
  {
    base.OnStepStarted();

    InactivityManager.Instance.StartInactivityObject();
  }
#endregion

#region Callbacks
  /// <summary>
  /// Reveals the dipping layer in the bowl's average tint. A bowl that implements IDippingContainer
  /// is then told about the dip.
  /// </summary>
  protected virtual void OnDipping()
  {
    if (m_DippableObject != null && m_DippableObject is IDippable)
    {
      (m_DippableObject as IDippable).RevealDippingLayer(m_Bowl.GetAverageTint());
    }

    if (m_Bowl != null && m_Bowl is IDippingContainer)
    {
      (m_Bowl as IDippingContainer).OnObjectDipped();
    }
  }

  /// <summary>
  /// Stops listening to the controller once the step changes.
  /// </summary>
  protected override void OnStepChanged()
  {
    base.OnStepChanged();

    if (m_DippableObject != null)
    {
      m_DippableObject.GetComponent<DippingController>().UnregisterObserver(this);
    }
  }

  protected virtual void OnDippingSequenceCompleted()
  {
    OnStepFinish();
  }
#endregion
}
