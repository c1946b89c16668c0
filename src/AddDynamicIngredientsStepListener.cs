/*
 * Reacts to events from an ingredient-adding recipe step by playing voice lines and sending
 * telemetry. Awake fills three pools of voice-line entries, and OnDestroy empties them and drops
 * the references. OnRecipeStepEvent switches on the event name. The first item choice and the
 * first tilt each play one custom step voice line, each guarded by a flag that stays set for the
 * life of the listener. Pour, tap and select events send telemetry when the payload has the
 * expected type, and a selected ingredient name is mapped to a forced voice line that goes
 * straight to the VO controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddDynamicIngredientsStepListener : RecipeStepListener
{
    /// <summary>
    /// Set on the first matching event and never cleared here, so the choose and tilt prompts play
    /// at most once per listener instance.
    /// </summary>
    private bool m_OnItemChosen;
    private bool m_OnItemTilted;
    /// <summary>
    /// Awake fills these three pools in path order: thirteen generic, three singular and five
    /// plural entries.
    /// </summary>
    private List<VOController.sVOInfo> m_GenericVOs = new List<VOController.sVOInfo>();
    private List<VOController.sVOInfo> m_SingularVOs = new List<VOController.sVOInfo>();
    private List<VOController.sVOInfo> m_PluralVOs = new List<VOController.sVOInfo>();

    protected void Awake()
    {
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_1", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_2", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_3", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_4", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_5", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_6", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_7", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_8", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_9", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_10", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_11", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_12", string.Empty, false, false));
        m_GenericVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_generic_13", string.Empty, false, false));

        m_SingularVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_singular_1", string.Empty, false, false));
        m_SingularVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_singular_2", string.Empty, false, false));
        m_SingularVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_singular_3", string.Empty, false, false));

        m_PluralVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_plural_1", string.Empty, false, false));
        m_PluralVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_plural_2", string.Empty, false, false));
        m_PluralVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_plural_3", string.Empty, false, false));
        m_PluralVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_plural_4", string.Empty, false, false));
        m_PluralVOs.Add(new VOController.sVOInfo("Ingredients/SSCSS_Ingredients_info_plural_5", string.Empty, false, false));
    }

    protected void OnDestroy()
    {
        m_GenericVOs.Clear();
        m_GenericVOs = null;
        m_SingularVOs.Clear();
        m_SingularVOs = null;
        m_PluralVOs.Clear();
        m_PluralVOs = null;
    }

    public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
    {
        // The base handler receives null instead of the payload, so only this override sees the
        // parameter.
        base.OnRecipeStepEvent<T>(stepView, recipeStep, eventName, null);

        // All handling below needs a live view; with a null view the event reaches the base
        // handler only.
        if(stepView != null)
        {
            switch(eventName)
            {
                case "ON_ITEM_CHOSEN":
                {
                    if(!m_OnItemChosen)
                    {
                        // The flag is set before the voice line plays, and the telemetry below
                        // sits inside the same guard, so only the first chosen item is reported.
                        m_OnItemChosen = true;
                        stepView.PlayCustomVO("MOVE_TO_BLENDER");
                        // Only a JuiceIngredientObject payload supplies the item ID for the
                        // juice-selection telemetry; any other payload still gets the voice line.
                        if(parameter != null && parameter is JuiceIngredientObject)
                        {
                            RecipeStepTelemetry.SelectJuiceTelemetry(recipeStep, ((JuiceIngredientObject)parameter).ItemID);
                        }
                    }
                }
                break;
                case "ON_INGREDIENT_READY_TO_POUR":
                {
                    // Both the first-time flag and a TiltableIngredientObject payload are
                    // required. A ready-to-pour event with any other payload leaves the flag
                    // clear, so a later tiltable one can still play TILT.
                    if(!m_OnItemTilted && parameter != null && parameter is TiltableIngredientObject)
                    {
                        m_OnItemTilted = true;
                        stepView.PlayCustomVO("TILT");
                    }
                }
                break;
                case "ON_INGREDIENT_START_TO_POUR":
                {
                    // Pour telemetry fires on every pour, not just the first, but only for an
                    // object that is both tiltable and a juice.
                    if(parameter != null && parameter is TiltableIngredientObject && parameter is JuiceIngredientObject)
                    {
                        RecipeStepTelemetry.PourJuiceTelemetry(recipeStep);
                    }
                }
                break;
                case "INGREDIENT_TAPPED":
                {
                    // A tap counts only when the object is also melting and the current recipe is
                    // one that telemetry tracks.
                    if(parameter != null && parameter is TappableIngredientObject && parameter is MeltingIngredientObject)
                    {
                        if(RecipeStepTelemetry.IsTelemetryRecipe())
                        {
                            Telemetry.InGameRecipe_SmurfberryIcePops_Step20_ChocolateAction();
                        }
                    }
                }
                break;
                case "INGREDIENT_SELECTED":
                {
                    // Here the payload is an ingredient name string; names containing "Melting"
                    // are reported as the chocolate selection.
                    if(((string)parameter).Contains("Melting") && RecipeStepTelemetry.IsTelemetryRecipe())
                    {
                        Telemetry.InGameRecipe_SmurfberryIcePops_Step19_ChocolateSelect(parameter as string);
                    }

                    // This starts as the null entry; a name not listed below leaves it unchanged,
                    // so no voice line plays for it.
                    VOController.sVOInfo vo = VOData.NULL_VO;

                    switch((string)parameter)
                    {
                        case "DarkChocolate":
                            { vo = VOData.INGREDIENTS_DARKCHOCO_VO; }
                            break;
                        case "Flax":
                            { vo = VOData.INGREDIENTS_FLAXSEEDS_VO; }
                            break;
                        case "Hazelnut":
                            { vo = VOData.INGREDIENTS_HAZELNUTS_VO; }
                            break;
                        case "Honey":
                            { vo = VOData.INGREDIENTS_HONEY_VO; }
                            break;
                        case "MilkChocolate":
                            { vo = VOData.INGREDIENTS_MILKCHOCO_VO; }
                            break;
                        case "PeanutButter":
                            { vo = VOData.INGREDIENTS_PEANUTBUTTER_VO; }
                            break;
                        case "WhiteChocolate":
                            { vo = VOData.INGREDIENTS_WHITECHOCO_VO; }
                            break;
                    }

                    List<VOController.sVOInfo> availableVOs = new List<VOController.sVOInfo>();

                    // The matched line is marked forced and is the only entry in the list, so
                    // Random.Range(0, 0) returns 0 and that line is the one played.
                    if(!vo.Equals(VOData.NULL_VO))
                    {
                        vo.m_IsForced = true;
                        availableVOs.Add(vo);

                        int randomIndex = Random.Range(0, availableVOs.Count - 1);
                        VOController.Instance.PlayVO(availableVOs[randomIndex]);
                        availableVOs.Clear();
                        availableVOs = null;
                    }
                }
                break;
            }
        }
    }
}
