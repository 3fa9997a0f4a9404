/*
 * Holds an item button's label and icon so InventoryMenu can fill them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemButton : MonoBehaviour
{
    public TextMeshProUGUI textfield;
    public Image image;
}
