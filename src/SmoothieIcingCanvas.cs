/*
 * After base setup, copies the main texture of the canvas renderer's material into the "_MaskTex"
 * slot of the overlay's material, when an overlay and its material are present.
 */
using UnityEngine;
using TelraTia.Extensions;

public class SmoothieIcingCanvas : IcingCanvas 
{
	public UnityEngine.Renderer m_IcingOverlay;//Clean ice creme var
	
	protected override void Start()
	{
		base.Start ();
		
		if( m_IcingOverlay != null && m_IcingOverlay.material != null )
			m_IcingOverlay.material.SetTexture("_MaskTex", m_Renderer.material.GetTexture("_MainTex") );
	}
}
