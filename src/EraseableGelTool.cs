using UnityEngine;

/// <summary>
/// Gel tool whose sprite shows whether it draws or erases.
/// </summary>
public class EraseableGelTool : GelTool
{
    public string m_NormalSpriteName;
    public string m_ErasingSpriteName;

    public enum eMode
    {
        DRAW,
        ERASE
    };

    protected eMode m_CurrentMode;

    public eMode CurrentMode { get { return m_CurrentMode; } }

    /// <summary>
    /// Only the sprite changes here; m_CurrentMode is never assigned, so CurrentMode keeps its
    /// default.
    /// </summary>
    public void ChangeMode(eMode mode)
    {
        if (mode == eMode.DRAW)
        {
            m_ToolSprite.SwitchSprite(m_NormalSpriteName);
        }
        else if (mode == eMode.ERASE)
        {
            m_ToolSprite.SwitchSprite(m_ErasingSpriteName);
        }
    }
}
