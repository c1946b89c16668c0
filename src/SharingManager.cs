using System;
using UnityEngine;

/// <summary>
/// Hands the results of the device's sharing (SharingController: post, e-mail, photo library) to m_SharingResult,
/// which the page that shares sets.
/// </summary>
public class SharingManager : SingletonBehaviour<SharingManager>
{
	#region Declarations
	public enum eSharingResult
	{
		SUCCESS,
		FAILURE,
	}

	public enum eSharingDescription
	{
		SENT,
		DISCARDED,
		PHOTOS_RESTRICTED,
	}

	public struct sSharingDelegate
	{
		public eSharingResult result;
		public eSharingDescription description;
	}

	public delegate void SharingResultDelegate(sSharingDelegate result);
	#endregion

	#region Members
	/// <summary>
	/// Called with the result of each sharing.
	/// </summary>
	public SharingResultDelegate m_SharingResult;
	#endregion

	#region Unity functions
	protected override void Awake()
	{
		base.Awake();

		if (Instance == this)
		{
			SharingController.ResultCallback = OnSharingResult;
		}
	}

	protected virtual void OnDestroy()
	{
		if (SharingController.ResultCallback == (Action<bool, string>)OnSharingResult)
		{
			SharingController.ResultCallback = null;
		}
	}
	#endregion

	#region public methods
	public bool CanSendEmail()
	{
		return SharingController.CanSendEmail();
	}
	#endregion

	#region private methods
	private void OnSharingResult(bool success, string description)
	{
		if (m_SharingResult != null)
		{
			sSharingDelegate result;
			result.result = success ? eSharingResult.SUCCESS : eSharingResult.FAILURE;
			result.description = (eSharingDescription)Enum.Parse(typeof(eSharingDescription), description);
			m_SharingResult(result);
		}
	}
	#endregion
}
