/*
 * Each frame writes the world height of m_MixtureTop into the _PositionMax float of every listed
 * renderer whose material has that property, skipping null entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdjustContentClipping : MonoBehaviour
{
    public Transform m_MixtureTop;
    public List<MeshRenderer> m_UpdatableRenderers = new List<MeshRenderer>();
    
    protected void Update()
    {
        foreach(MeshRenderer renderer in m_UpdatableRenderers)
        {
            if (renderer != null && renderer.material != null && renderer.material.HasProperty("_PositionMax"))
            {
                renderer.material.SetFloat("_PositionMax", m_MixtureTop.position.y);
            }
        }
    }
}
