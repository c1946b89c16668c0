using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Drives the blender view on top of the bowl logic: stacks dropped layers, scrolls and fades the
/// wave renderer, and colours and fades the crumb sprites while blending.
/// </summary>
public class BlenderContentController : BowlContentController
{
    protected const string LAYER_PATH = "SpecialIngredient/IngredientLayer/Blender";
    protected const float BLENDING_WAVES_SPEED_MODIFIER = 5;
    protected const float WAVE_DARKENING_RATIO = 0.1f;
    protected const float CRUMBS_FADE_IN_DURATION = 0.25f;
    protected const float CRUMBS_FADE_OUT_DURATION = 1f;

    protected const string CRUMBS_ANIMATION_NAME_CYCLE = "crumbs_loop";

    // Serialized fields

    public BlenderLayerController m_BlenderLayerController;
    public Renderer m_BlendingWaves;

    public Animation m_CrumbsAnimation;
    public string m_CrumbsAnimationNameCycle = CRUMBS_ANIMATION_NAME_CYCLE;

    // Non-serialized fields

    protected bool m_CrumbsAnimationStarted;
    private BudgeAnimationCurveSprite[] m_Crumbs;

    // Unity's Methods
    protected override void Start()
    {
        base.Start();
        // Runs after base.Start so the shared Bowl is cached before the tint is recomputed.
        ResetBlendingStep();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_BlendingWaves = null;
        m_CrumbsAnimation = null;
    }

    // BlenderContentController's Methods

    /// <summary>   
    /// Sets the Blending Animation Back to its Initial State
    /// </summary>
    public virtual 
    void ResetBlendingStep ()
    {
        // collect curve sprites
        m_Crumbs = m_CrumbsAnimation.gameObject.GetComponentsInChildren<BudgeAnimationCurveSprite>();    

        // Crumb colours are computed from the current layers, so the layers must already be
        // registered when this runs.
        StopAnimatedLayers();
        // Init Layers
        m_BlenderLayerController.ShowLayers();
        foreach (BlenderLayer layer in m_BlenderLayerController.Layers)
        {
                // A zero mixed ratio puts each layer back to unblended before the tint is
                // averaged.
                layer.MixedRatio = 0f;
        }
        GetComponent<Bowl>().UpdateAverageTint();
        // Init Crumbs

        m_CrumbsAnimationStarted = false;
    }    
    
    /// <summary>
    /// Sets blending animation to its final state without animating
    /// </summary>
    public void ShowBlenderContentImmediateley()
    {
         // init Layers
        m_BlenderLayerController.ShowLayers();
    }

    /// <summary>
    /// Updates the blending animation by displaying the next number of images etc.
    /// positive speed: mixing, negative speed: unmixing
    /// </summary>
    /// <param name="speed">Speed.</param>
    /// <param name="timer">Timer.</param>
    /// <param name="duration">Duration.</param>
    public virtual
    void UpdateBlendingAnimation (float speed, float timer, float duration)
    {
        // handle powerblend waves
        if (m_BlendingWaves != null)
        {
            // Speed sign is kept: negative speed scrolls the waves backwards for unmixing.
            float wavesSpeed = speed * BLENDING_WAVES_SPEED_MODIFIER;
            // Scaled by deltaTime so the scroll rate does not depend on frame rate.
            SetWavesTiling(wavesSpeed * Time.deltaTime);
            SetAlphaOnWave(wavesSpeed);
        }

        // handle animated content
        OnMixingAction(timer / duration);

        // update crumbs animation
        if (m_CrumbsAnimation != null)
        {
            // The crumb loop is started once per blend; ResetBlendingStep clears the flag so the
            // next blend starts it again.
            if (! m_CrumbsAnimationStarted)
            {
                // first time : we start the crumbs animation
                m_CrumbsAnimationStarted = true;
                StartCrumbsAnimation();
            }

            SetCrumbsAnimationSpeed(speed);
            // Fade in over the first 0.25 s, fade out over the last 1 s. With duration 3, timer
            // 0.1 gives alpha 0.4 and timer 2.5 gives 0.5; between 0.25 and 2 alpha is left as it
            // was.
            if (timer < CRUMBS_FADE_IN_DURATION)
            {
                SetAlphaOnCrumbs(timer / CRUMBS_FADE_IN_DURATION);
            } else if (timer > duration - CRUMBS_FADE_OUT_DURATION)
            {
                // If timer passes duration this alpha goes negative.
                SetAlphaOnCrumbs((duration - timer) / CRUMBS_FADE_OUT_DURATION);
            }
        }

        // hide layers
        HideLayers(timer < CRUMBS_FADE_IN_DURATION ? timer / CRUMBS_FADE_IN_DURATION : 0f);
    }

