/*
 * Fades its Image in from fully transparent to opaque over half a second as soon as it wakes. It
 * then returns the game to the title screen and destroys itself on the first pointer press, or
 * after eight seconds if nothing is pressed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickBlockerBG : MonoBehaviour, IPointerDownHandler
{
    public Coroutine m_DestroyTimerWaitThing = null;

    public void Awake()
    {
        Image img = GetComponent<Image>();

        img.enabled = true;
        Color col = img.color;
        col.a = 0.0f;
        img.color = col;
        img.DOFade(1.0f, 0.5f);

        // The handle is kept so a click can stop the timer before the object is destroyed.
        m_DestroyTimerWaitThing = StartCoroutine(DelayTimerDestroy());
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        SCGameMgr.Inst.ShowTitleScreen();

        // Stop the waiting thing, and destroy likely from the click.
        if (m_DestroyTimerWaitThing != null)
        {
            StopCoroutine(m_DestroyTimerWaitThing);
        }
        Destroy(gameObject);
    }

    public IEnumerator DelayTimerDestroy()
    {
        yield return new WaitForSeconds(8.0f);
        // Passing null reuses the click path, so the timeout shows the title screen and destroys
        // the object exactly as a press would.
        OnPointerDown(null);
    }
}
