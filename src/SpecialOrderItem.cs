/*
 * Draws one special order as a card: a name localized from the order's friend, the friend's
 * sprite, a completion star, and request icons laid out in equal columns across
 * m_RequestContainerSize with separators between them. UpdateItem fills and lays out the card. It
 * also keeps the order, so the parameterless overload and ShowCompletionStar can reuse it.
 * StartPulsingRequest and StopPulsingRequest pass pulsing on to the request containers, which
 * match by the type and value each one stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialOrderItem : ScrollDataItem
{
    /// <summary>
    /// Gap subtracted from each column's cell width; it is multiplied by the card's world x scale
    /// because the column widths come from world-space bounds.
    /// </summary>
    public const float SPACE_BETWEEN_REQUESTS = 25f;
    /// <summary>
    /// Put before the upper-cased friend name to form the localization key of the order's name.
    /// </summary>
    public const string SPECIAL_ORDER_TEXT_PREFIX = "SPECIAL_ORDER_";

    public BudgeSprite              m_FriendAsset;
    public List<SpecialOrderRequestItem> m_RequestContainers = new List<SpecialOrderRequestItem>();
    /// <summary>
    /// Only its world-space bounds are used: the area that the request columns divide.
    /// </summary>
    public Collider                 m_RequestContainerSize;
    /// <summary>
    /// Separator i sits between request i and request i+1, so one fewer separator than requests is
    /// shown.
    /// </summary>
    public List<GameObject>         m_RequestSeparators = new List<GameObject>();
    public BoundedText              m_OrderName;
    public GameObject               m_Decorations;
    public GameObject               m_Star;

    protected SpecialOrder m_SpecialOrder;

    public void DisplayDecorations(bool display)
    {
        if (m_Decorations != null)
        {
            m_Decorations.SetActive(display);
        }
    }

    /// <summary>
    /// Redraws the last order; does nothing before UpdateItem has been given an order.
    /// </summary>
    public void UpdateItem(bool updateStar = true)
    {
        if(m_SpecialOrder != null)
        {
            UpdateItem(m_SpecialOrder, updateStar);
        }
    }

    public void UpdateItem(SpecialOrder specialOrder, bool updateStar = true)
    {
        // Stored even when null; a null order leaves the card's visuals as they were.
        m_SpecialOrder = specialOrder;
        if(m_SpecialOrder != null)
        {
            if(m_OrderName != null)
            {
                m_OrderName.UpdateText(LocalizationManager.Instance.GetLocalizedString(SPECIAL_ORDER_TEXT_PREFIX + m_SpecialOrder.Friend.ToUpper()));
            }

            if(m_FriendAsset != null)
            {
                m_FriendAsset.SwitchSprite(specialOrder.Friend.ToString());
            }

            UpdateCompletionStar(specialOrder, updateStar);

            if(m_RequestContainers.Count > 0)
            {
                // Columns are equal shares of the area. Example: 300 wide with 3 requests gives
                // 100 per column; with a lossyScale.x of 1 each cell is 100 − 25 = 75 wide.
                float requestWidth = m_RequestContainerSize.bounds.size.x / specialOrder.Requests.Count;
                Vector2 cellSize = new Vector2(requestWidth - (SpecialOrderItem.SPACE_BETWEEN_REQUESTS * this.transform.lossyScale.x), m_RequestContainerSize.bounds.size.y);
                for(int index = 0; index < m_RequestContainers.Count; index++)
                {
                    if(index < specialOrder.Requests.Count)
                    {
                        SpecialOrderRequest request = specialOrder.Requests[index];
                        m_RequestContainers[index].gameObject.SetActive(true);
                        m_RequestContainers[index].UpdateRequest(request.RequestType, request.RequestValue, request.IconPath, request.IsAccomplished, cellSize);
                        CenterRequest(index, requestWidth, true);
                    }
                    else
                    {
                        // Containers beyond the order's request count are not moved, but they and
                        // their separator are hidden.
                        m_RequestContainers[index].gameObject.SetActive(false);
                        CenterRequest(index, requestWidth, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the first matching container pulses. Containers never filled have an empty type or
    /// value and are skipped.
    /// </summary>
    public void StartPulsingRequest(SpecialOrderRequest request)
    {
        foreach(SpecialOrderRequestItem requestItem in m_RequestContainers)
        {
            if(!string.IsNullOrEmpty(requestItem.RequestType) && !string.IsNullOrEmpty(requestItem.RequestValue) && requestItem.RequestType == request.RequestType && requestItem.RequestValue == request.RequestValue)
            {
                requestItem.StartPulsing();
                break;
            }
        }
    }

    public void StopPulsingRequest()
    {
        foreach(SpecialOrderRequestItem requestItem in m_RequestContainers)
        {
            if(requestItem != null)
            {
                requestItem.StopPulsing();
            }
        }
    }

    public virtual void ShowCompletionStar()
    {
        // Reads the stored order, whatever updateStar was on the last update.
        m_Star.SetActive(m_SpecialOrder.IsCompleted);
    }

    public virtual void UpdateCompletionStar(SpecialOrder specialOrder, bool updateStar)
    {
        // Passing false keeps the star untouched, as the hint card does.
        if(updateStar)
        {
            m_Star.SetActive(specialOrder.IsCompleted);
        }
    }

    /// <summary>
    /// Moves container index to the centre of its column and shows or hides separator index−1 on
    /// that column's left edge. Inactive containers keep their position. Example: min.x 0, column
    /// 100, index 2 gives the container x 250 and separator 1 x 200.
    /// </summary>
    private void CenterRequest(int index, float columnSize, bool active)
    {
        if(active)
        {
            Vector3 requestPosition = m_RequestContainers[index].transform.position;
            requestPosition.x = m_RequestContainerSize.bounds.min.x + (columnSize * index) + (columnSize / 2f);
            m_RequestContainers[index].transform.position = requestPosition;
        }

        if(index - 1 >= 0 && index - 1 < m_RequestSeparators.Count)
        {
            m_RequestSeparators[index - 1].gameObject.SetActive(active);
            if(active)
            {
                Vector3 separatorPosition = m_RequestSeparators[index - 1].transform.position;
                separatorPosition.x = m_RequestContainerSize.bounds.min.x + (columnSize * index);
                m_RequestSeparators[index - 1].transform.position = separatorPosition;
            }
        }
    }
}
