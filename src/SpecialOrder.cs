using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static BakingEnums;
using System;

/// <summary>
/// Special order, contains a bunch of requirements
/// Need to complete every requirements to get a stamp for that recipe.
/// </summary>
public class SpecialOrder : IComparable
{
	// Do not change that (UI was made around this value) !
	private const int MAX_NB_REQUESTS = 3;
	
	private const string SAVE_MANAGER_IS_COMPLETED_KEY 	= "SPECIAL_ORDER_COMPLETED_{0}";
	private const string SAVE_MANAGER_IS_LOCKED_KEY 	= "SPECIAL_ORDER_LOCKED_{0}";
	
	private const string LOCALIZED_KEY_REQUEST_RECIPE = "SPECIAL_ORDER_REQUEST_RECIPE";
	
	private int m_SortId = 0;
	
	private bool m_IsCompleted = false;
	private bool m_IsLocked = true;
	
	private string m_OrderName = string.Empty;
	private string m_RecipeName = string.Empty;
	private string m_Friend = string.Empty;
	
	private List<SpecialOrderRequest> m_Requests = new List<SpecialOrderRequest>();
	private List<string> m_UnlockOrderNames = new List<string>();
	
	public SpecialOrder(string orderName, string recipe, string friend, bool isLocked, List<string> unlockOrderNames, int sortId)
	{
		m_SortId = sortId;
		
		m_OrderName 		= orderName;
		m_RecipeName 	= recipe;
		m_Friend 		= friend;
		
		m_UnlockOrderNames = unlockOrderNames;

		// Add keys to be encrypted
		SaveManager.Instance.AddEncryptedKey( string.Format( SAVE_MANAGER_IS_COMPLETED_KEY, m_OrderName ) );
		SaveManager.Instance.AddEncryptedKey( string.Format( SAVE_MANAGER_IS_LOCKED_KEY, m_OrderName ) );
		
		// Load default values from SaveManager
		m_IsCompleted 	= SaveManager.Instance.Load( string.Format( SAVE_MANAGER_IS_COMPLETED_KEY, m_OrderName ), false );
		// The constructor argument is only the default for a fresh save. Once a locked value has
		// been saved, it takes precedence.
		m_IsLocked 		= SaveManager.Instance.Load( string.Format( SAVE_MANAGER_IS_LOCKED_KEY, m_OrderName ), isLocked );
	}
	
	/// <summary>
	/// Gets the name of the special order.
	/// </summary>
	/// <value>The name of the special order.</value>
	public string OrderName
	{
		get { return m_OrderName; }
	}
	
	/// <summary>
	/// Gets the recipe used to complete requirements.
	/// </summary>
	/// <value>The recipe used to complete requirements.</value>
	public string Recipe
	{
		get { return m_RecipeName; }
	}
	
