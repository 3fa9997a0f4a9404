/*
 * Holds the picture and the name, time and message text fields for one message entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class SingleTxtMsg : MonoBehaviour
{
    public Image m_Pic = null;
    public TextMeshProUGUI m_NameField = null;
    public TextMeshProUGUI m_TimeField = null;
    public TextMeshProUGUI m_MessageField = null;
}
