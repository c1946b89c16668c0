/*
 * Adds nothing to DynamicMixture; all pouring and path behaviour is inherited.
 */
using UnityEngine;

public class DynamicSolidMixture : DynamicMixture
{
}
