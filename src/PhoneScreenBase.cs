/*
 * Base for phone screens, with empty Init and ShowScreen hooks. PhoneMenu sets the parent link
 * before calling Init.
 */
using UnityEngine;

public class PhoneScreenBase : MonoBehaviour
{
    [SerializeField]
    protected bool m_WantsBackButton = false;
    [HideInInspector]
    public PhoneMenu m_ParentPhoneMenu = null;

    public bool GetWantsBackButtonShown()
    {
        return m_WantsBackButton;
    }

    public virtual void OnBackClicked()
    {
        // Unity's bool check skips the call when no menu is linked or it was destroyed.
        if (m_ParentPhoneMenu)
        {
            m_ParentPhoneMenu.OnHomeClicked();
        }
    }

    public virtual void ShowScreen()
    {

    }

    public virtual void Init()
    {

    }
}
