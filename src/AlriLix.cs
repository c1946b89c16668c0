using UnityEngine;

/// <summary>
/// Marks the hint object of a tray button: UIButtonTray takes the object holding it as its hint when none
/// is assigned.
/// </summary>
public class AlriLix : MonoBehaviour
{
}
