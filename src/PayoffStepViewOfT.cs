/*
 * Runs the payoff screen at the end of a recipe. When the view opens, it photographs the dessert
 * at the end of the frame, then records the chosen special order and starts confetti. A single
 * countdown in Update drives what follows: after the confetti time it slides the special order
 * card in, and after the card's delay it ends the confetti. The step finishes only when both
 * m_VOEnded and m_ConfettiEnded are set, the second by the ConfettiMaker's notification, so the
 * two may arrive in either order. Going back to the previous step undoes the special order
 * completion.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using TelraTia.Extensions;

public class PayoffStepView<T> : RecipeStepView<T> where T : PayoffRecipeStep
{
	/// <summary>
	/// m_State starts as REGULAR_CONFETTI, the first value, and switches to ORDER once the card has
	/// appeared; Update uses it to choose what the timer's expiry does.
	/// </summary>
	protected enum eState
	{
		REGULAR_CONFETTI,
		ORDER,
	}
		
	/// <summary>
	/// These are the seconds of confetti before the card appears, the photo edge in pixels, the
	/// card slide time, and the seconds the card stays before the confetti ends.
	/// </summary>
	protected const float CONFETTI_DURATION = 4.0f;
	protected const int DESSERT_PHOTO_SIZE = 512;
	protected const float SPECIAL_ORDER_ANIMATION_DURATION = 1.0f;
	protected const float SPECIAL_ORDER_DELAY = 3.0f;
	protected const string PAYOFF_SCENE_ITEM = "SceneItem";
	
	protected readonly VOController.sVOInfo GOTSTAR_VO = VOData.ORDERCOMPLETED_GENERIC_VO;
	protected readonly VOController.sVOInfo SPECIAL_ORDER_FAIL_CUSTOM_VO = VOData.ORDERCOMPLETED_GENERIC_FAIL_VO;
	protected readonly VOController.sVOInfo LAZY_VO = VOData.ORDERCOMPLETED_LAZY_VO;
	protected readonly VOController.sVOInfo BRAINY_VO = VOData.ORDERCOMPLETED_BRAINY_VO;
	protected readonly VOController.sVOInfo CLUMSY_VO = VOData.ORDERCOMPLETED_CLUMSY_VO;
	protected readonly VOController.sVOInfo PAPA_VO = VOData.ORDERCOMPLETED_PAPA_VO;
	protected readonly VOController.sVOInfo VANITY_VO = VOData.ORDERCOMPLETED_VANITY_VO;
	protected readonly VOController.sVOInfo GROUCHY_VO = VOData.ORDERCOMPLETED_GROUCHY_VO;
	protected readonly VOController.sVOInfo HANDY_VO = VOData.ORDERCOMPLETED_HANDY_VO;
	protected readonly VOController.sVOInfo POET_VO = VOData.ORDERCOMPLETED_POET_VO;
	protected readonly VOController.sVOInfo HEFTY_VO = VOData.ORDERCOMPLETED_HEFTY_VO;
	
	public ConfettiMaker m_ConfettiMaker;
	public Camera m_DessertPhotoCamera;
	public Transform m_SpecialOrderAnchor;
	public AudioClip m_SpecialOrderClip;
	
	protected SpecialOrderItem m_SpecialOrderItem;
	
	protected bool m_IsSpecialOrderDisplayed;
	protected eState m_State;
	/// <summary>
	/// This is a countdown in seconds; a value of zero or below means no timer is running.
	/// </summary>
	protected float m_TimeParameter;
	
	protected SpecialOrder m_SpecialOrder;
	protected InterpolationAnimation m_CurrentAnimation;
	
	protected bool m_ConfettiEnded;
	protected bool m_VOEnded;
	
	protected RecipeItem m_SceneItem;
	
	protected PayoffSceneSetup CustomSceneSetup
	{
		get { return SceneSetup as PayoffSceneSetup; }
	}
	
	protected override void Update ()
	{
		base.Update ();
		
		// While paused, the countdown is frozen because no deltaTime is consumed.
		if (PauseManager.Instance.IsPaused)
	    {
			
			return;
		}
		
		float deltaTime = Time.deltaTime;
		// The expiry action runs once, on the frame the timer crosses zero; e.g. 0.01 left and a
		// 0.016 frame gives -0.006, the action runs, and later frames skip this block.
		if (m_TimeParameter > 0)
		{
			m_TimeParameter -= deltaTime;
			if (m_TimeParameter <= 0)
			{
				if(m_State == eState.REGULAR_CONFETTI)
				{
					OnRegularConfettiEnded();
				}
				else if (m_State == eState.ORDER)
				{
					m_ConfettiMaker.End();
				}
			}
		}
		
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		m_SceneItem = null;
	}

	public override void OnNotify (ISubject subject, object args)
	{
		base.OnNotify (subject, args);
		
		// Any notification from a ConfettiMaker is treated as the confetti having finished.
		if (subject is ConfettiMaker)
		{
			OnConfettiEnded();
		}
	}
	
	protected override void OnStepViewLoaded (Dictionary<string, object> parameters)
	{
		base.OnStepViewLoaded (parameters);
		
		// The scene item is looked up by the component ID tagged "SceneItem" on the step.
		m_SceneItem = RecipeManager.Instance.GetRecipeItem(m_RecipeStep.RetrieveComponentIDByTag(PAYOFF_SCENE_ITEM));
		
		RegisterRecipeItemWithSceneSetup();
        PausePanelController.Instance.Hide();
	}
	
	protected override void OnPreviousStep ()
	{
		base.OnPreviousStep ();
		
		if (m_RecipeStep != null && m_RecipeStep.CompletedSpecialOrder != null)
		{
			// Clearing both values lets a later visit find this order again through
			// FindFirstIncompleteSpecialOrder.
			m_RecipeStep.CompletedSpecialOrder.IsCompleted = false;
			m_RecipeStep.CompletedSpecialOrder = null;
		}
	}
	
	protected void OnRegularConfettiEnded()
	{
		// When there is no card, or it is already shown, nothing else will set m_VOEnded, so it is
		// set here and the confetti is ended at once.
		if (!m_IsSpecialOrderDisplayed && m_SpecialOrderItem != null)
		{
			DisplaySpecialOrder();
		}
		else
		{
			m_VOEnded = true;
			m_ConfettiMaker.End();
		}
	}
	
	protected override void OnViewOpened ()
	{
        // The photo is taken first; OnPhotoTaken then runs the base open logic, the special order
        // setup and the confetti.
        this.StartStoppableCoroutine(TakeDessertPicture(), true);
	}
	
	protected override void StartClosingSequence ()
	{
		// A card slide that is still running is destroyed so its callback cannot fire after
		// closing begins.
		if (m_CurrentAnimation != null)
		{
			DestroyImmediate(m_CurrentAnimation);
			m_CurrentAnimation = null;
		}
		
		if (State == eStateId.CLOSED)
		{
			return;
		}
		
		base.StartClosingSequence ();
	}

	protected virtual void SetupSpecialOrder()
	{
		// A returning visit reuses the order already recorded on the step; otherwise the first
		// incomplete one is taken, and with none there is no card and no order timer.
		m_SpecialOrder = m_RecipeStep.CompletedSpecialOrder != null ? m_RecipeStep.CompletedSpecialOrder : SpecialOrderManager.Instance.FindFirstIncompleteSpecialOrder();
		
		if (m_SpecialOrder != null)
		{
			m_SpecialOrder.UpdateRequestAccomplishment();
			m_RecipeStep.CompletedSpecialOrder = m_SpecialOrder;
			
			m_SpecialOrderItem = RecipeAssetsLoader.LoadAssetItem<SpecialOrderItem>("SpecialOrderItem", string.Empty);
	    	m_SpecialOrderItem.UpdateItem(m_SpecialOrder, false);
			m_SpecialOrderItem.DisplayDecorations(false);
			
			
			m_SpecialOrderItem.transform.parent = m_SpecialOrderAnchor.transform;
			 
			// The card starts at zero scale; DisplaySpecialOrder grows it to Vector3.one while
			// moving it to the anchor.
			m_SpecialOrderItem.transform.localScale = Vector3.zero;
			
			float topPosition = GetTopPosition(m_SpecialOrderItem.gameObject);
			Vector3 pos = m_SpecialOrderItem.transform.position;
			// This places the card so its highest renderer bound sits at -orthographicSize; e.g.
			// orthographicSize 5 and a top 1.5 above the pivot gives y = -6.5.
			pos.y = -CameraManager.Instance.MainCamera.orthographicSize - (topPosition - m_SpecialOrderItem.transform.position.y);
			
			pos.z = m_SpecialOrderAnchor.position.z;
			m_SpecialOrderItem.transform.position = pos;
			
			
			string persistentDirectory = Path.Combine(Application.persistentDataPath, "SpecialOrders");
            // This reads RecipeManager's DessertPhoto, so it must run after TakeDessertPicture has
            // stored it; the file is saved as OrderName plus ".PNG" under
            // persistentDataPath/SpecialOrders.
            ImageManager.SaveTextureToDisk(persistentDirectory, m_SpecialOrder.OrderName + ".PNG", RecipeManager.Instance.DessertPhoto);
			
			if(m_SpecialOrder.IsAllRequestsAccomplished)
			{
				RecipeManager.Instance.IsNewSpecialOrderUnlocked = m_SpecialOrder.CanUnlockSpecialOrders;
				RecipeManager.Instance.NewlyCompletedSpecialOrder = m_SpecialOrder;
				
				m_SpecialOrder.IsCompleted = true;
				
				// The order name's last character is read as a digit and incremented, so a name
				// ending in 2 reports 3; a non-digit last character makes int.Parse throw.
				int completedSpecialOrdersDone = int.Parse(m_SpecialOrder.OrderName.Substring(m_SpecialOrder.OrderName.Length - 1)) + 1;
				// The recipe name is mapped to a dessert type; types not listed here send no
				// telemetry.
				switch((BakingEnums.eDessertTypes)System.Enum.Parse(typeof(BakingEnums.eDessertTypes), BakingEnums.AssetNameToEnum(RecipeManager.Instance.Recipe.RecipeName)))
				{
					case BakingEnums.eDessertTypes.MIVILIN_HEAD_CAKE_POPS:
						Telemetry.InGameRecipe_MivilinHeadCakePops_OrderCompleted(m_SpecialOrder.OrderName);
						Telemetry.InGameRecipe_MivilinHeadCakePops_Stars(completedSpecialOrdersDone.ToString());
					break;
					case BakingEnums.eDessertTypes.MIVILIN_HOUSE_CAKE:
						Telemetry.InGameRecipe_MivilinHouseCake_OrderCompleted(m_SpecialOrder.OrderName);
						Telemetry.InGameRecipe_MivilinHouseCake_Stars(completedSpecialOrdersDone.ToString());
					break;
					case BakingEnums.eDessertTypes.MIVILIN_SHAKE:
						Telemetry.InGameRecipe_SmurfberryShake_OrderCompleted(m_SpecialOrder.OrderName);
						Telemetry.InGameRecipe_SmurfberryShake_Stars(completedSpecialOrdersDone.ToString());
					break;
					case BakingEnums.eDessertTypes.SMURFBERRY_POPS:
						Telemetry.InGameRecipe_SmurfberryIcePops_OrderCompleted(m_SpecialOrder.OrderName);
						Telemetry.InGameRecipe_SmurfberryIcePops_Stars(completedSpecialOrdersDone.ToString());
					break;
					case BakingEnums.eDessertTypes.SMURFETTE_PRINCESS_CAKE:
						Telemetry.InGameRecipe_PrincessSmurfetteCake_OrderCompleted(m_SpecialOrder.OrderName);
						Telemetry.InGameRecipe_PrincessSmurfetteCake_Stars(completedSpecialOrdersDone.ToString());
					break;
				}
			}
		}
	}
	
	protected virtual void StartConfetti()
	{
		m_ConfettiMaker.Begin();
		AudioManager.Instance.PlayPayoffSFX(false);
		
		// This arms the countdown in REGULAR_CONFETTI state; Update calls OnRegularConfettiEnded
		// when it runs out.
		m_TimeParameter = CONFETTI_DURATION;
	}
	
	protected virtual IEnumerator TakeDessertPicture()
	{
		// Waiting for the end of the frame lets the camera capture a fully rendered frame.
		yield return new WaitForEndOfFrame();
		
	        RecipeManager.Instance.DessertPhoto = ImageManager.RenderToTexture(m_DessertPhotoCamera, 
			DESSERT_PHOTO_SIZE, 
	                DESSERT_PHOTO_SIZE, 
	                TextureFormat.RGB24, 
	                RenderTextureFormat.Default, 
	                null, 
	                true, 
	                true);
		OnPhotoTaken();
    }
	
	protected virtual void OnConfettiEnded()
	{
		m_ConfettiEnded = true;
		CheckOnStepFinish();
	}
	
	protected virtual void DisplaySpecialOrder()
	{
		m_IsSpecialOrderDisplayed = true;
		m_CurrentAnimation = InterpolationAnimation.InterpolateObject(m_SpecialOrderItem.gameObject, 
			m_SpecialOrderAnchor.position, 
			m_SpecialOrderAnchor.eulerAngles, 
			Vector3.one, 
			SPECIAL_ORDER_ANIMATION_DURATION, 
			InterpolationAnimation.EaseInOutType.Quad, 
			OnSpecialOrderDisplayed);
		
		// The card is interpolated in world space, because its targets are the anchor's world
		// position and rotation.
		m_CurrentAnimation._IsLocal = false;
		
		m_CurrentAnimation.StartAnimation();
	}
	
	protected virtual void OnSpecialOrderDisplayed(GameObject animatedObj)
	{		
		// This re-arms the countdown; in ORDER state its expiry ends the confetti, whose
		// notification then lets the step finish.
		m_TimeParameter = SPECIAL_ORDER_DELAY;
		
		m_State = eState.ORDER;
		AudioManager.Instance.PlaySFX(m_SpecialOrderClip);
		
		// SetupSpecialOrder set CompletedSpecialOrder, and it marked IsCompleted only when all
		// requests were accomplished.
		if (m_RecipeStep.CompletedSpecialOrder.IsCompleted)
		{			
			
			if (m_SpecialOrderItem != null)
			{
				m_SpecialOrderItem.ShowCompletionStar();
			}
			
			VOController.sVOInfo mivilinVO = VOData.NULL_VO;
			
			// The line is chosen by the order's Friend string; unknown values fall back to
			// GOTSTAR_VO.
			switch(m_RecipeStep.CompletedSpecialOrder.Friend)
			{
			case "lazy":
				mivilinVO = LAZY_VO;
				break;
			case "brainy":
				mivilinVO = BRAINY_VO;
				break;
			case "clumsy":
				mivilinVO = CLUMSY_VO;
				break;
			case "papa":
				mivilinVO = PAPA_VO;
				break;
			case "vanity":
				mivilinVO = VANITY_VO;
				break;
			case "grouchy":
				mivilinVO = GROUCHY_VO;
				break;
			case "handy":
				mivilinVO = HANDY_VO;
				break;
			case "poet":
				mivilinVO = POET_VO;
				break;
			case "hefty":
				mivilinVO = HEFTY_VO;
				break;
			default:
				//Play basic VO
				mivilinVO = GOTSTAR_VO;
				break;
			}
			
			// Playback is skipped if the chosen entry equals NULL_VO.
			if (!mivilinVO.Equals(VOData.NULL_VO))
			{
				VOController.Instance.PlayVO(mivilinVO);
			}
		}
		else
		{
			VOController.Instance.PlayVO(SPECIAL_ORDER_FAIL_CUSTOM_VO);
		}
		
		// SpecialOrderVOEnded is called right after PlayVO, not when the clip finishes.
		SpecialOrderVOEnded();
	}
	
	protected float GetTopPosition(GameObject obj)
	{
		// Returns float.MinValue when the object has no renderers.
		float yPos = float.MinValue;
		Renderer[] items = obj.GetComponentsInChildren<Renderer>();
		
		foreach(Renderer renderItem in items)
		{
			if(renderItem.bounds.max.y > yPos)
				yPos = renderItem.bounds.max.y;
		}
		
		return yPos;
	}
	
	protected void SpecialOrderVOEnded()
	{
		m_VOEnded = true;
		CheckOnStepFinish();
	}
	
	protected void CheckOnStepFinish()
	{
		// Both flags must be set, so whichever event arrives last triggers OnStepFinish.
		if(m_VOEnded && m_ConfettiEnded)
		{
			OnStepFinish();
		}
	}
	
	protected virtual void RegisterRecipeItemWithSceneSetup()
	{
		// The scene item is registered at the anchor's world position with the anchor's local
		// scale; nothing happens if the item, a PayoffSceneSetup or its anchor is missing.
		if (m_SceneItem != null && CustomSceneSetup != null)
		{
			Transform anchorTransform = CustomSceneSetup.m_DessertAnchor;
			
			if (anchorTransform != null)
			{
				RegisterRecipeItem(m_SceneItem, anchorTransform.position, anchorTransform.localScale ,true, true);
			}
		}
	}
	
	private void OnPhotoTaken()
	{
       // The base open logic runs here, only after the photo exists, rather than in OnViewOpened.
       base.OnViewOpened();

        //Special Order
        SetupSpecialOrder();
		
		//Confetti
		StartConfetti();
	}
}
