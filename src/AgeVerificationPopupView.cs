/*
 * Shows a multiplication question and checks the answer the user types on a number pad. Reset
 * draws two operands from fixed arrays, stores their product as the expected code and shows the
 * equation. OnNotify appends each fired pad button's ID to the input, and once the input is as
 * long as the code it disables the pad and starts Success or Fail. Success shows a localized
 * message and then triggers the SUCCESS flow action with the parameter collected in OnViewLoaded,
 * while Fail draws a new question. The side panel's open and closed notifications drive the view's
 * opened and closed callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelraTia.Extensions;
using UnityEngine;

public class AgeVerificationPopupView : View 
{
	#region constant's declaration
    public const string FLURRY_EVENT_SUCCESS_KEY = "FLURRY_EVENT_SUCCESS";
    public const string FLURRY_EVENT_CANCELED_KEY = "FLURRY_EVENT_CANCELED";
    public const string FLURRY_EVENT_FAILED_KEY = "FLURRY_EVENT_FAILED";
    public const string FLURRY_EVENT_VIEW_KEY = "FLURRY_EVENT_VIEW";
    public const string PARAMETER_KEY = "PARAMETER";
    /// <summary>
    /// Caps the redraws in Reset when the new product equals the previous code; after 200 draws a
    /// repeated answer is accepted.
    /// </summary>
    private const int MAX_GENERATION_LOOP = 200;
	/// <summary>
	/// Seconds waited before and after showing the valid message, and before a wrong answer resets
	/// the question.
	/// </summary>
	private const float DELAY = 0.5f;
	#endregion

    #region editor
	public UIButton[] m_NumPadBtns;					// all Numpad buttons
	public TextMesh m_InputText;					// user input
	public TextMesh m_CodeText;						// code which the user must input
	public UIButton m_CloseButton;
	public SidePanel m_Panel;
	public int m_InputLength = 3;					// length of the input text
	#endregion
	
	#region in specs
	/// <summary>
	/// Combined with the second operand set, products run from 4 (2 x 2) to 90 (9 x 10), so a code
	/// has one or two digits.
	/// </summary>
	private readonly int[] m_EquationPart1 = new int[]{2, 3, 4, 5, 6, 7, 8, 9};
	private readonly int[] m_EquationPart2 = new int[]{2, 5, 10};
    private string m_Code = String.Empty;	    // code to check
    private string m_FlurryEventSuccess;
	private string m_FlurryEventCanceled;
    private string m_FlurryEventFailed;
    private string m_FlurryEventView;
	private object m_Parameter;
	#endregion

	#region MonoBehaviour
	
	// Use this for initialization
	protected override void Start () 
	{
    	base.Start();

		Reset();

        // Register to button events
        foreach (UIButton button in m_NumPadBtns)
        {
            button.RegisterObserver(this);
        }
	}
	
	protected override void OnDestroy()
	{
        foreach (UIButton button in m_NumPadBtns)
        {
            if (button != null)
            {
                button.UnregisterObserver(this);
            }
        }
        
        base.OnDestroy();
	}
	#endregion

	#region View Implementation
    /// <summary>
    /// Each key is optional, and a missing key leaves its field unchanged; a non-string value under
    /// an event key becomes null through the as cast.
    /// </summary>
    public override void OnViewLoaded(Dictionary<String, object> parameters)
    {
        base.OnViewLoaded(parameters);

        //collect the flurry event names
        if (parameters.ContainsKey(FLURRY_EVENT_SUCCESS_KEY))
        {
            m_FlurryEventSuccess = parameters[FLURRY_EVENT_SUCCESS_KEY] as string;
        }
        
        if (parameters.ContainsKey(FLURRY_EVENT_CANCELED_KEY))
        {
            m_FlurryEventCanceled = parameters[FLURRY_EVENT_CANCELED_KEY] as string;
        }
        
        if (parameters.ContainsKey(FLURRY_EVENT_FAILED_KEY))
        {
            m_FlurryEventFailed = parameters[FLURRY_EVENT_FAILED_KEY] as string;
        }
        
        if (parameters.ContainsKey(FLURRY_EVENT_VIEW_KEY))
        {
            m_FlurryEventView = parameters[FLURRY_EVENT_VIEW_KEY] as string;
        }
        
        if (parameters.ContainsKey(PARAMETER_KEY))
        {
            m_Parameter = parameters[PARAMETER_KEY];
        }
    }

    protected override void StartOpeningSequence()
    {
        m_Panel.Open();
    }

    protected override void StartClosingSequence()
    {
        m_Panel.Close();
    }
    #endregion
    
	#region Methods

    protected virtual void SetNumPadEnabled(bool isEnabled)
    {
        foreach (UIButton button in m_NumPadBtns)
        {
            button.SetEnabled(isEnabled);
        }
    }
	
	// reset this form
	protected virtual void Reset(){
        // Kept so the loop below can reject a product equal to the last answer. For example, if
        // the last code was "20", both 4 x 5 and 2 x 10 are redrawn, because only the product is
        // compared.
        string previousCode = m_Code;
        SetNumPadEnabled(true);
		m_InputText.text = String.Empty;
	    m_CodeText.text = String.Empty;
		m_Code = String.Empty;
        
        var multiplyResult = String.Empty;
        int operand1 = 0;
        int operand2 = 0;
        int loopIteration = 0;
        do
        {
            operand1 = m_EquationPart1[UnityEngine.Random.Range(0, m_EquationPart1.Length)];
            operand2 = m_EquationPart2[UnityEngine.Random.Range(0, m_EquationPart2.Length)];
            
		    multiplyResult = (operand1 * operand2).ToString();
            ++loopIteration;
        }
        while (multiplyResult.Equals(previousCode) && loopIteration < MAX_GENERATION_LOOP);

        // randomly swap the operands
        if (UnityEngine.Random.Range(0 , 2) == 0)
        {
            var temp = operand1;
            operand1 = operand2;
            operand2 = temp;
        }

	    m_Code = multiplyResult;
        m_CodeText.text = operand1 + " x " + operand2 + " =";
	}
	#endregion

    #region Coroutines
	private IEnumerator Success()
	{
		yield return new WaitForSeconds(DELAY);
		// The message replaces the typed digits, and the pad stays disabled because Success does
		// not call Reset.
		m_InputText.text = LocalizationManager.Instance.GetLocalizedString("AGEGATE_VALID");
        yield return new WaitForSeconds(DELAY);
		
        var parameters = new Dictionary<String, object>();
        parameters.Add(PARAMETER_KEY, m_Parameter);

        FlowManager.Instance.TriggerAction("SUCCESS", parameters, null);
	}

    private IEnumerator Fail()
    {
		yield return new WaitForSeconds(DELAY);

        // Reset re-enables the pad and clears the input, and then the fail message is written into
        // the input text.
        Reset();
		m_InputText.text = LocalizationManager.Instance.GetLocalizedString("AGEGATE_FAIL");
	}
    #endregion
            
    #region Observer's callbacks
    public override void OnNotify(ISubject subject, System.Object args)
    {    
        base.OnNotify(subject, args);

        // The panel notifies when it finishes a transition, and only its CLOSED and OPENED states
        // are forwarded here.
        if (subject as SidePanel == m_Panel)
        {
            if (m_Panel.m_State == SidePanel.eState.CLOSED)
            {
                OnViewClosed();
            }
            else if (m_Panel.m_State == SidePanel.eState.OPENED)
            {
                OnViewOpened();
            }
        }
                
        if(subject is UIButton)
        {
            // Handle event from Buttons of Numpad
            if((subject as UIButton).IsFired(subject, args) && m_NumPadBtns.Contains(subject as UIButton))
            {
                // Text longer than the code, such as a message left by Success or Fail, is cleared
                // before the new digit is appended.
                if(m_InputText.text.Length > m_Code.Length)
                {
                    m_InputText.text = string.Empty;
                }
                // add the text of button to the input text
                m_InputText.text += ((subject as UIButton).m_UIButtonID).ToString();
                
                // The answer is judged only when the lengths match. With code "45", pressing 4
                // then 5 gives "45" and starts Success, while 5 then 4 gives "54" and starts Fail;
                // the pad is disabled in both cases until Reset.
                if(m_InputText.text.Length == m_Code.Length)
                {
                    SetNumPadEnabled(false);
                
                    if(m_InputText.text == m_Code)
                    {
                        this.StartStoppableCoroutine(Success(), false);
                    }
                    else
                    {
                        this.StartStoppableCoroutine(Fail(), false);
                    }      
                }
            }
        }
    }

    #endregion
}
