/*
 * Holds an Inspector-assigned text label for a letter heading.
 */
using TMPro;
using UnityEngine;

public class ContactHeaderSpacer : MonoBehaviour
{
    [SerializeField]
    public TMP_Text m_LetterLabel;
}
