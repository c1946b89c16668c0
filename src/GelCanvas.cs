/*
 * Gel drawing canvas that adds nothing to RevealingCanvas.
 */
using UnityEngine;

public class GelCanvas : RevealingCanvas
{

}
