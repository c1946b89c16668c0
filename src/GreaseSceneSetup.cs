/*
 * Scene setup for the greasing step, adding nothing beyond RevealingSceneSetup.
 */
using FullInspector;
using FullSerializer;

public class GreaseSceneSetup : RevealingSceneSetup
{
}