	/// <summary>
	/// Gets the friend the cakes are for. (stamp to be used)
	/// </summary>
	/// <value>The friend the cakes are for. (stamp to be used)</value>
	public string Friend
	{
		get { return m_Friend; }
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="SpecialOrder"/> is complete.
	/// </summary>
	/// <value><c>true</c> if this special order is complete; otherwise, <c>false</c>.</value>
	public bool IsCompleted
	{
		get { return m_IsCompleted; }
		set 
		{ 
			m_IsCompleted = value;
			// The value is written to storage on every set, even if it is unchanged.
			SaveManager.Instance.Save( string.Format( SAVE_MANAGER_IS_COMPLETED_KEY, m_OrderName ), m_IsCompleted );
			// Dependent orders are told about every change, including a reset to false, not only
			// about completion.
			SpecialOrderManager.Instance.UnlockSpecialOrders( m_UnlockOrderNames.AsReadOnly(), m_IsCompleted );
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="SpecialOrder"/> is locked.
	/// </summary>
	/// <value><c>true</c> if this special order is locked; otherwise, <c>false</c>.</value>
	public bool IsLocked
	{
		get { return m_IsLocked; }
		set 
		{ 
			m_IsLocked = value;
			SaveManager.Instance.Save( string.Format( SAVE_MANAGER_IS_LOCKED_KEY, m_OrderName ), m_IsLocked );
		}
	}
	
	/// <summary>
	/// Gets the sort identifier.
	/// </summary>
	/// <value>The sort identifier.</value>
	public int SortId
	{
		get { return m_SortId; }
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is all requests accomplished.
	/// </summary>
	/// <value><c>true</c> if this instance is all requests accomplished; otherwise, <c>false</c>.</value>
	public bool IsAllRequestsAccomplished
	{
		get
		{
			bool isAllRequestsAccomplished = true;
			
			// Requests only count while the loaded recipe is this order's recipe. With a matching
			// recipe and no requests, the result is true.
			if( m_RecipeName == RecipeManager.Instance.Recipe.RecipeName )
			{
				foreach( SpecialOrderRequest request in m_Requests )
				{
					// Each request is refreshed before it is read, so the result reflects the
					// current recipe state and not a cached one.
					request.UpdateRequestAccomplishment();
					if( !request.IsAccomplished )
					{
						isAllRequestsAccomplished = false;
						break;
					}
				}
			}
			else
			{
				isAllRequestsAccomplished = false;
			}
			
			return isAllRequestsAccomplished;
		}
	}
	
	/// <summary>
	/// Gets the requests.
	/// </summary>
	/// <value>The requests.</value>
	public IList<SpecialOrderRequest> Requests
	{
		get { return m_Requests.AsReadOnly(); }
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is recipe request accomplished.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is recipe request accomplished; otherwise, <c>false</c>.
	/// </value>
	public bool IsRecipeRequestAccomplished
	{
		get { return RecipeManager.Instance.Recipe != null && m_RecipeName == RecipeManager.Instance.Recipe.RecipeName; }
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="SpecialOrder"/> can unlock special orders.
	/// </summary>
	/// <value><c>true</c> if can unlock special orders; otherwise, <c>false</c>.</value>
	public bool CanUnlockSpecialOrders
	{
		// The decision is delegated to the manager using this order's list of orders to unlock.
		get { return SpecialOrderManager.Instance.CanUnlockSpecialOrders( m_UnlockOrderNames ); }
	}
	
	~SpecialOrder()
	{
		m_Requests.Clear();
		m_Requests = null;
		m_UnlockOrderNames.Clear();
		m_UnlockOrderNames = null;
	}
	
	/// <summary>
	/// Gets the recipe text.
	/// </summary>
	/// <returns>The recipe text.</returns>
	public string GetRecipeText()
	{
		return string.Format( LocalizationManager.Instance.GetLocalizedString( LOCALIZED_KEY_REQUEST_RECIPE )
			, LocalizationManager.Instance.GetLocalizedString( m_RecipeName ) );
	}

	/// <summary>
	/// Adds a request to the current special order.
	/// </summary>
	/// <param name="request">Request.</param>
	public bool AddRequest( SpecialOrderRequest request )
	{
		bool isRequestAdded = false;
		
		// At most MAX_NB_REQUESTS (3) requests are kept. A fourth, or one already present by
		// Equals, is rejected and false is returned.
		if( m_Requests.Count < MAX_NB_REQUESTS && !m_Requests.Contains( request ) )
		{
			m_Requests.Add( request );
			isRequestAdded = true;
		}
		
		return isRequestAdded;
	}
	
	/// <summary>
	/// Updates the request accomplishment from the recipe ingredients and cut.
	/// </summary>
	public void UpdateRequestAccomplishment()
	{
		foreach( SpecialOrderRequest request in m_Requests )
		{
			request.UpdateRequestAccomplishment();
		}
	}
	
	/// <summary>
	/// Finds the requests that are accomplishing the step.
	/// </summary>
	/// <returns>The requests accomplishable.</returns>
	/// <param name="step">Step.</param>
	public List<SpecialOrderRequest> FindRequestsAccomplishable( RecipeStep step )
	{
		List<SpecialOrderRequest> requests = new List<SpecialOrderRequest>();
		foreach( SpecialOrderRequest request in m_Requests )
		{
			if( request.IsRequestAccomplishable( step ) )
			{
				requests.Add( request );
			}
		}
		return requests;
	}
	
	/// <summary>
	/// Determines whether this request's past requests are accomplished.
	/// </summary>
	/// <returns><c>true</c> if this instance is past requests accomplished the specified request otherwise, <c>false</c>.</returns>
	/// <param name="request">Request.</param>
	public bool IsPastRequestsAccomplished( SpecialOrderRequest request )
	{
		// If the request is not in this order, IndexOf gives -1, the loop never runs and the
		// result is true.
		int requestIndex = m_Requests.IndexOf( request );
		for( int i = requestIndex - 1; i >= 0; --i )
		{
			// Update the out of date request
			m_Requests[ i ].UpdateRequestAccomplishment();
			
			// An unmet earlier request blocks only when its type differs from this request's type.
			// For example, with requests [cut A, cut B], an unmet "cut A" does not block "cut B",
			// but an unmet request of another type before them would.
			if( !m_Requests[ i ].IsAccomplished )
			{
				// If not the same type, we should not be accountable otherwise we aim two overlapping of cuts, cut Y instead of cut X for example
				if( m_Requests[ i ].RequestType != m_Requests[ requestIndex ].RequestType )
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Determines whether this request's past requests are accomplished.
	/// </summary>
	/// <returns><c>true</c> if this instance is past requests accomplished the specified requests otherwise, <c>false</c>.</returns>
	/// <param name="requests">Requests.</param>
	public bool IsPastRequestsAccomplished( List<SpecialOrderRequest> requests )
	{
		foreach( SpecialOrderRequest request in requests )
		{
			if( !IsPastRequestsAccomplished( request ) )
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Compares to.
	/// </summary>
	/// <returns>The to.</returns>
	/// <param name="other">Other.</param>
	public int CompareTo( object other )
	{
		int dir = 0;
		
		if( other is SpecialOrder )
		{
			SpecialOrder otherOrder = other as SpecialOrder;
			
			// Incomplete orders sort before completed ones, then by ascending SortId. For example,
			// (incomplete, 5) comes before (completed, 1). Anything that is not a SpecialOrder
			// compares as equal.
			if( IsCompleted && !otherOrder.IsCompleted )
			{
				dir = 1;
			}
			else if( !IsCompleted && otherOrder.IsCompleted )
			{
				dir = -1;
			}
			else if( m_SortId > otherOrder.m_SortId )
			{
				dir = 1;
			}
			else if( m_SortId < otherOrder.m_SortId )
			{
				dir = -1;
			}
		}
		
		return dir;
	}
}
