/*
 * Flies an item icon from a screen position to a fixed target point while shrinking it, then
 * destroys the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using DG.Tweening;

public class ItemFromConversation : MonoBehaviour
{
    // itemname is the key name of the item
    public void Init(string itemname, float startPosX = 100, float startPosY = 200)
    {
        Image img = GetComponent<Image>();

        var items = SCGameMgr.Inst.GetAllItems();

        // Uses the first item whose key matches. If none matches, the image keeps its current
        // sprite.
        for(int i=0;i<items.Count;i++)
        {
            var item = items[i];

            if (item.keyName == itemname)
            {              
                img.sprite = item.img;
                break;
            }
        }

        // Position
        RectTransform rt = GetComponent<RectTransform>();
        rt.position = new Vector3(startPosX, startPosY, 0);

        // Tween Position and scale
        Vector2 viewportPosition = RectTransformUtility.WorldToScreenPoint(null, transform.position);
        Vector2 phonePos = new Vector2(1716, 1023);
        // The duration grows with distance. From the default start (100, 200) the target is about
        // 1813 pixels away, which gives about 3 seconds.
        float timeDt = Vector2.Distance(phonePos, viewportPosition) / 600.0f; // 1 second per 600 pixels

        // Scale and move use the same duration, so the icon reaches 0.2 scale as it arrives.
        transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), timeDt);

        transform.DOMove(new Vector3(phonePos.x, phonePos.y, 0), timeDt).OnComplete(OnMoveTweenComplete);
    }


    void OnMoveTweenComplete()
    {
        GameObject.Destroy(gameObject);
    }
}
