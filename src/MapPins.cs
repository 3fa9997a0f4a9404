/*
 * Map overlay with one static pin per room index. Shown alone, it displays the current room's pin.
 * When HUDMenu calls ChangeRoomAnim right after creating it, Start later finds the moving pin
 * active and shows the phone frame instead. After the 1.25 second move, the pin and the background
 * fade out and the object destroys itself. A press during the animation destroys it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MapPins : MonoBehaviour, IPointerDownHandler
{
    public GameObject m_PinToAnimate;
    /// <summary>
    /// Indexed directly by room index, so every room index used must be less than the array length.
    /// </summary>
    public GameObject[] m_StaticPins = new GameObject[11];

    public Image m_BGImage;
    public Sprite m_PhoneFrameSrc;

    bool m_FadeAfterLerp = true;

    public void Start()
    {
        if(!m_PinToAnimate.activeInHierarchy)
        {
            m_BGImage.enabled = false;
            m_StaticPins[RoomManager.Inst.GetCurrRoomIndex()].SetActive(true);
        }
        else
        {
            m_BGImage.enabled = true;

            m_BGImage.sprite = m_PhoneFrameSrc;
        }
    }

    public void ChangeRoomAnim(int oldRoomIndex, int newRoomIndex)
    {
        m_StaticPins[newRoomIndex].SetActive(false);

        m_PinToAnimate.SetActive(true);

        Vector3 startPos = m_StaticPins[oldRoomIndex].transform.position;
        Vector3 destPos = m_StaticPins[newRoomIndex].transform.position;

        float dt = 1.25f;

        m_PinToAnimate.transform.position = startPos;
        m_PinToAnimate.transform.rotation = m_StaticPins[oldRoomIndex].transform.rotation;

        m_PinToAnimate.transform.DORotate(m_StaticPins[newRoomIndex].transform.rotation.eulerAngles, dt);

        m_PinToAnimate.transform.DOMove(destPos, dt).OnComplete(OnMoveTweenComplete);      
    }

    void OnMoveTweenComplete()
    {
        float dt = 0.75f;

        if(m_FadeAfterLerp)
        {
            // The pin's fade ends 0.05 seconds before the background's 0.75 second fade, and the
            // object is destroyed when the background fade finishes.
            m_PinToAnimate.GetComponent<Image>().DOFade(0, dt-0.05f);

            GetComponent<Image>().DOFade(0, dt).OnComplete(OnFadeTweenComplete);
        }
    }

    void OnFadeTweenComplete()
    {
        GameObject.Destroy(gameObject);
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if(m_PinToAnimate.activeInHierarchy)
        {
            // Cleared first so that completing the move starts no fade.
            m_FadeAfterLerp = false;
            m_PinToAnimate.transform.DOComplete();

            OnFadeTweenComplete();
        }
    }
}
