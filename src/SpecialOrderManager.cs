/*
 * Loads all special orders once, from an XML text asset in Resources, into a lazily created
 * singleton. It then answers queries over them: which order the current recipe should show,
 * whether any named order is still locked, and lock changes. The list keeps XML order until
 * SpecialOrders is read, which sorts the same list in place, so later Find calls walk the sorted
 * order. Lock and request state live on the shared SpecialOrder objects, so a change made here is
 * seen by every holder.
 */
using UnityEngine;
using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;

public class SpecialOrderManager
{
    private const string XML_PATH = "XML/Recipes/SpecialOrders";
    private const string ORDER_TAG = "order";
    private const string ORDER_NAME_ATTRIBUTE = "name";
    private const string ORDER_RECIPE_ATTRIBUTE = "recipe";
    private const string ORDER_FRIEND_ATTRIBUTE = "friend";
    private const string ORDER_LOCKED_ATTRIBUTE = "locked";
    private const string UNLOCK_ORDER_TAG = "unlockOrder";
    private const string UNLOCK_ORDER_NAME_ATTRIBUTE = "name";
    private const string REQUEST_TAG = "request";
    private const string REQUEST_TYPE_ATTRIBUTE = "type";
    private const string REQUEST_VALUE_ATTRIBUTE = "value";
    private const string REQUEST_ICON_PATH_ATTRIBUTE = "iconPath";

    // Private members.
    private List<SpecialOrder>  m_SpecialOrders = new List<SpecialOrder>();

    private SpecialOrderManager()
    {
        LoadSpecialOrders();
    }

    // Properties
    private static SpecialOrderManager m_Instance = null;
    /// <summary>
    /// Created on first access, which is when the XML gets parsed.
    /// </summary>
    public static SpecialOrderManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new SpecialOrderManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Sorts the stored list in place by SpecialOrder's default comparison on each read. It returns
    /// a read-only wrapper over that same list, not a copy.
    /// </summary>
    public IList<SpecialOrder>     SpecialOrders { get { m_SpecialOrders.Sort(); return m_SpecialOrders.AsReadOnly(); } }

