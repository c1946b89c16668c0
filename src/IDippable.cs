using UnityEngine;

/// <summary>
/// An object that can be dipped in a bowl: the dip shows as a layer of the bowl's colour.
/// </summary>
public interface IDippable
{
	void HideDippingLayer();
	void RevealDippingLayer(Color color);
	bool IsDipped();
}
