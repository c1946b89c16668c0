/*
 * Canvas for the greasing step, taking all painting behaviour from RevealingCanvas.
 */
using UnityEngine;

public class GreaseCanvas : RevealingCanvas
{
}
