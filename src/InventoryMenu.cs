/*
 * When the menu starts, fills a grid with one button per owned item, showing the item's sprite and
 * the localized text of its key. Clicking a button plays the default click sound and shows the
 * localized "<key>_Description" text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using PixelCrushers;
using PixelCrushers.DialogueSystem;

public class InventoryMenu : MonoBehaviour
{
    [SerializeField]
    private Button m_ItemButtonPrefab;

    [SerializeField]
    private TextMeshProUGUI m_DescTextField;

    List<Button> m_Buttons;

    [SerializeField]
    private Transform m_GridLayout;

    /// <summary>
    /// Static, so it lasts across closing and reopening the menu. Only the first instance in a run
    /// sends OpenedPurse.
    /// </summary>
    static bool m_HasLoggedEventThisSession = false;

    void Start()
    {
        if(m_Buttons == null)
        {
            // Only trigger analytics once
            if(!m_HasLoggedEventThisSession)
            {
                m_HasLoggedEventThisSession = true;
                SCGameMgr.Inst.LogAnalyticsEvent("OpenedPurse", "");
            }

            m_Buttons = new List<Button>();

            var items = SCGameMgr.Inst.GetAllOwnedItems();

            for (int i = 0; i < items.Count; ++i)
            {
                var item = items[i];
                Button button = GameObject.Instantiate(m_ItemButtonPrefab, m_GridLayout);

                ItemButton btn = button.GetComponent<ItemButton>();

                TextMeshProUGUI text = btn.textfield;
                Image image = btn.image;

                m_Buttons.Add(button);

                // If the prefab has no text field, the item still gets a button, but no sprite,
                // label or click handler.
                if (text)
                {
                    string codeName = item.keyName;

                    image.sprite = item.img;
                    text.text = SCGameMgr.GetLocalizedText(codeName);

                    // Clicks
                    button.onClick.AddListener( () =>
                    {
                        OnHover(codeName);
                    });
                }
            }

        }
    }

    /// <summary>
    /// Runs on click despite its name. For example, a key of "Ring" shows the text for
    /// "Ring_Description".
    /// </summary>
    void OnHover(string itemKey)
    {
        SCAudioMgr.Inst.PlayDefaultClick();
        m_DescTextField.text = SCGameMgr.GetLocalizedText(itemKey + "_Description");
    }
}
