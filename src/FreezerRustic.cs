/*
 * Rustic freezer that takes all of its behaviour from Oven and adds nothing of its own.
 */
using UnityEngine;

public class FreezerRustic : Oven 
{
}
