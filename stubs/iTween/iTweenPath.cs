// Stand-in for iTween's iTweenPath component (global namespace): a path of nodes placed on an object.
// Written from the game's calls, not from the original library.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	/// <summary>
	/// The path's nodes, in this object's local space.
	/// </summary>
	public List<Vector3> nodes = new List<Vector3>();

	public Vector3[] GetWorldSpaceNodes()
	{
		Vector3[] worldNodes = new Vector3[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			worldNodes[i] = transform.TransformPoint(nodes[i]);
		}
		return worldNodes;
	}
}
