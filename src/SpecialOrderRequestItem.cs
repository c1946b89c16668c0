/*
 * Shows one request icon on a special order card, with a star when the request is accomplished,
 * and can pulse the icon's scale. UpdateRequest stores the type and value, loads the icon sprite
 * from an atlas under SPRITE_DATA_PATH_PREFIX, and shrinks it to fit its cell. The fitted scale
 * becomes m_InitialScale; Update swings the scale around it while pulsing, and StopPulsing
 * restores it.
 */
using UnityEngine;

public class SpecialOrderRequestItem : MonoBehaviour
{
    private const float PULSE_SIN_VELOCITY = 5f;
    /// <summary>
    /// Pulse amplitude added to and subtracted from the resting scale.
    /// </summary>
    private static readonly Vector3 PULSE_SCALE = new Vector3(0.05f, 0.05f, 0.05f);
    private const float MIN_PULSE_SCALE = 0.8f;
    protected const string SPRITE_DATA_PATH_PREFIX = "SpriteCollections/Tray/Icons/";

    public BudgeSprite  m_CompletionStar;
    public GameObject   m_RequestIcon;

    /// <summary>
    /// Matched by SpecialOrderItem.StartPulsingRequest to pick the container to pulse.
    /// </summary>
    public string RequestType { get; set; }
    public string RequestValue { get; set; }
    protected Vector3 m_InitialScale = Vector3.one;

    private bool m_IsPulsing;
    private float m_PulseTime;

    private void Update()
    {
        if(m_IsPulsing)
        {
            m_PulseTime += Time.deltaTime;
            // sin(t·5) repeats about every 1.26 s. Example: a resting scale of 0.625 swings
            // between 0.575 and 0.675.
            float pulseScale = Mathf.Sin(m_PulseTime *  SpecialOrderRequestItem.PULSE_SIN_VELOCITY);

            Vector3 newScale = m_InitialScale + SpecialOrderRequestItem.PULSE_SCALE * pulseScale;
            // Only x and y pulse; z is kept.
            m_RequestIcon.transform.localScale = new Vector3(newScale.x, newScale.y, m_RequestIcon.transform.localScale.z);
        }
    }

    public virtual void UpdateRequest(string requestType, string requestValue, string iconPath, bool isAccomplished, Vector2 cellSize)
    {
        this.RequestType = requestType;
        this.RequestValue = requestValue;

        this.gameObject.SetActive(true);
        if (m_CompletionStar != null)
        {
            m_CompletionStar.gameObject.SetActive(isAccomplished);
        }

        // The icon sprite is replaced only when the icon object is active.
        if(requestType != null && requestValue != null  && m_RequestIcon.activeSelf)
        {
            BudgeSprite sprite = m_RequestIcon.GetComponent<BudgeSprite>();
            if(sprite != null)
            {
                BudgeSpriteAtlasData spriteData = Resources.Load(SPRITE_DATA_PATH_PREFIX + iconPath, typeof(BudgeSpriteAtlasData)) as BudgeSpriteAtlasData;
                // The atlas comes from iconPath, and the sprite inside it is named by the request
                // value.
                sprite.SwitchCollectionAndSprite(spriteData, requestValue);

                ResizeToFit(m_RequestIcon, cellSize);
            }
        }
    }

    public void StartPulsing()
    {
        // Restarts at sin(0), so the pulse begins at the resting scale.
        m_PulseTime = 0f;
        m_IsPulsing = true;
    }

    public void StopPulsing()
    {
        m_IsPulsing = false;
        if(m_RequestIcon != null)
        {
            m_RequestIcon.transform.localScale = new Vector3(m_InitialScale.x, m_InitialScale.y, m_RequestIcon.transform.localScale.z);
        }
    }

    public void ResizeToFit(GameObject objectToResize, Vector2 cellSize)
    {
        // Reset to 1 so the renderer size is measured without an earlier fit.
        objectToResize.transform.localScale = new Vector3(1f, 1f, objectToResize.transform.localScale.z);
        Vector2 newScale = GetNewScale(objectToResize, cellSize);
        objectToResize.transform.localScale = new Vector3(newScale.x, newScale.y, objectToResize.transform.localScale.z);
        
        // The new resting scale for pulsing and StopPulsing.
        m_InitialScale = objectToResize.transform.localScale;
    }

    /// <summary>
    /// One uniform factor that only shrinks, never enlarges. Example: size 120×80 in a 75×100 cell
    /// gives min(1, 75/120) = 0.625.
    /// </summary>
    protected Vector2 GetNewScale(GameObject objectToResize, Vector2 cellSize)
    {
        float scale = 1f;
        Vector2 size = GetRendererSize(objectToResize);

        // Shrink object size to fit inside cell.
        if (size.x > cellSize.x)
        {
            scale = Mathf.Min(scale, cellSize.x / size.x);
        }

        if (size.y > cellSize.y)
        {
            scale = Mathf.Min(scale, cellSize.y / size.y);
        }

        return new Vector2(scale, scale);
    }

    private Vector2 GetRendererSize(GameObject obj)
    {
        Vector2 minSize = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 maxSize = new Vector2(float.MinValue, float.MinValue);

        // Passing true includes inactive renderers.
        Renderer[] rendererArray = obj.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in rendererArray)
        {
            // Have to recursively disconnect from parents the child renderers so it's not counted for the bounds.
            Transform originalParent = renderer.transform.parent;
            renderer.transform.parent = null;

            if (renderer.bounds.min.x < minSize.x)
            {
                minSize.x = renderer.bounds.min.x;
            }
            if (renderer.bounds.min.y < minSize.y)
            {
                minSize.y = renderer.bounds.min.y;
            }
            if (renderer.bounds.max.x > maxSize.x)
            {
                maxSize.x = renderer.bounds.max.x;
            }
            if (renderer.bounds.max.y > maxSize.y)
            {
                maxSize.y = renderer.bounds.max.y;
            }
            // The renderer goes back under its original parent before the next one is measured.
            renderer.transform.parent = originalParent;
        }

        // Width and height of all the renderers' combined bounds, in world units.
        return new Vector2(maxSize.x - minSize.x, maxSize.y - minSize.y);
    }
}
