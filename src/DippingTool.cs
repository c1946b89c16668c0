/*
 * An appliance usable as the dipped item, whose dipped look is m_Chunk being active.
 * RevealDippingLayer ignores its color and expects m_Chunk to be assigned for IsDipped.
 */
using UnityEngine;

public class DippingTool : ApplianceTool, IDippable
{
  public Transform m_ChunkContainer;
  public BudgeSprite m_Chunk;

#region Unity
  protected override void OnDestroy()
  {
    base.OnDestroy();
    m_Chunk = null;
  }
#endregion

#region IDippable implementation
  public virtual void RevealDippingLayer(Color color)
  {
    if(m_Chunk != null)
    {
      m_Chunk.gameObject.SetActive(true);
    }
  }

  public virtual void HideDippingLayer()
  {
    if (m_Chunk != null)
    {
      m_Chunk.gameObject.SetActive(false);
    }
  }

  public virtual bool IsDipped()
  {
    // Uses activeInHierarchy, so an inactive parent also counts as undipped.
    return m_Chunk.gameObject.activeInHierarchy;
  }
#endregion
}
