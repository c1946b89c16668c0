/*
 * Gel step that also reads the nickname of an earlier step; that step's chosen eyes are shown in
 * this step's tray.
 */
using System.Security;

public class MivilinGelRecipeStep : GelRecipeStep
{
    protected const string ADD_EYES_TO_ANCHOR_NICKNAME_ATTRIBUTE_KEY = "addEyesToAnchorNickName";

    protected string m_AddEyesToAnchorNickName;

    public string AddEyesToAnchorNickName
    {
        get { return m_AddEyesToAnchorNickName; }
    }

    public MivilinGelRecipeStep(SecurityElement child) : base(child) { }

    protected override void LoadStep(SecurityElement child)
    {
        base.LoadStep(child);

        if (child.Attributes != null &&
            child.Attributes.ContainsKey(ADD_EYES_TO_ANCHOR_NICKNAME_ATTRIBUTE_KEY))
        {
            // Stays null when the attribute is absent.
            m_AddEyesToAnchorNickName = child.Attribute(ADD_EYES_TO_ANCHOR_NICKNAME_ATTRIBUTE_KEY);
        }
    }
}
