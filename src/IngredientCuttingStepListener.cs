/*
 * Turns cutting-step events into sound, voice prompts and telemetry. Item-added events are counted
 * so that only the first two play prompts, and the slice prompt plays only the first time slicing
 * starts. A selected fruit queues its name line when the language is English, then records
 * selection telemetry in every language.
 */
using UnityEngine;

public class IngredientCuttingStepListener : RecipeStepListener
{
    public AudioClip m_FruitDropClip;

    /// <summary>
    /// Counts item-added events; the first plays "ADD_MORE", the second "TAP_ARROW", later ones
    /// nothing.
    /// </summary>
    private int m_NbItemAdded;
    private bool m_OnSlicingOnce;
    public override void OnRecipeStepEvent<T>(RecipeStepView<T> stepView, T recipeStep, string eventName, object parameter = null)
    {
        base.OnRecipeStepEvent(stepView, recipeStep, eventName);

        if(stepView != null)
        {
            switch(eventName)
            {
                // Cases use the view's constants through the base step type; matching is on string
                // value, so it works for any T.
                case FruitPopIngredientCuttingStepView<FruitPopIngredientCuttingRecipeStep>.EVENT_DROP_FRUIT:
                    AudioManager.Instance.PlaySFX(m_FruitDropClip, 0.5f);
                    break;

                case FruitPopIngredientCuttingStepView<FruitPopIngredientCuttingRecipeStep>.EVENT_ON_ITEM_ADDED:
                    m_NbItemAdded++;
                    if(m_NbItemAdded == 1)
                    {
                        stepView.PlayCustomVO("ADD_MORE");
                    }
                    else if(m_NbItemAdded == 2)
                    {
                        stepView.PlayCustomVO("TAP_ARROW");
                    }
                    break;

                case FruitPopIngredientCuttingStepView<FruitPopIngredientCuttingRecipeStep>.EVENT_ON_SLICING:
                    if(!m_OnSlicingOnce)
                    {
                        m_OnSlicingOnce = true;
                        stepView.PlayCustomVO("SLICE");
                    }
                    break;

                case FruitPopIngredientCuttingStepView<FruitPopIngredientCuttingRecipeStep>.EVENT_ON_SLICING_COMPLETED:
                    RecipeStepTelemetry.FruitActionCutTelemetry(recipeStep);
                    break;

                case FruitPopIngredientCuttingStepView<FruitPopIngredientCuttingRecipeStep>.EVENT_INGREDIENT_SELECTED:
                    // Per-fruit name lines exist only for English; other languages go straight to
                    // telemetry.
                    if(LocalizationManager.Instance.Language == "EN")
                    {
                        // An unlisted fruit name keeps NULL_VO.
                        VOController.sVOInfo voInfo = VOData.NULL_VO;
                        switch((string)parameter)
                        {
                            case "Avocado" : voInfo = VOData.INGREDIENTS_AVOCADO_VO; break;
                            case "Banana" : voInfo = VOData.INGREDIENTS_BANANAS_VO; break;
                            case "Blackberry" : voInfo = VOData.INGREDIENTS_BLACKBERRIES_VO; break;
                            case "Blueberry" : voInfo = VOData.INGREDIENTS_BLUEBERRIES_VO; break;
                            case "Carrot" : voInfo = VOData.INGREDIENTS_CARROT_VO; break;
                            case "Cherry" : voInfo = VOData.INGREDIENTS_CHERRIES_VO; break;
                            case "Ginger" : voInfo = VOData.INGREDIENTS_GINGER_VO; break;
                            case "Mango" : voInfo = VOData.INGREDIENTS_MANGO_VO; break;
                            case "Peach" : voInfo = VOData.INGREDIENTS_PEACH_VO; break;
                            case "Pineapple" : voInfo = VOData.INGREDIENTS_PINEAPPLE_VO; break;
                            case "Raspberry" : voInfo = VOData.INGREDIENTS_RAPSBERRIES_VO; break;
                            case "Strawberry" : voInfo = VOData.INGREDIENTS_STRAWBERRIES_VO; break;
                        }

                        // The list holds exactly one entry, so the random index is always 0 and
                        // the fruit's line is played forced and queued.
                        System.Collections.Generic.List<VOController.sVOInfo> vos = new System.Collections.Generic.List<VOController.sVOInfo>();

                        voInfo.m_IsForced = true;
                        vos.Add(voInfo);

                        int currentRandomVOIndex = UnityEngine.Random.Range(0, vos.Count);
                        VOController.sVOInfo currentRandomVO = vos[currentRandomVOIndex];
                        currentRandomVO.m_IsQueued = true;

                        VOController.Instance.PlayVO(currentRandomVO);
                        vos.Clear();
                        vos = null;
                    }
                    // Fruit selection telemetry is recorded with the fruit id whatever the
                    // language.
                    RecipeStepTelemetry.SelectFruitTelemetry(recipeStep, (string)parameter);
                    break;
            }
        }
    }
}
