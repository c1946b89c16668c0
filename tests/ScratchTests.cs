using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchTests : GameTest
{
	private readonly ITestOutputHelper m_Out;
	public ScratchTests(ITestOutputHelper o) { m_Out = o; }

	[Theory]
	[InlineData("MivilinHouseCake")]
	[InlineData("SmurfberryPops")]
	[InlineData("MivilinShake")]
	[InlineData("MivilinHeadCakePops")]
	[InlineData("SmurfettePrincessCake")]
	public void Load(string name)
	{
		try
		{
			OpenRecipe(name);
			for (int i = 0; i < 20 && Engine.Exceptions.Count == 0; i++)
			{
				foreach (View v in UnityEngine.Object.FindObjectsOfType(typeof(View))) m_Out.WriteLine(i + " " + v.GetType().Name + " " + v.State + " busy " + FlowManager.Instance.IsBusy);
				Next();
			}
		}
		finally
		{
			m_Out.WriteLine(Log);
			foreach (Exception e in Engine.Exceptions) m_Out.WriteLine(e.ToString());
		}
	}
}
