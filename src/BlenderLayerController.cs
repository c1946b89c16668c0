/*
 * Stacks blender layer objects vertically inside the bowl, between a minimum and a maximum anchor.
 * Layers arrive through OnSpecialIngredientAdded, are appended to m_Layers and parented here.
 * PositionLastLayer then places each one on the previous layer's collider top, with a partial
 * overlap and a z offset that grows with each layer. CheckReachedTop latches m_IsTopReached once a
 * layer's top passes the max anchor. After that, IsExceedingOnAdd answers true and new layers have
 * their content removed instead of being placed. ShowLayers and HideLayers forward to every layer
 * in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlenderLayerController : MonoBehaviour
{
	protected const float LAYER_OVERLAP_FACTOR = .2f;
	protected const float Z_DISTANCE_BTW_LAYERS = .5f;

	// SerializedFields
	public Transform m_MinLayer;
	public Transform m_MaxLayer;

	public float m_LayerOverlapFactor = LAYER_OVERLAP_FACTOR;
	public float m_DepthBTWLayers = Z_DISTANCE_BTW_LAYERS;

	// Non-serialized fields
	protected List<BlenderLayer> m_Layers = new List<BlenderLayer>();

	/// <summary>
	/// Only ever set to true in this class. It is the latch read by IsExceedingOnAdd and
	/// PositionLastLayer.
	/// </summary>
	protected bool m_IsTopReached;

	public List<BlenderLayer> Layers
	{
		get { return m_Layers; }
	}

	protected virtual void OnDestroy()
	{
		m_MinLayer = null;
		m_MaxLayer = null;
		if (m_Layers != null)
		{
			m_Layers.Clear();
			m_Layers = null;
		}
	}

	public virtual void ShowLayers()
	{
		foreach (BlenderLayer blenderLayer in m_Layers)
		{
			blenderLayer.Show();
		}
	}

	public virtual void HideLayers(float ratio)
	{
		foreach (BlenderLayer blenderLayer in m_Layers)
		{
			blenderLayer.Hide(ratio);
		}
	}

	public virtual void OnSpecialIngredientAdded(SpecialIngredient specialIngredient)
	{
		// Other special ingredients are ignored, so m_Layers holds only BlenderLayer instances.
		if (specialIngredient != null && specialIngredient is BlenderLayer)
		{
			AddLayer(specialIngredient);
		}
	}

	public virtual void OnSpecialIngredientRemoved(SpecialIngredient specialIngredient)
	{
		if (specialIngredient != null && specialIngredient is BlenderLayer)
		{
			RemoveLayer(specialIngredient as BlenderLayer);
		}
	}

	public virtual Vector3 GetLastLayerPosition()
	{
		if (m_Layers.Count > 0)
		{
			// The last list entry is the most recently stacked layer. With no layers, the min
			// anchor position is returned.
			return m_Layers[m_Layers.Count - 1].transform.position; 
		}

		return m_MinLayer.position;
	}

	/**
	*	Return true if Adding a new layer would
	*	Pass the max layer limit (should stop the drag event)
	*/
	public virtual bool IsExceedingOnAdd(float layerHeight)
	{
		if(m_IsTopReached)
		{
			return true;
		}

		// With no layers the new one starts at the min anchor.
		if (m_Layers.Count == 0)
		{
			return m_MinLayer.position.y + layerHeight > m_MaxLayer.transform.position.y;
		}

		BlenderLayer lastLayer = m_Layers[m_Layers.Count - 1];
		// A layer's top is its position plus half the collider height plus the collider's center
		// offset. The new height is added without the overlap that PositionLastLayer subtracts.
		float layerTop = lastLayer.transform.position.y
			+ lastLayer.GetComponent<BoxCollider>().size.y / 2 + lastLayer.GetComponent<BoxCollider>().center.y;
		return layerTop + layerHeight > m_MaxLayer.transform.position.y;
	}

	protected virtual void AddLayer(SpecialIngredient specialIngredient)
	{
		if (specialIngredient != null)
		{
			m_Layers.Add(specialIngredient as BlenderLayer);
			specialIngredient.transform.parent = transform;

			// Must run after the Add, because PositionLastLayer reads the new layer as the last
			// list entry and the entry before it as its base.
			PositionLastLayer();
			specialIngredient.OnDropped();
		}
	}

	protected virtual void RemoveLayer(BlenderLayer removedLayer)
	{
		if (m_Layers.Contains(removedLayer))
		{
			m_Layers.Remove(removedLayer);
		}

		// Runs even when the layer was not in the list.
		OnLayerRemoved();
	}

	protected virtual void PositionLastLayer()
	{
		Vector3 lastLayerPosition = m_MinLayer.position;
		BlenderLayer thisLayer = m_Layers[m_Layers.Count-1];

        if (!m_IsTopReached)
        {
			// vertical offset
            float yOffset = (thisLayer.GetComponent<BoxCollider>().size.y / 2) - thisLayer.GetComponent<BoxCollider>().center.y;

			// y offset if we are not the first layer
            if (m_Layers.Count > 1)
            {
                BlenderLayer lastLayer = m_Layers[m_Layers.Count-2];
                float lastLayerTop = lastLayer.transform.position.y
                    + lastLayer.GetComponent<BoxCollider>().size.y / 2 + lastLayer.GetComponent<BoxCollider>().center.y;

                lastLayerPosition = new Vector3(lastLayerPosition.x, lastLayerTop, lastLayerPosition.z);
				
				// A previous layer 2 units tall with factor 0.2 gives 0.4 of overlap. It is
				// applied only when this layer is taller than that, so the new layer is not sunk
				// entirely below the previous top.
				float lastLayerOverlap = lastLayer.GetComponent<BoxCollider>().size.y * (m_LayerOverlapFactor);
                if(lastLayerOverlap < thisLayer.GetComponent<BoxCollider>().size.y)
                {
                    yOffset -= lastLayerOverlap;
                }
            }
			
            // Example: min anchor at y 0, two layers 2 units tall with center 0. The first lands
            // at y 1 (top 2). The second lands at 2 + 1 - 0.4 = 2.6, and at the anchor z minus 0.5
            // times its index.
            thisLayer.transform.position = new Vector3(
				lastLayerPosition.x, 
				lastLayerPosition.y + yOffset, 
				lastLayerPosition.z - m_DepthBTWLayers * (m_Layers.Count-1));

            // Only the layer just placed is checked.
            CheckReachedTop();
        }
        else
        {
            // we are at the limit
            thisLayer.RemoveContent();
        }
	}

	protected virtual void Reset()
	{
		
	}

	protected virtual void OnLayerRemoved()
	{
		
	}

	protected virtual void CheckReachedTop()
	{
		// The overflowing layer stays in the list, but its content is removed.
		BlenderLayer lastLayer = m_Layers[m_Layers.Count-1];
		float layerTop = lastLayer.transform.position.y
			+ lastLayer.GetComponent<BoxCollider>().size.y / 2 + lastLayer.GetComponent<BoxCollider>().center.y;
		if (layerTop > m_MaxLayer.transform.position.y)
		{
			m_IsTopReached = true;
			lastLayer.RemoveContent();
		}
	}
}
