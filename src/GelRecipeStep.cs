/*
 * Reads gel-specific settings from a step's XML element. These are the anchor type to fill, the
 * item type and prefab path used to load patterns, and whether placed items are registered with
 * RecipeManager. SelectedItem is not read from XML; the step view writes it when an item is
 * placed.
 */
using System;
using System.Security;

public class GelRecipeStep : RevealingRecipeStep
{
    protected const string ANCHOR_CONTAINER_TAG = "GelObject";
    protected const string ANCHOR_TYPE_TAG = "anchorType";
    protected const string ITEM_TYPE_TAG = "itemType";
    protected const string RECIPE_MANAGER_TYPE_TAG = "addToRecipeManager";
    protected const string ITEM_PREFAB_PATH_TAG = "itemPrefabPath";

    protected string m_AnchorType;
    protected Type m_ItemType;
    protected bool m_AddToRecipeManager;
    protected string m_ItemPrefabPath = string.Empty;
    protected string m_SelectedItem = string.Empty;

    public string AnchorType { get { return m_AnchorType; } }

    public Type ItemType { get { return m_ItemType; } }

    public bool AddToRecipeManager { get { return m_AddToRecipeManager; } }

    public string ItemPrefabPath { get { return m_ItemPrefabPath; } }

    public string SelectedItem { get { return m_SelectedItem; } set { m_SelectedItem = value; } }

    public GelRecipeStep(SecurityElement child) : base(child) { }

    protected override void LoadStep(SecurityElement child)
    {
        base.LoadStep(child);

        // Anchor type and item type are cleared before reading, so a reload without these
        // attributes leaves them null instead of stale. The other two settings keep their previous
        // values when absent.
        m_AnchorType = null;
        m_ItemType = null;

        if (child.Attributes != null)
        {
            if (child.Attributes.ContainsKey(ANCHOR_TYPE_TAG))
            {
                m_AnchorType = child.Attribute(ANCHOR_TYPE_TAG);
            }

            if (child.Attributes.ContainsKey(ITEM_TYPE_TAG))
            {
                // Type.GetType returns null when the name cannot be resolved, leaving ItemType
                // null.
                m_ItemType = Type.GetType(child.Attribute(ITEM_TYPE_TAG));
            }

            if (child.Attributes.ContainsKey(RECIPE_MANAGER_TYPE_TAG))
            {
                // Boolean.Parse accepts only "true" or "false" (case-insensitive) and throws on
                // anything else.
                m_AddToRecipeManager = Boolean.Parse(child.Attribute(RECIPE_MANAGER_TYPE_TAG));
            }

            if (child.Attributes.ContainsKey(ITEM_PREFAB_PATH_TAG))
            {
                m_ItemPrefabPath = child.Attribute(ITEM_PREFAB_PATH_TAG);
            }
        }
    }
}
