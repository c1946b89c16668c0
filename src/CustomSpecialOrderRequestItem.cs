/*
 * Shows the icon for one special-order request inside a grid cell, choosing a recoloured
 * food-colour, icing or cake-pop stick icon, or a juice icon, from the request type string.
 * UpdateRequest sends each known type to its own child object, makes that object the current
 * m_RequestIcon and sizes it to the cell. For coloured icons it also copies three tint colours
 * from RecipeManager's ingredient table. It then hands off to the base UpdateRequest. Types and
 * stick styles are matched by substring, checked in a fixed order, so the first match wins.
 */
using UnityEngine;

public class CustomSpecialOrderRequestItem : SpecialOrderRequestItem
{
    /// <summary>
    /// Matched with Contains, so any request type holding this text matches. Food colour is tested
    /// first, then icing, stick and juice.
    /// </summary>
    private const string FOOD_COLORING_REQUEST_TYPE = "FoodColor";
    private const string ICING_REQUEST_TYPE = "Icing";
    private const
    string JUICE_REQUEST_TYPE = "Juice";
    private const string STICK_REQUEST_TYPE = "AddStick";
    private const string STICK_TYPE_PLAIN = "Plain";
    private const string STICK_TYPE_DOTTED = "Dotted";
    private const string STICK_TYPE_STRIPED = "Striped";
    /// <summary>
    /// Sprite names passed to m_CakePopStickSprite.SwitchSprite, one for each stick style above.
    /// </summary>
    private const string STICK_TYPE_PLAIN_SPRITE = "stick_01";
    private const string STICK_TYPE_DOTTED_SPRITE = "stick_02";
    private const string STICK_TYPE_STRIPED_SPRITE = "stick_03";

    public Colouring m_FoodColouring;
    public Colouring m_IcingColouring;
    public GameObject m_Juice;
    public BudgeSprite m_JuiceIconSprite;
    public Colouring m_CakePopStickColouring;
    public BudgeSprite m_CakePopStickSprite;

    public override void UpdateRequest(string requestType, string requestValue, string iconPath, bool isAccomplished, Vector2 cellSize)
    {
        // Every custom icon slot except m_JuiceIconSprite must be assigned. If any is missing,
        // only the default m_RequestIcon is shown before the base call runs.
        if (m_IcingColouring != null &&
            m_FoodColouring != null &&
            m_Juice != null &&
            m_CakePopStickColouring != null &&
            m_CakePopStickSprite != null)
        {
            if (requestType.Contains(FOOD_COLORING_REQUEST_TYPE))
            {
                ActivateColoringItem(m_FoodColouring, requestValue, cellSize);
            }
            else if (requestType.Contains(ICING_REQUEST_TYPE))
            {
                ActivateColoringItem(m_IcingColouring, requestValue, cellSize);
            }
            else if (requestType.Contains(STICK_REQUEST_TYPE))
            {
                // A stick value is a style word followed by the ingredient key for its colour. For
                // example, "StripedRed" switches to stick_03 and leaves "Red" for the tint lookup.
                // A value with no style word keeps the current sprite and uses the whole value as
                // the key.
                string stickRequestValue = requestValue;
                if (stickRequestValue.Contains(STICK_TYPE_PLAIN))
                {
                    stickRequestValue = requestValue.Replace(STICK_TYPE_PLAIN, string.Empty);
                    m_CakePopStickSprite.SwitchSprite(STICK_TYPE_PLAIN_SPRITE);
                }
                else if (stickRequestValue.Contains(STICK_TYPE_DOTTED))
                {
                    stickRequestValue = requestValue.Replace(STICK_TYPE_DOTTED, string.Empty);
                    m_CakePopStickSprite.SwitchSprite(STICK_TYPE_DOTTED_SPRITE);
                }
                else if (stickRequestValue.Contains(STICK_TYPE_STRIPED))
                {
                    stickRequestValue = requestValue.Replace(STICK_TYPE_STRIPED, string.Empty);
                    m_CakePopStickSprite.SwitchSprite(STICK_TYPE_STRIPED_SPRITE);
                }

                ActivateColoringItem(m_CakePopStickColouring, stickRequestValue, cellSize);
            }
            else if (requestType.Contains(JUICE_REQUEST_TYPE))
            {
                // For juice, requestValue is used directly as a sprite name rather than as an
                // ingredient key.
                m_RequestIcon = m_Juice;
                m_JuiceIconSprite.SwitchSprite(requestValue);
                m_Juice.SetActive(true);
                ResizeToFit(m_Juice, cellSize);
            }
            else
            {
                // An unrecognised request type falls back to the default icon.
                m_RequestIcon.SetActive(true);
            }
        }
        else
        {
            m_RequestIcon.SetActive(true);
        }
        // Runs last, so the base sees the m_RequestIcon chosen above.
        base.UpdateRequest(requestType, requestValue, iconPath, isAccomplished, cellSize);
    }

    private void ActivateColoringItem(Colouring activeItem, string requestValue, Vector2 cellSize)
    {
        if (activeItem != null)
        {
            // Replacing m_RequestIcon here is what lets the base call further down act on the
            // coloured icon.
            m_RequestIcon = activeItem.gameObject;
            activeItem.gameObject.SetActive(true);
            ResizeToFit(activeItem.gameObject, cellSize);
            // requestValue indexes the ingredient table. All three palette colours are set before
            // SetupColours applies them.
            activeItem.m_Palette.m_ColourBase = RecipeManager.Instance.Ingredients[requestValue].Tint;
            activeItem.m_Palette.m_ColourHighlight = RecipeManager.Instance.Ingredients[requestValue].HighlightTint;
            activeItem.m_Palette.m_ColourOutline = RecipeManager.Instance.Ingredients[requestValue].OutlineTint;
            activeItem.SetupColours();
        }
    }
}
