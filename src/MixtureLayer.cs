/*
 * Exposes one tint for the renderer on the same GameObject, found in Awake, and writes it either
 * to a _BaseColor material set or to a plain _Color property.
 */
using UnityEngine;

public class MixtureLayer : MonoBehaviour
{
    public float m_LightnessAmount;

    protected Renderer m_Renderer;

    public bool m_CanTintChange = true;
    public float m_RotationScale = 1.0f;
    public string m_ID = string.Empty;

	public Color Tint
	{
		get
		{
			// Reads _BaseColor, or _Color when the material lacks _BaseColor; without a renderer white is returned.
			if (m_Renderer == null) return Color.white;
			return m_Renderer.material.HasProperty("_BaseColor") ? m_Renderer.material.GetColor("_BaseColor") : m_Renderer.material.GetColor("_Color");
		}
		set
		{
			if (m_Renderer != null)
			{
                // With _BaseColor, _Color becomes white with the tint's alpha, and the highlight
                // and outline are derived 0.2 lighter and 0.2 darker; materials with neither
                // property are left unchanged.
                if (m_Renderer.material.HasProperty("_BaseColor"))
                {
                    m_Renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, value.a));
                    m_Renderer.material.SetColor("_BaseColor", value);
                    m_Renderer.material.SetColor("_HighlightColor", value.Lighten(0.2f));
                    m_Renderer.material.SetColor("_OutlineColor", value.Darken(0.2f));
                }
                else if (m_Renderer.material.HasProperty("_Color"))
                {
                    m_Renderer.material.SetColor("_Color", value);
                }
			}
		}
	}

	protected virtual void Awake()
	{
		m_Renderer = GetComponent<Renderer>();
	}
}
