/*
 * Scene setup for the icing step, adding nothing beyond RevealingSceneSetup.
 */
using FullInspector;
using FullSerializer;

public class IcingSceneSetup : RevealingSceneSetup
{
}
