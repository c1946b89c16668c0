using UnityEngine;

/// <summary>
/// Marks the root of a sticker dropped on the stage; its first child is the sticker itself.
/// </summary>
public class DroppedItem : MonoBehaviour
{
}
