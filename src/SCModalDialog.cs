/*
 * Modal dialog that shows localized text for a tag and destroys itself when its Okay button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SCModalDialog : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_TextField = null;

    [SerializeField]
    private Button m_OkayBtn = null;

    // Start is called before the first frame update
    void Start()
    {
        m_OkayBtn.onClick.AddListener(OnClick);
    }

    public void SetText(string tag)
    {
        // The tag is a localization key; the displayed text comes from its lookup.
        m_TextField.text = SCGameMgr.GetLocalizedText(tag);
    }

    public void OnClick()
    {
        Destroy(gameObject);
    }
}