	// Methods
    ~SpecialOrderManager()
    {
        m_Instance = null;
        m_SpecialOrders.Clear();
        m_SpecialOrders = null;
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// First order, in the list's current order, that is unlocked, not completed and has every
    /// request accomplished; null if none.
    /// </summary>
    public SpecialOrder FindFirstAccomplishedSpecialOrder()
    {
        SpecialOrder accomplishedOrder = null;
        foreach(SpecialOrder order in m_SpecialOrders)
        {
            if(!order.IsLocked && !order.IsCompleted && order.IsAllRequestsAccomplished)
            {
                accomplishedOrder = order;
                break;
            }
        }

        return accomplishedOrder;
    }

    /// <summary>
    /// A newly completed order for the loaded recipe comes first, even though it is completed.
    /// Otherwise the result is the first unlocked, incomplete order of that recipe, or null.
    /// </summary>
    public SpecialOrder FindFirstIncompleteSpecialOrder()
    {
        SpecialOrder incompleteOrder = null;
        SpecialOrder newlyCompletedOrder = RecipeManager.Instance.NewlyCompletedSpecialOrder;
        if(newlyCompletedOrder != null && newlyCompletedOrder.Recipe == RecipeManager.Instance.Recipe.RecipeName)
        {
            incompleteOrder = newlyCompletedOrder;
        }
        else
        {
            foreach(SpecialOrder order in m_SpecialOrders)
            {
                if(!order.IsLocked && !order.IsCompleted && order.Recipe == RecipeManager.Instance.Recipe.RecipeName)
                {
                    incompleteOrder = order;
                    break;
                }
            }
        }
        
        return incompleteOrder;
    }

    /// <summary>
    /// True as soon as one named order is still locked. Names matching no order, or only unlocked
    /// orders, give false.
    /// </summary>
    public bool CanUnlockSpecialOrders(IList<string> orderNames)
    {
        bool canUnlock = false;
        foreach(SpecialOrder order in m_SpecialOrders)
        {
            if(orderNames.Contains(order.OrderName) && order.IsLocked)
            {
                canUnlock = true;
                break;
            }
        }

        return canUnlock;
    }

    /// <summary>
    /// unlock true unlocks and false locks again. Every order with a listed name changes,
    /// duplicates included.
    /// </summary>
    public void UnlockSpecialOrders(IList<string> orderNames, bool unlock)
    {
        foreach(SpecialOrder order in m_SpecialOrders)
        {
            if(orderNames.Contains(order.OrderName))
            {
                order.IsLocked = !unlock;    
            }
        }
    }

    private void LoadSpecialOrders()
    {
        TextAsset specialOrders = Resources.Load(XML_PATH) as TextAsset;
        if (specialOrders == null)
        {
            // With the asset missing the list stays empty, and every query returns null or false.
            Debug.LogError("**** SpecialOrderManager, LoadSpecialOrders: The path of the special order XML doesn't exist.");
            return;
        }
        
        Mono.Xml.SecurityParser securityParser = new Mono.Xml.SecurityParser();
        securityParser.LoadXml(specialOrders.text);
        SecurityElement rootElement = securityParser.ToXml();
        ArrayList orderList = rootElement.GetElementsByTagName(ORDER_TAG);
        if (orderList != null)
        {
            // Iterate through all the orders.
            for (int orderIndex = 0; orderIndex < orderList.Count; orderIndex++)
            {
                SecurityElement orderElement = orderList[orderIndex] as SecurityElement;
                // An order needs name, recipe and friend attributes; without them the element is
                // skipped silently.
                if (orderElement.Attributes != null && orderElement.Attributes.ContainsKey(ORDER_NAME_ATTRIBUTE) && 
                    orderElement.Attributes.ContainsKey(ORDER_RECIPE_ATTRIBUTE) && orderElement.Attributes.ContainsKey(ORDER_FRIEND_ATTRIBUTE))
                {
                    string orderName = orderElement.Attribute(ORDER_NAME_ATTRIBUTE);
                    string orderRecipe = orderElement.Attribute(ORDER_RECIPE_ATTRIBUTE);
                    string orderFriend = orderElement.Attribute(ORDER_FRIEND_ATTRIBUTE);
                    bool locked = false;
                    if(orderElement.Attributes.ContainsKey(ORDER_LOCKED_ATTRIBUTE))
                    {
                        // bool.TryParse ignores case, and on unparseable text it leaves locked
                        // false.
                        bool.TryParse(orderElement.Attribute(ORDER_LOCKED_ATTRIBUTE), out locked);
                    }

                    if (!string.IsNullOrEmpty(orderName))
                    {
                        // Parse UnlockOrder tags.
                        List<string> unlockOrderNames = new List<string>();
                        ArrayList unlockOrderList = orderElement.GetElementsByTagName(UNLOCK_ORDER_TAG);
                        if(unlockOrderList != null)
                        {
                            foreach(SecurityElement unlockOrderElement in unlockOrderList)
                            {
                                if(unlockOrderElement.Attributes != null && unlockOrderElement.Attributes.ContainsKey(UNLOCK_ORDER_NAME_ATTRIBUTE))
                                {
                                    unlockOrderNames.Add(unlockOrderElement.Attribute(UNLOCK_ORDER_NAME_ATTRIBUTE));
                                }
                            }
                        }

                        // orderIndex counts every order element, skipped ones too, so stored
                        // indices can have gaps.
                        SpecialOrder specialOrder = new SpecialOrder(orderName, orderRecipe, orderFriend, locked, unlockOrderNames, orderIndex);
                        // Added before its requests are parsed, so an order with no valid request
                        // is still listed.
                        m_SpecialOrders.Add(specialOrder);
                        // Parse requests
                        ArrayList requestList = orderElement.GetElementsByTagName(REQUEST_TAG);
                        if (requestList != null)
                        {
                            // Iterate through all the request.
                            foreach (SecurityElement requestElement in requestList)
                            {
                                if (requestElement.Attributes != null && requestElement.Attributes.ContainsKey(REQUEST_TYPE_ATTRIBUTE) && requestElement.Attributes.ContainsKey(REQUEST_VALUE_ATTRIBUTE))
                                {
                                    string requestType = requestElement.Attribute(REQUEST_TYPE_ATTRIBUTE);
                                    string requestValue = requestElement.Attribute(REQUEST_VALUE_ATTRIBUTE);
                                    // Attribute returns null when iconPath is absent, and the next
                                    // check drops such a request.
                                    string iconPath = requestElement.Attribute(REQUEST_ICON_PATH_ATTRIBUTE);

                                    if(!string.IsNullOrEmpty(requestValue) && !string.IsNullOrEmpty(requestType) && !string.IsNullOrEmpty(iconPath))
                                    {
                                        SpecialOrderRequest request = new SpecialOrderRequest(requestType, requestValue, iconPath);
                                        // When AddRequest refuses, the request is dropped with a
                                        // warning; the limit is kept by SpecialOrder.
                                        if(!specialOrder.AddRequest(request))
                                        {
                                            Debug.LogWarning("**** SpecialOrderManager, LoadSpecialOrders: Too many requests for special order " + orderName);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
