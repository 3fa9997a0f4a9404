/*
 * Phone UI controller with a home panel and a set of screens, each opened by the button at the
 * same array index. Start first shows the home view. It then links each screen to this menu, runs
 * its Init and wires its button. Opening a screen hides everything else, records it as active,
 * calls its ShowScreen and shows the back button. Back and home both end up in the same hide-all
 * routine.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhoneMenu : MonoBehaviour
{
    [SerializeField]
    private PhoneScreenBase[] m_Panels = null;

    [SerializeField]
    private Button[] m_Buttons = null;
    [SerializeField]
    private GameObject m_HomePanel = null;
    [SerializeField]
    private Button m_HomeButton = null;
    [SerializeField]
    private Button m_BackButton = null;
    [SerializeField]
    private GameObject m_BackgroundPhoto = null;

    private PhoneScreenBase m_ActivePanel = null;

    void Start()
    {
        // Runs before the panels are linked; the index of -1 matches no panel, so none of them is
        // shown.
        OnHomeClicked();
        m_HomeButton.onClick.AddListener(OnHomeClicked);
        m_BackButton.onClick.AddListener(OnBackClicked);

        for (int i = 0; i < m_Panels.Length; ++i)
        {
            // Each listener gets its own copy of the index, because a lambda capturing i would see
            // its final value, m_Panels.Length.
            int lambdaCaptureVarI = i;
            m_Panels[i].m_ParentPhoneMenu = this;
            m_Panels[i].Init();

            m_Buttons[i].onClick.AddListener(() =>
            {
                DeactiveateAllPanels(lambdaCaptureVarI);
            });
        }
    }
    private void DeactiveateAllPanels(int exceptIndex = -1)
    {
        // Cleared first so that when no index matches, back clicks find no active panel and do
        // nothing.
        m_ActivePanel = null;
        m_BackgroundPhoto.SetActive(false);
        m_HomePanel.SetActive(false);
        SetBackButtonVisible(false);
        for (int i = 0; i < m_Panels.Length; ++i)
        {
            // Only the panel whose index equals exceptIndex stays active, and the back button is
            // shown for it.
            m_Panels[i].gameObject.SetActive(exceptIndex == i);
            if (exceptIndex == i)
            {
                m_ActivePanel = m_Panels[i];
                m_ActivePanel.ShowScreen();
                SetBackButtonVisible(true);
            }
        }
    }
    public void SetBackButtonVisible(bool isEnabled)
    {
        m_BackButton.gameObject.SetActive(isEnabled);
    }      

    public void OnHomeClicked()
    {
        // With the default index of -1 every panel is hidden before the home panel and background
        // photo are turned on.
        DeactiveateAllPanels();
        m_BackgroundPhoto.SetActive(true);
        m_HomePanel.SetActive(true);
    }
    private void OnBackClicked()
    {
        // Hands the back press to the open screen; the base screen's handler returns to home.
        if (m_ActivePanel != null)
        {
            m_ActivePanel.OnBackClicked();
        }
    }
}
