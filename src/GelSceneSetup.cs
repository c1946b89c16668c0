/*
 * Gel scene setup that adds nothing to RevealingSceneSetup.
 */
using UnityEngine;

public class GelSceneSetup : RevealingSceneSetup
{

}