    public override
    void UpdateContentAverageTint (float liquidRatio, float solidRatio, Color averageTint)
    {
        base.UpdateContentAverageTint(liquidRatio, solidRatio, averageTint);
        // Waves follow the averaged mix colour, slightly darkened, but keep their own current
        // alpha.
        SetLiquidColor(averageTint);
    }

    public override
    Vector3 GetBottomPosition ()
    {
        // The top of the stacked layers is used as the bottom so new ingredients land on the
        // stack.
        return m_BlenderLayerController == null ? base.GetBottomPosition() : m_BlenderLayerController.GetLastLayerPosition();
    }

    public virtual void OnStepChanged()
    {
        StopAnimatedLayers();
    }

    /// <summary>
    /// Stops each layer that has a looping animation
    /// </summary>
    public virtual void StopAnimatedLayers()
    {
        // Colour is applied while the crumbs are invisible, so the next fade-in shows the new mix.
        SetCrumbsColor();
        SetAlphaOnCrumbs(0f);
        SetWavesTiling(0f);
        SetAlphaOnWave(0f);
    }

    protected override
    SpecialIngredient LoadSpecialIngredient (string ingredientType)
    {
        return RecipeAssetsLoader.LoadAssetItem<SpecialIngredient>(ingredientType, LAYER_PATH);
    }

    protected override 
    void OnSpecialIngredientAdded (SpecialIngredient specialIngredient)
    {
        base.OnSpecialIngredientAdded(specialIngredient);

        if (m_BlenderLayerController != null)
        {
            m_BlenderLayerController.OnSpecialIngredientAdded(specialIngredient);
        }
    }

    protected override 
    void OnSpecialIngredientRemoved (SpecialIngredient specialIngredient)
    {
        base.OnSpecialIngredientRemoved(specialIngredient);

        if (m_BlenderLayerController != null)
        {
            m_BlenderLayerController.OnSpecialIngredientRemoved(specialIngredient);
        }
    }

    /// <summary>
    /// Blender layers are placed by BlenderLayerController when added, so the base reset to the
    /// local origin is skipped.
    /// </summary>
    protected override
    void PositionSpecialIngredient (SpecialIngredient specialIngredient)
    {
        // ignore because we don't need to position them anymore
    }

    protected virtual
    void SetLiquidColor (Color color) 
    {
        if (m_BlendingWaves != null)
        {
            Color waveColor = color.Darken(WAVE_DARKENING_RATIO);
            // Alpha is read back so tinting does not undo the fade done by SetAlphaOnWave.
            waveColor.a = m_BlendingWaves.renderer.material.color.a;
            m_BlendingWaves.renderer.material.color = waveColor;
        }
    }

    protected virtual
    void SetAlphaOnCrumbs (float alpha) 
    {
        foreach (BudgeAnimationCurveSprite crumbSprite in m_Crumbs)
        {
           Color crumbColor = crumbSprite.color;
           crumbColor.a = alpha;
           crumbSprite.color = crumbColor;
        }
    }

