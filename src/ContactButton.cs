/*
 * Holds Inspector-assigned references to a notification pip object and its count label.
 */
using TMPro;
using UnityEngine;

public class ContactButton : MonoBehaviour
{
    [SerializeField]
    public GameObject m_HUDNotificationPip;
    [SerializeField]
    public TMP_Text m_LblNumNotifications;
}
