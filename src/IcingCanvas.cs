/*
 * Canvas for the icing step, taking all painting behaviour from RevealingCanvas.
 */
using UnityEngine;

public class IcingCanvas : RevealingCanvas
{
}
