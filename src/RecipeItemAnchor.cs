/*
 * Marks a spot in the scene that holds one recipe item at a time, either a Component or a
 * GameObject. Placing an item destroys the previous one, parents the new item to the anchor, and
 * resets its local transform. Removing an item destroys it right away and frees the anchor.
 */
using UnityEngine;

/// <summary>
/// The recipe item anchor is a spot where a recipe item can be spawned.
/// The AnchorType var is used mainly by the AddToAnchorsStepView which will require it.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class RecipeItemAnchor : MonoBehaviour
{
    /// <summary>
    /// Matched against the step's AnchorType by AddToAnchorsStepView.FindAnchors.
    /// </summary>
    [SerializeField]
    protected string m_AnchorType = string.Empty;

    protected bool m_Available = true;
    protected object m_Item = null;
    protected string m_ItemId = null;

    public bool IsAvailable { get { return m_Available; } }
    public object Item { get { return m_Item; } }
    public string ItemId { get { return m_ItemId; } }
    public string AnchorType { get { return m_AnchorType; } }

    public virtual void SetItem(string id, object item)
    {
        // Any item already held is destroyed first, so an anchor never holds two items.
        RemoveItem();
        // The anchor becomes unavailable even when item is null.
        m_Available = false;

        m_Item = item;
        m_ItemId = id;

        if (item != null)
        {
            // Anything that is not a Component is cast to GameObject; any other object type makes
            // the cast throw.
            if (item is Component)
            {
                ((Component)m_Item).transform.parent = transform;
                ((Component)m_Item).transform.localPosition = Vector3.zero;
                ((Component)m_Item).transform.localEulerAngles = Vector3.zero;
                ((Component)m_Item).transform.localScale = Vector3.one;
            }
            else
            {
                ((GameObject)m_Item).transform.parent = transform;
                ((GameObject)m_Item).transform.localPosition = Vector3.zero;
                ((GameObject)m_Item).transform.localEulerAngles = Vector3.zero;
                ((GameObject)m_Item).transform.localScale = Vector3.one;
            }
        }
    }

    public virtual void RemoveItem()
    {
        // Does nothing when empty; the anchor becomes available again only when it actually held
        // an item.
        if (m_Item != null)
        {
            if (m_Item is Component)
            {
                DestroyImmediate(((Component)m_Item).gameObject);
            }
            else
            {
                DestroyImmediate((GameObject)m_Item);
            }

            m_Available = true;
            m_Item = null;
            // On low-end devices, each removal also unloads unused assets and forces a garbage
            // collection.
            if (HardwareManager.Instance.IsLowEndDevice())
            {
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
    }
}
