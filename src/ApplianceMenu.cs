/*
 * Builds an appliance picker from the load parameters. It creates one button per appliance name,
 * spaced evenly around the view's centre, and observes each one so its clicks reach OnNotify.
 * Releasing a button fires the CLOSE flow action carrying that button's appliance name.
 * OnViewLoaded also takes optional promo voice-over groups and hides the pause panel if it is
 * showing. OnViewOpened then plays one random clip from each non-empty group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Display a menu. Returns Appliance choice key
/// </summary>
public class ApplianceMenu : View
{
    #region Constants
    public const string APPLIANCE_LIST_KEY = "ApplianceList";
    public const string APPLIANCE_VO_LIST_KEY = "ApplianceVOList";
    public const string SELECTED_APPLIANCE_KEY = "SelectedAppliance";
    protected const string APPLIANCE_BUTTON_PREFAB_NAME = "ApplianceButton";
    protected const string APPLIANCE_BUTTON_PREFAB_NAME_ENHANCED_EXTENSION = "Enhanced";
    protected const string EXIT_KEY = "CLOSE";
    protected const float PERCENTAGE_TO_PLAY_PROMO_VO = 1.0f;
    #endregion

    #region Members
    public Vector3 m_OffSet = Vector3.zero;
    /// <summary>
    /// Distance in local units between the centres of neighbouring buttons.
    /// </summary>
    public float m_OffsetBetweenIcons = 200;
    public string m_ApplianceButtonPrefabName = APPLIANCE_BUTTON_PREFAB_NAME;
    #endregion

    #region Protected Properties
    /// <summary>
    /// Each inner list holds alternative clips; at most one clip per list plays each time the view
    /// opens.
    /// </summary>
    protected List<List<VOController.sVOInfo>> m_PromoVOs = new List<List<VOController.sVOInfo>>();
    #endregion

    #region Properties
    public Vector3 OffSet
    {
        get { return m_OffSet; }
        set { m_OffSet = value; }
    }
    #endregion

    #region MVCS Methods
    public override void OnViewLoaded(Dictionary<string, object> parameters)
    {
        base.OnViewLoaded(parameters);

        // Appliance list
        if (parameters.ContainsKey(APPLIANCE_LIST_KEY))
        {
            // The value must be a List<string>; any other type makes the cast throw.
            InitApplianceMenu((List<string>)parameters[APPLIANCE_LIST_KEY]);
        }
        else
        {
            Debug.LogError("No Appliance List specified");
        }

        if (parameters.ContainsKey(APPLIANCE_VO_LIST_KEY))
        {
            // Without this key the field keeps its earlier value, which starts empty, so no
            // voice-over plays.
            m_PromoVOs = (List<List<VOController.sVOInfo>>)parameters[APPLIANCE_VO_LIST_KEY];
        }

        if (!PausePanelController.Instance.IsHidden())
        {
            PausePanelController.Instance.Hide();
        }
    }
    
    public override void OnNotify(ISubject subject, object args)
    {
        base.OnNotify(subject, args);

        // Appliance click
        if (subject is ApplianceButton && args is ButtonComponent.ButtonState && ((ButtonComponent.ButtonState)args) == ButtonComponent.ButtonState.RELEASED)
        {
            OnValidApplianceButtonClicked(subject as ApplianceButton);
        }
    }

    protected virtual void OnValidApplianceButtonClicked(ApplianceButton applianceButton)
    {
        // Return selected appliance
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        parameters.Add(SELECTED_APPLIANCE_KEY, applianceButton.m_ApplianceName);
        // The chosen name travels under SELECTED_APPLIANCE_KEY with the CLOSE action.
        FlowManager.Instance.TriggerAction(EXIT_KEY, parameters);
    }

    protected virtual void OnLockedApplianceButtonClicked(ApplianceButton applianceButton)
    {
    }

    #endregion

    #region Methods
    protected override void OnViewOpened()
    {
        base.OnViewOpened();

        PlayPromoVOs();
    }

    protected virtual void InitApplianceMenu(List<string> appliances)
    {
        // With a null list or fewer than two names, no buttons are created and only an error is
        // logged.
        if (appliances == null || appliances.Count < 2)
        {
            Debug.LogError("Appliance Menu shouldnt be loaded if the number of appliances is under 2");
            return;
        }

        LoadApplianceButtons(appliances);
    }

    protected virtual void LoadApplianceButtons(List<string> appliances)
    {
        for (int i = 0; i < appliances.Count; ++i)
        {
            ApplianceButton applianceButton = null;
            // First button/appliance shouldnt be an enhanced button
            if (i == 0)
            {
                applianceButton = RecipeAssetsLoader.LoadAssetItem<ApplianceButton>(m_ApplianceButtonPrefabName, string.Empty);
            }
            else
            {
                applianceButton = RecipeAssetsLoader.LoadAssetItem<ApplianceButton>(m_ApplianceButtonPrefabName + APPLIANCE_BUTTON_PREFAB_NAME_ENHANCED_EXTENSION, string.Empty);
            }

            // A failed load skips that appliance, but its index still counts, so its place in the
            // row stays empty.
            if (applianceButton != null)
            {
                applianceButton.RegisterObserver(this);
                applianceButton.Init(appliances[i]);
                OnApplianceButtonLoaded(applianceButton, i, appliances.Count);
            }
        }
    }

    protected virtual void OnApplianceButtonLoaded(ApplianceButton applianceButton, int applianceIndex, int applianceCount)
    {
        // Positionning
        applianceButton.transform.parent = transform;

        // The row is centred on the view. With 3 appliances and spacing 200 the start is -200,
        // giving X of -200, 0 and 200 before OffSet is added. The prefab's own y and z are kept.
        float positionX = -((applianceCount - 1) * m_OffsetBetweenIcons / 2);

        applianceButton.transform.localPosition = new Vector3(positionX + applianceIndex * m_OffsetBetweenIcons, applianceButton.transform.localPosition.y, applianceButton.transform.localPosition.z);
        applianceButton.transform.localPosition += OffSet;
    }

    protected virtual void PlayPromoVOs()
    {
        foreach (List<VOController.sVOInfo> voInfoList in m_PromoVOs)
        {
            // Random.Range with floats can return 1, so with the constant at 1.0 the roll always
            // passes and every non-empty group plays.
            if (voInfoList.Count > 0 && UnityEngine.Random.Range(0f, 1f) <= PERCENTAGE_TO_PLAY_PROMO_VO)
            {
                // Integer Random.Range excludes the upper bound, so the index is always between 0
                // and Count-1.
                int VOIndex = UnityEngine.Random.Range(0, voInfoList.Count);
                VOController.Instance.PlayVO(voInfoList[VOIndex]);
            }
        }
    }
    #endregion
}
