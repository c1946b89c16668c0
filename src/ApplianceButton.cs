/*
 * Turns a button into the selector for one appliance type string. Init stores that string and sets
 * the icon sprite to the sprite of the same name. SetSelected starts or stops the rotation
 * animation; without one assigned it does nothing.
 */
using UnityEngine;
using BELLALINInitialization;

public class ApplianceButton : UIButton
{
    #region Constants
    public static readonly Color SELECTED_COLOR = Color.gray;
    #endregion

    #region Public Members
    public LandanoSprite m_ApplianceIcon;
    public Animation m_RotationAnimation;
    /// <summary>
    /// Set by Init to the raw appliance type; the menu reads it back as the chosen appliance when
    /// this button is released.
    /// </summary>
    public string m_ApplianceName = string.Empty;
    public Color m_SelectionColor = SELECTED_COLOR;
    #endregion

    #region MVCS Methods
    #region Life Cycle Methods
    protected override void OnDestroy()
    {
        base.OnDestroy();

        m_ApplianceIcon = null;
    }
    #endregion

    #region Methods
    public virtual void Init(string applianceType)
    {
        m_ApplianceName = applianceType;

        if (m_ApplianceIcon != null)
        {
            // The appliance type is used directly as the sprite name, so each appliance type needs
            // a sprite named exactly the same.
            m_ApplianceIcon.SpriteId = m_ApplianceIcon.GetSpriteIdFromName(applianceType);
        }
    }

    public virtual void SetSelected(bool selected)
    {
        if (m_RotationAnimation != null)
        {
            if (selected)
            {
                m_RotationAnimation.Play();
            }
            else
            {
                m_RotationAnimation.Stop();
            }
        }
    }
    #endregion
    #endregion
}