    protected virtual
    void SetCrumbsColor ()
    {
        // we will remove 0 intensity ingredient
        List<BlenderLayer> blenderLayers = new List<BlenderLayer>();
        // Copied so layers can be filtered without changing the controller's list.
        foreach (var blenderLayer in m_BlenderLayerController.Layers)
        {
            blenderLayers.Add(blenderLayer);
        }
        
        // clean 0 intensity
        for (int i = blenderLayers.Count - 1; i >= 0; i--)
        {
            // Ingredients with zero or lower intensity give no crumb colour; an m_ID missing from
            // RecipeManager.Ingredients throws.
            if (RecipeManager.Instance.Ingredients[blenderLayers[i].m_ID].Intensity <= 0f)
            {
                blenderLayers.RemoveAt(i);
            }
        }

        // With no layer left, crumbs keep their previous colours.
        if (blenderLayers != null && blenderLayers.Count > 0)
        {
            // get ingredients on layers and set color on crumb groups evenly
            SortedDictionary<string, float> groupedIngredients = new SortedDictionary<string, float>();
            float cumulativeSpace = 0f;
            for (int i = 0; i < blenderLayers.Count; i++)
            {
                // Each ingredient id is counted once; later duplicates are already in the map.
                if (groupedIngredients.ContainsKey(blenderLayers[i].m_ID))
                {
                    continue;
                }

                // count same ingredients
                int sameIngredientCount = 0;
                foreach (var blenderLayer in blenderLayers)
                {
                    if (blenderLayers[i].m_ID == blenderLayer.m_ID)
                    {
                        sameIngredientCount++;
                    }
                }

                // ratio of the ingredient over ingredients size
                float sameIngredientRatio = (float)sameIngredientCount / (float)blenderLayers.Count;
                cumulativeSpace += sameIngredientRatio;
                // Values are running sums of share. Layers A,B,A give A 2/3 then B 1; crumbs with
                // position up to 2/3 take A, the rest B.
                groupedIngredients.Add(blenderLayers[i].m_ID, cumulativeSpace);
            }

            // get ingredients sorted by cumulative spaces ascending
            List<KeyValuePair<string, float>> sortedIngredients = groupedIngredients.ToList();
            // The SortedDictionary orders by key, so entries are reordered by cumulative value for
            // the threshold scan below.
            for (int i = 0; i < sortedIngredients.Count; i++)
            {
                for (int j = 0; j < sortedIngredients.Count - 1; j++)
                {
                    if (sortedIngredients[j].Value > sortedIngredients[j + 1].Value)
                    {
                        var temp = sortedIngredients[j+1];
                        sortedIngredients[j+1] = sortedIngredients[j];
                        sortedIngredients[j] = temp;
                    }
                }
            }
            // The last threshold is forced to 1 so float rounding never leaves the final crumb
            // without a colour.
            sortedIngredients[sortedIngredients.Count - 1] = new KeyValuePair<string, float>(sortedIngredients[sortedIngredients.Count - 1].Key, 1f);

            // we give the crumbs colors according to raio
            for (int i = 0; i < m_Crumbs.Length; i++)
            {
                // the crumb space over the total crumbs space
                float crumbCumulativeSpace = (float)(i + 1) / (float)m_Crumbs.Length;

                // give the color of the layer that was covered
                foreach (var ingredient in sortedIngredients)
                {
                    // First threshold at or above the crumb's position wins; e.g. 4 crumbs sit at
                    // 0.25, 0.5, 0.75, 1.
                    if (crumbCumulativeSpace <= ingredient.Value)
                    {
                        m_Crumbs[i].color = RecipeManager.Instance.Ingredients[ingredient.Key].Tint;
                        break;
                    }
                }
            }
        }
    }

    protected virtual
    void StartCrumbsAnimation ()
    {
        m_CrumbsAnimation.Play(m_CrumbsAnimationNameCycle);
    }

    protected virtual
    void SetCrumbsAnimationSpeed (float speed) 
    {
        // A negative speed plays the crumb loop backwards.
        m_CrumbsAnimation[m_CrumbsAnimationNameCycle].speed = speed;
    }

    protected virtual
    void HideLayers (float ratio)
    {
        m_BlenderLayerController.HideLayers(ratio); 
    }

    /*
     * Modify smooth texture offset in _SrcTex
     * negative tiling: unmixing, positive tiling: mixing
     */
    private
    void SetWavesTiling (float tiling)
    {
        if (m_BlendingWaves != null)
        {
            // The offset accumulates each frame; only x is changed, passing 0 leaves it as is.
            Vector2 offset = m_BlendingWaves.material.GetTextureOffset("_SrcTex");
            offset.x += tiling;
            m_BlendingWaves.material.SetTextureOffset("_SrcTex", offset);
        }
    }

    /*
     * Set an Alpha value on the wave material, while conserving
     * the material's original color.
     * alpha: 0 to 1 : invisible -> fully visible
     */
    private
    void SetAlphaOnWave (float alpha)
    {
        if (m_BlendingWaves != null)
        {
            Color color = m_BlendingWaves.renderer.material.color;
            color.a = alpha;
            m_BlendingWaves.renderer.material.color = color;
        }
    }
}
