/*
 * Empty MonoBehaviour base for scene-specific setup components; it holds no state.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SceneSetup : MonoBehaviour
{
	
}
