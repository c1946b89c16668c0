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
    /// Records the new mode in m_CurrentMode and switches the sprite to match.
    /// </summary>
    public void ChangeMode(eMode mode)
    {
        m_CurrentMode = mode;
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
