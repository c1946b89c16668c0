/*
 * Builds one recipe step from a SecurityElement. The constructor takes the element's tag as the
 * step name and nickname, then LoadStep reads the step's attributes and its child sections in a
 * fixed order: components, appliances, voice-overs, tray, actions, and last the voice-over frame
 * index. The resulting settings are exposed through read-only properties. At run time the step
 * keeps a count of added items and resolves component ids by checking its own component names
 * against the current recipe in RecipeManager. Virtual members let subclasses change both loading
 * and behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using UnityEngine;

public class RecipeStep
{
    //XML tag and attribute constants
    protected const string INSTRUCTION_SECTION_KEY_ATTRIBUTE = "instructionSectionKey";
    protected const string INSTRUCTION_SECTION_INDEX_ATTRIBUTE = "instructionSectionIndex";
    protected const string INGREDIENT_SECTION_INDEX_ATTRIBUTE = "ingredientSectionIndex";
    protected const string DESSERT_TYPE_KEY = "dessert";
    protected const string SPECIAL_ORDER_TYPE_KEY = "specialOrderType";
    protected const string CONFETTI_ON_SUCCESS_ATTRIBUTE = "playConfettiOnSuccess";
    protected const string SELECT_APPLIANCE_ATTRIBUTE = "selectAppliance";
    protected const string APPLIANCE_TYPE_ATTRIBUTE = "applianceType";
    protected const string SCENE_SETUP_INDEX_ATTRIBUTE_KEY = "sceneSetupIndex";
    protected const string NICKNAME_ATTRIBUTE_KEY = "stepNickName";
    protected const string VOICE_OVERS_TAG = "voiceovers";
    protected const string INTRO_VOICE_OVER_TAG = "introvoiceover";
    protected const string OUTRO_VOICE_OVER_TAG = "outrovoiceover";
    protected const string CUSTOM_VOICE_OVER_TAG = "customvoiceover";
    protected const string PROMO_VOICE_OVER_TAG = "promovoiceover";
    protected const string APPLIANCES_TAG = "Appliances";
    protected const string APPLIANCE_TAG = "Appliance";
    protected const string COMPONENTS_TAG = "components";
    protected const string COMPONENT_TAG = "component";
    protected const string VOICE_OVER_TAG = "voiceover";
    protected const string VOICE_OVER_PROMPT_KEY_ATTRIBUTE = "promptKey";
    protected const string VOICE_OVER_PROMPT_ONCE_ATTRIBUTE = "promptOnce";
    protected const string VOICE_OVER_PROMPT_TIME_ATTRIBUTE = "promptTime";
    protected const string TRAY_TAG = "Tray";
    protected const string VOICE_OVER_PATH_ATTRIBUTE = "path";
    protected const string VOICE_OVER_ANIMATION_TYPE_ATTRIBUTE = "animationType";
    protected const string VOICE_OVER_QUEUE_ATTRIBUTE = "queue";
    protected const string VOICE_OVER_FORCE_ATTRIBUTE = "force";
    protected const string VOICE_OVER_KEY_ATTRIBUTE = "key";
    /// <summary>
    /// Prefixed to the converted runtime class name in LoadStep to form the step's scene name.
    /// </summary>
    protected const string STEP_SCENE_PREFIX = "GO_TO_";
    protected const string ACTIONS_TAG = "Actions";
    protected const string ACTION_TAG = "Action";
    /// <summary>
    /// Read from the step element itself by OnLoadStep, after all child sections are loaded.
    /// </summary>
    protected const string VOICE_OVER_FRAMESET_ATTIBUTE = "frameIndex";
    
    protected string m_StepName;
    protected string m_StepSceneName;
    protected string m_StepNickName;
    /// <summary>
    /// An empty dessert type falls back to the manager default in DessertType.
    /// </summary>
    protected string m_DessertType = string.Empty;
    protected string m_InstructionSectionKey = string.Empty;
    /// <summary>
    /// -1 marks an index attribute that was absent.
    /// </summary>
    protected int m_InstructionSectionIndex = -1;
    protected int m_IngredientSectionIndex = -1;
    protected List<string> m_Appliances = new List<string>();
    /// <summary>
    /// Component name mapped to its tag, which is "Default" when the XML gives none; the first
    /// entry for a name wins.
    /// </summary>
    protected Dictionary<string, string> m_StepComponents = new Dictionary<string, string>();
    protected Dictionary<string, object> m_StepParameters = new Dictionary<string, object>();
    protected TrayData m_TrayData;
    protected string m_SpeicalOrderType;
    protected List<RecipeAction> m_Actions = new List<RecipeAction>();
    /// <summary>
    /// Item name mapped to its accumulated quantity; an entry is removed once it falls to zero or
    /// below.
    /// </summary>
    protected Dictionary<string, float> m_AddedItems = new Dictionary<string, float>();
    protected float m_CustomVOPromptTime;
    protected bool m_PlayConfettiOnSuccess = false;
    /// <summary>
    /// One inner list per intro voice-over element, each holding that element's voice-overs;
    /// elements that yield none are dropped.
    /// </summary>
    protected List<List<VOController.sVOInfo>> m_IntroVOs = new List<List<VOController.sVOInfo>>();
    protected List<List<VOController.sVOInfo>> m_OutroVOs = new List<List<VOController.sVOInfo>>();
    protected List<List<VOController.sVOInfo>> m_PromoVOs = new List<List<VOController.sVOInfo>>();
    /// <summary>
    /// Custom voice-over groups keyed by their key attribute; groups without a key are skipped.
    /// </summary>
    protected Dictionary<string, List<VOController.sVOInfo>> m_CustomVOs = new Dictionary<string, List<VOController.sVOInfo>>();
    protected string m_CustomVOPromptKey = string.Empty;
    /// <summary>
    /// Stays true unless promptOnce is present, and an unparsable value turns it false.
    /// </summary>
    protected bool m_CustomVOPromptOnceOnly = true;
    protected bool m_SelectAppliance = true;
    protected string m_ApplianceType = string.Empty;
    protected int m_SceneSetupIndex = 0;
    protected int m_VOFrameIndex = 0;
    
    public RecipeStep(SecurityElement child)
    {
        // The element tag becomes the step name, and the nickname defaults to it until a
        // stepNickName attribute overrides it.
        m_StepName = child.Tag;
        m_StepNickName = m_StepName;
        LoadStep(child);
    }

    //---------------------------------------------------------------------------
    // GenericInformation
    //---------------------------------------------------------------------------
    public string StepName
    { 
        get { return m_StepName; }
    }

    public string StepSceneName
    {
        get { return m_StepSceneName; }
    }

    public string StepNickName
    {
        get { return m_StepNickName; }
    }

    public int InstructionSectionIndex
    {
        get { return m_InstructionSectionIndex; }
    }

    public int IngredientSectionIndex
    {
        get { return m_IngredientSectionIndex; }
    }

    public List<List<VOController.sVOInfo>> IntroVOs
    {
        get { return m_IntroVOs; }
    }

    public List<List<VOController.sVOInfo>> OutroVOs
    {
        get { return m_OutroVOs; }
    }

    public List<List<VOController.sVOInfo>> PromoVOs
    {
        get { return m_PromoVOs; }
    }

    public Dictionary<string, List<VOController.sVOInfo>> CustomVOs
    {
        get { return m_CustomVOs; }
    }

    public string CustomVOPromptKey
    {
        get { return m_CustomVOPromptKey; }
    }

    public bool CustomVOPromptOnceOnly
    {
        get { return m_CustomVOPromptOnceOnly; }
    }
    
    public float CustomVOPromptTime
    {
        get { return m_CustomVOPromptTime; }
    }

    public string DessertType
    {
        // A step with no dessert attribute reports RecipeManager's default, so this property never
        // returns an empty value when that default is set.
        get { return string.IsNullOrEmpty(m_DessertType) ? RecipeManager.Instance.DefaultDessertType : m_DessertType; }
    }

    public List<string> Appliances
    {
        get { return m_Appliances; }
    }

    public Dictionary<string, object> StepParameters
    {
        get { return m_StepParameters; }
        // The setter swaps in the whole dictionary, so earlier references no longer see later
        // changes.
        set { m_StepParameters = value; }
    }

    public TrayData TrayData
    {
        get { return m_TrayData; }
    }

    public Dictionary<string, float> AddedItems
    {
        get { return m_AddedItems; }
        // The setter replaces the dictionary that AddItem and RemoveItem work on.
        set { m_AddedItems = value; }
    }
    
    public string SpecialOrderType
    {
        get { return m_SpeicalOrderType; }
    }

    public Dictionary<string, string> StepComponents
    {
        get { return m_StepComponents; }
    }

    public List<RecipeAction> Actions
    {
        get { return m_Actions; }
    }

    public bool PlayConfettiOnSuccess
    {
        get { return m_PlayConfettiOnSuccess; }
    }

    public bool SelectAppliance
    {
        get { return m_SelectAppliance; }
    }

    public string ApplianceType
    {
        get { return m_ApplianceType; }
    }

    public virtual bool CanShowMoreApps
    {
        // True only when the step XML had no Tray element.
        get { return TrayData == null; }
    }

    public int SceneSetupIndex
    {
        get { return m_SceneSetupIndex; }
    }

    //---------------------------------------------------------------------------

    /*
        Methods subclasses can override
        to provide custom functionality.
    */

    public virtual bool ShowPausePanel()
    {
        return true;
    }

    #region previous button steps

    public virtual bool ShouldSkipStepOnPrevious()
    {
        return false;
    }

    #endregion
    public virtual string GetIngredientText()
    {
        return string.Empty;
    }

    public virtual string GetInstruction()
    {
        string text = string.Empty;

        if (string.IsNullOrEmpty(m_InstructionSectionKey) == false)
        {
            text = LocalizationManager.Instance.GetLocalizedString(m_InstructionSectionKey);
        }

        return text;
    }

    public static string SetTextToBold(string text)
    {
        if (string.IsNullOrEmpty(text) == false)
        {
            string newText = "@" + text;
            return newText.Replace(" ", " @");
        }

        return text;
    }

    // Returns if a component is used in this step
    public bool IsUsingComponent(string componentName)
    {
        // Matches on the component name (the dictionary key), not on its tag.
        return m_StepComponents.ContainsKey(componentName);
    }

    public string RetrieveComponentIDByTag(string componentTag)
    {
        // Returns the name of the first component found with that tag, or an empty string when
        // none has it.
        foreach (KeyValuePair<string, string> pair in m_StepComponents)
        {
            if (pair.Value == componentTag)
            {
                return pair.Key;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Calling AddItem("egg") twice with the default quantity leaves "egg" at 2; null or empty
    /// names are ignored.
    /// </summary>
    public void AddItem(string item, float quantity = 1f)
    {
        if (string.IsNullOrEmpty(item) == false)
        {
            if (m_AddedItems.ContainsKey(item) == false)
            {
                m_AddedItems.Add(item, quantity);
            }
            else
            {
                m_AddedItems[item] += quantity;
            }
        }
    }

    public void ClearAddedItems()
    {
        m_AddedItems.Clear();
    }

    public void RemoveItem(string item, float quantity = 1f)
    {
        if (string.IsNullOrEmpty(item) == false && m_AddedItems.ContainsKey(item))
        {
            // From 2, removing 1.5 leaves 0.5, and removing another 1 reaches -0.5, which deletes
            // the entry. Items never added are ignored, so no negative entry is created.
            m_AddedItems[item] -= quantity;

            if (m_AddedItems[item] <= 0)
            {
                m_AddedItems.Remove(item);
            }
        }
    }

    /// <summary>
    /// Returns the id of a bowl for the specified tag, or the first bowl of the step if no tag is given.
    /// </summary>
    public string RecipeStepBowl(string tag = "")
    {
        return RecipeComponent(BakingEnums.eComponentTypes.BOWL, tag);
    }

    public string RecipeStepDessert(string tag = "")
    {
        // Like RecipeStepBowl, but looks among the recipe's dessert components.
        return RecipeComponent(BakingEnums.eComponentTypes.DESSERT, tag);
    }

    public string RecipeStepTool(string tag = "")
    {
        // Like RecipeStepBowl, but looks among the recipe's tool components.
        return RecipeComponent(BakingEnums.eComponentTypes.TOOL, tag);
    }

    protected virtual void LoadStep(SecurityElement child)
    {
        // Built from GetType, so each subclass gets a scene name from its own class name.
        m_StepSceneName = STEP_SCENE_PREFIX + BakingEnums.AssetNameToEnum(GetType().Name);
        if (child.Attributes != null)
        {
            if (child.Attributes.ContainsKey(SCENE_SETUP_INDEX_ATTRIBUTE_KEY))
            {
                // int.TryParse writes 0 on failure, so a malformed value gives index 0, the same
                // as the default.
                int.TryParse(child.Attribute(SCENE_SETUP_INDEX_ATTRIBUTE_KEY), out m_SceneSetupIndex);
            }

            if (child.Attributes.Contains(INSTRUCTION_SECTION_KEY_ATTRIBUTE))
            {
                m_InstructionSectionKey = child.Attribute(INSTRUCTION_SECTION_KEY_ATTRIBUTE);
            }

            if (child.Attributes.Contains(INSTRUCTION_SECTION_INDEX_ATTRIBUTE))
            {
                // On a failed parse the index becomes 0, not the -1 that marks an absent
                // attribute.
                int.TryParse(child.Attribute(INSTRUCTION_SECTION_INDEX_ATTRIBUTE), out m_InstructionSectionIndex);
            }

            if (child.Attributes.Contains(INGREDIENT_SECTION_INDEX_ATTRIBUTE))
            {
                int.TryParse(child.Attribute(INGREDIENT_SECTION_INDEX_ATTRIBUTE), out m_IngredientSectionIndex);
            }

            if (child.Attributes.Contains(DESSERT_TYPE_KEY))
            {
                m_DessertType = child.Attribute(DESSERT_TYPE_KEY);
            }

            if (child.Attributes.Contains(SPECIAL_ORDER_TYPE_KEY))
            {
                m_SpeicalOrderType = child.Attribute(SPECIAL_ORDER_TYPE_KEY);
            }

            if (child.Attributes.Contains(CONFETTI_ON_SUCCESS_ATTRIBUTE))
            {
                // bool.Parse accepts only true or false in any letter case; any other value throws
                // FormatException and stops the step from being built.
                m_PlayConfettiOnSuccess = bool.Parse(child.Attribute(CONFETTI_ON_SUCCESS_ATTRIBUTE));
            }

            if (child.Attributes.Contains(SELECT_APPLIANCE_ATTRIBUTE))
            {
                m_SelectAppliance = bool.Parse(child.Attribute(SELECT_APPLIANCE_ATTRIBUTE));
            }

            if (child.Attributes.Contains(NICKNAME_ATTRIBUTE_KEY))
            {
                m_StepNickName = child.Attribute(NICKNAME_ATTRIBUTE_KEY);
            }
        }

        // Each loader returns without effect when the child section is null.
        LoadComponents(child.SearchForChildByTag(COMPONENTS_TAG));

        LoadAppliances(child.SearchForChildByTag(APPLIANCES_TAG));
        
        LoadStepVOs(child.SearchForChildByTag(VOICE_OVERS_TAG));

        LoadTrayData(child.SearchForChildByTag(TRAY_TAG));

        LoadActions(child.SearchForChildByTag(ACTIONS_TAG));

        // Runs after all the virtual loaders, so a subclass's loading has finished before the
        // frame index is read.
        OnLoadStep(child);
    }

    protected virtual void LoadActions(SecurityElement actionsElement)
    {
        if (actionsElement != null)
        {
            ArrayList actionElements = actionsElement.GetElementsByTagName(ACTION_TAG);
            if (actionElements != null)
            {
                foreach (SecurityElement actionElement in actionElements)
                {
                    // Each Action element becomes one RecipeAction, kept in document order.
                    m_Actions.Add(new RecipeAction(actionElement));
                }
            }
        }
    }

    protected virtual void LoadComponents(SecurityElement componentsElement)
    {
        if (componentsElement != null)
        {
            ArrayList components = componentsElement.GetElementsByTagName(COMPONENT_TAG);
            if (components != null)
            {
                foreach (SecurityElement component in components)
                {
                    string componentName = component.Attribute("name");
                    // Components without a tag attribute share the tag "Default".
                    string componentTag = "Default";

                    if (component.Attributes.Contains("tag"))
                    {
                        componentTag = component.Attribute("tag");
                    }

                    // A repeated component name is ignored, so the first tag given for it is kept.
                    if (m_StepComponents.ContainsKey(componentName) == false)
                    {
                        m_StepComponents.Add(componentName, componentTag);
                    }
                }
            }
        }
    }

    protected virtual void LoadAppliances(SecurityElement appliancesElement)
    {
        if (appliancesElement != null)
        {
            if (appliancesElement.Attributes != null && appliancesElement.Attributes.Contains(APPLIANCE_TYPE_ATTRIBUTE))
            {
                // applianceType is read from the container element, not from individual Appliance
                // children.
                m_ApplianceType = appliancesElement.Attribute(APPLIANCE_TYPE_ATTRIBUTE);
            }

            ArrayList appliances = appliancesElement.GetElementsByTagName(APPLIANCE_TAG);
            if (appliances != null)
            {
                foreach (SecurityElement appliance in appliances)
                {
                    // Appliance entries without a name are skipped; repeated names are kept as
                    // separate entries.
                    if (appliance.Attributes != null && appliance.Attributes.Contains("name"))
                    {
                        m_Appliances.Add(appliance.Attribute("name"));
                    }
                }
            }
        }
    }

    protected virtual void LoadStepVOs(SecurityElement voiceOverElement)
    {
        if (voiceOverElement != null)
        {
            if (voiceOverElement.Attributes != null)
            {
                if (voiceOverElement.Attributes.Contains(VOICE_OVER_PROMPT_KEY_ATTRIBUTE))
                {
                    m_CustomVOPromptKey = voiceOverElement.Attribute(VOICE_OVER_PROMPT_KEY_ATTRIBUTE);
                }

                if (voiceOverElement.Attributes.Contains(VOICE_OVER_PROMPT_ONCE_ATTRIBUTE))
                {
                    // bool.TryParse writes false on failure, so an unparsable value overrides the
                    // default true.
                    bool.TryParse(voiceOverElement.Attribute(VOICE_OVER_PROMPT_ONCE_ATTRIBUTE), out m_CustomVOPromptOnceOnly);
                }

                if (voiceOverElement.Attributes.Contains(VOICE_OVER_PROMPT_TIME_ATTRIBUTE))
                {
                    // The invariant culture makes "2.5" parse the same on any device locale; a
                    // failed parse leaves 0.
                    float.TryParse(voiceOverElement.Attribute(VOICE_OVER_PROMPT_TIME_ATTRIBUTE), NumberStyles.Float, CultureInfo.InvariantCulture, out m_CustomVOPromptTime);
                }
            }

            ArrayList introVoices = voiceOverElement.GetElementsByTagName(INTRO_VOICE_OVER_TAG);
            if (introVoices != null)
            {
                // The list overload collects groups in order, while the dictionary overload used
                // for custom voice-overs stores them by key.
                LoadSpecificVoiceOvers(introVoices, m_IntroVOs);
            }

            ArrayList outroVoices = voiceOverElement.GetElementsByTagName(OUTRO_VOICE_OVER_TAG);
            if (outroVoices != null)
            {
                LoadSpecificVoiceOvers(outroVoices, m_OutroVOs);
            }
            
            ArrayList customVoices = voiceOverElement.GetElementsByTagName(CUSTOM_VOICE_OVER_TAG);
            if (customVoices != null)
            {
                LoadSpecificVoiceOvers(customVoices, m_CustomVOs);
            }

            ArrayList promoVoices = voiceOverElement.GetElementsByTagName(PROMO_VOICE_OVER_TAG);
            if (promoVoices != null)
            {
                LoadSpecificVoiceOvers(promoVoices, m_PromoVOs);
            }
        }
    }

    protected virtual void LoadTrayData(SecurityElement trayElement)
    {
        if (trayElement != null)
        {
            m_TrayData = new TrayData(trayElement);
        }
    }

    private void LoadSpecificVoiceOvers(ArrayList voiceOvers, List<List<VOController.sVOInfo>> voList)
    {
        foreach (SecurityElement introVO in voiceOvers)
        {
            List<VOController.sVOInfo> actualVoiceOver = LoadVoiceOvers(introVO);
            if (actualVoiceOver.Count > 0)
            {
                voList.Add(actualVoiceOver);
            }
        }
    }

    private void LoadSpecificVoiceOvers(ArrayList voiceOvers, Dictionary<string, List<VOController.sVOInfo>> voList)
    {
        foreach (SecurityElement introVO in voiceOvers)
        {
            if (introVO.Attributes != null && introVO.Attributes.Contains(VOICE_OVER_KEY_ATTRIBUTE))
            {
                string key = introVO.Attribute(VOICE_OVER_KEY_ATTRIBUTE);
                List<VOController.sVOInfo> actualVoiceOver = LoadVoiceOvers(introVO);
                if (actualVoiceOver.Count > 0)
                {
                    // Dictionary.Add throws ArgumentException when the same key appears twice.
                    voList.Add(key, actualVoiceOver);
                }
            }
        }
    }

    // Loads the VOs from the XML
    private List<VOController.sVOInfo> LoadVoiceOvers(SecurityElement voiceOverParent)
    {
        List<VOController.sVOInfo> vos = new List<VOController.sVOInfo>();
        
        // Each voiceover element with a path attribute becomes one entry; elements without a path
        // are skipped.
        ArrayList vo = voiceOverParent.GetElementsByTagName(VOICE_OVER_TAG);

        foreach (SecurityElement voxml in vo)
        {
            if (voxml.Attributes != null && voxml.Attributes.Contains(VOICE_OVER_PATH_ATTRIBUTE))
            {
                string path = voxml.Attribute(VOICE_OVER_PATH_ATTRIBUTE);
                // SecurityElement.Attribute returns null for an absent attribute, so the animation
                // type may be null.
                string animationType = voxml.Attribute(VOICE_OVER_ANIMATION_TYPE_ATTRIBUTE);
                string addToQueue = voxml.Attribute(VOICE_OVER_QUEUE_ATTRIBUTE);
                string forcePlay = voxml.Attribute(VOICE_OVER_FORCE_ATTRIBUTE);
                // Queueing defaults to true and forcing to false; a present but unparsable queue
                // value turns queueing off, because TryParse writes false.
                bool addToQueueActual = true;
                if (string.IsNullOrEmpty(addToQueue) == false)
                {
                    bool.TryParse(addToQueue, out addToQueueActual);
                }

                bool forcePlayActual = false;
                if (string.IsNullOrEmpty(forcePlay) == false)
                {
                    bool.TryParse(forcePlay, out forcePlayActual);
                }

                vos.Add(new VOController.sVOInfo(path, animationType, addToQueueActual, forcePlayActual));
            }
        }
        return vos;
    }

    // Returns an ID of the component specified; loaded from the step XML.
    // If no tag is specified - the default one is selected
    private string RecipeComponent(BakingEnums.eComponentTypes componentType, string tag = "")
    {
        // Returns empty and logs an error when the recipe has no component of this type at all.
        if (RecipeManager.Instance.Recipe.Components.ContainsKey(componentType) == false || RecipeManager.Instance.Recipe.Components[componentType].Count == 0)
        {
            Debug.LogError("Could not load the specified component" + componentType.ToString() + " as none is present in the recipe");
            return string.Empty;
        }
        
        Dictionary<string, RecipeComponent> recipeComponents = RecipeManager.Instance.Recipe.Components[componentType];

        // With no tag, the first step component that the recipe lists under this type is returned,
        // whatever its tag; with a tag, only a component with that exact tag matches.
        foreach (KeyValuePair<string, string> pair in m_StepComponents)
        {
            if (recipeComponents.ContainsKey(pair.Key))
            {
                if (string.IsNullOrEmpty(tag))
                {
                    return pair.Key;
                }
                else if (pair.Value == tag)
                {
                    return pair.Key;
                }
            }
        }

        return string.Empty;
    }
    #region Voice Overs
    public int VOFrameIndex
    {
        get { return m_VOFrameIndex; }
    }
    #endregion
    private void OnLoadStep(SecurityElement child)
    {
        if (child.Attributes != null && child.Attributes.ContainsKey(VOICE_OVER_FRAMESET_ATTIBUTE))
        {
            // Parses frameIndex from the step element; an unparsable value leaves 0.
            int.TryParse(child.Attribute(VOICE_OVER_FRAMESET_ATTIBUTE), out m_VOFrameIndex);
        }
    }

    //---------------------------------------------------------------------------
}
