/*
 * Rebuilds the scroll list from every active ScrollDataItem under this object, replacing what it
 * held before.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialOrderScrollData : ScrollData
{
    public override void FeedComponentList()
    {
        m_ComponentList.Clear();
        m_ComponentList.AddRange(GetComponentsInChildren<ScrollDataItem>());
    }
}
