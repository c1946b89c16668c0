using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The flash that blenders, ovens and freezers play on failure: fade in, then out, with a callback after each.</summary>
public class FlashTests : EngineTest
{
	[Fact]
	public void PlayFadesInThenOutAndCallsBackOnce()
	{
		Flash flash = new GameObject("Flash").AddComponent<Flash>();
		flash.m_FlashAsset = new GameObject("Asset", typeof(MeshRenderer)).GetComponent<Renderer>();
		int fadedIn = 0, fadedOut = 0;
		flash.Play(() => fadedIn++, () => fadedOut++);
		Engine.Run(0.25f, 0.05f);
		Assert.InRange(flash.m_FlashAsset.material.color.a, 0.45f, 0.55f);
		Engine.Run(0.3f, 0.05f);
		Assert.Equal(1, fadedIn);
		Assert.Equal(0, fadedOut);
		Engine.Run(1.1f, 0.05f);
		Assert.Equal(1, fadedIn);
		Assert.Equal(1, fadedOut);
		Assert.Equal(0f, flash.m_FlashAsset.material.color.a);
		Assert.True(flash.m_FlashAsset.enabled);
	}
}
