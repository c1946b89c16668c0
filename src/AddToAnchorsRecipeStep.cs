/*
 * Reads from the step's XML element the settings for a step that fills scene anchors with items:
 * which anchor type to target, which item type and prefab path to load, whether placed items are
 * registered with RecipeManager, and whether Reset clears the anchors. It also carries the id of
 * the item the player last selected.
 */
using System.Security;

public class AddToAnchorsRecipeStep : RecipeStep
{
    protected const string ANCHOR_TYPE_TAG = "anchorType";
    protected const string ITEM_TYPE_TAG = "itemType";
    protected const string RECIPE_MANAGER_TYPE_TAG = "addToRecipeManager";
    protected const string ITEM_PREFAB_PATH_TAG = "itemPrefabPath";
    protected const string REMOVE_ITEM_ON_RESET_TAG = "removeItemOnReset";

    protected string m_AnchorType;
    protected System.Type m_ItemType;
    protected bool m_AddToRecipeManager = false;
    protected string m_ItemPrefabPath = string.Empty;
    protected bool m_RemoveAnchorItemOnReset = true;
    protected string m_SelectedItem = string.Empty;

    #region GETTERS
    public string AnchorType { get { return m_AnchorType; } }
    public System.Type ItemType { get { return m_ItemType; } }
    public bool AddToRecipeManager { get { return m_AddToRecipeManager; } }
    public string ItemPrefabPath { get { return m_ItemPrefabPath; } }
    public bool RemoveAnchorItemOnReset { get { return m_RemoveAnchorItemOnReset; } }
    public string SelectedItem
    {
        get { return m_SelectedItem; }
        set { m_SelectedItem = value; }
    }
    #endregion

    public AddToAnchorsRecipeStep(SecurityElement child) : base(child)
    { }

    protected override void LoadStep(SecurityElement child)
    {
        base.LoadStep(child);
        // Anchor type and item type are cleared on every load, while the other settings keep their
        // field defaults or earlier values when their attribute is absent.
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
                // The attribute holds a type name; Type.GetType returns null when the name cannot
                // be resolved, leaving ItemType null.
                m_ItemType = System.Type.GetType(child.Attribute(ITEM_TYPE_TAG));
            }

            if (child.Attributes.ContainsKey(RECIPE_MANAGER_TYPE_TAG))
            {
                // bool.Parse accepts only "true" or "false", ignoring case; any other text throws.
                m_AddToRecipeManager = bool.Parse(child.Attribute(RECIPE_MANAGER_TYPE_TAG));
            }

            if (child.Attributes.ContainsKey(ITEM_PREFAB_PATH_TAG))
            {
                m_ItemPrefabPath = child.Attribute(ITEM_PREFAB_PATH_TAG);
            }

            if (child.Attributes.ContainsKey(REMOVE_ITEM_ON_RESET_TAG))
            {
                // Defaults to true, so anchors are emptied on Reset unless the XML sets this to
                // false.
                m_RemoveAnchorItemOnReset = bool.Parse(child.Attribute(REMOVE_ITEM_ON_RESET_TAG));
            }
        }
    }
}
