using UnityEngine;

/// <summary>
/// Place target.
/// </summary>
public class PlaceTarget : MonoBehaviour
{
    /// <summary>
    /// The renderer of the target.
    /// </summary>
    [SerializeField]
    protected Renderer m_Renderer;

    /// <summary>
    /// An optional hint. It starts when a target is set and stops when a part lands on it.
    /// </summary>
    [SerializeField]
    protected FadingHint m_Hint;

    /// <summary>
    /// Gets or sets the renderer of the target.
    /// </summary>
    /// <value>The renderer of the target.</value>
    public Renderer Renderer
    {
        get { return m_Renderer; }
        set { m_Renderer = value; }
    }

    public FadingHint Hint
    {
        get { return m_Hint; }
        set { m_Hint = value; }
    }
}
