/*
 * Scrolls the credits upward at 100 units per second, starting from y = -700. Once the content
 * passes y = 2300, about 30 seconds later, it calls the owning TitleMenu's OnHidePopup. Enabling
 * the object again puts the content back at its start position.
 */
using UnityEngine;

public class CreditsScreen : MonoBehaviour
{
    public RectTransform m_Content;

    public bool m_WantsLoop = true;

    public TitleMenu Parent;

    static int STARTING_Y = -700;
    static int CONTENT_HEIGHT = 2300;

    Vector2 m_StartPos;

    // Start is called before the first frame update
    public void Start()
    {
        m_StartPos = m_Content.localPosition;
        m_StartPos.y = STARTING_Y;
       
        m_Content.localPosition = m_StartPos;
    }

    public void OnEnable()
    {
        StartScroll();
    }

    public void OnDisable()
    {
    }

    public void StartScroll()
    {
        m_Content.localPosition = m_StartPos;
    }

    public void Update()
    {
        float dy = 100 * Time.deltaTime;
        Vector3 new_pos = m_Content.localPosition;
        new_pos.y += dy;
        m_Content.localPosition = new_pos;

        // m_WantsLoop is cleared before the completion call, so reaching the end takes the Parent
        // branch instead of restarting.
        if (new_pos.y > CONTENT_HEIGHT)
        {
            m_WantsLoop = false;
            OnMoveTweenComplete();
        }
    }

    void OnMoveTweenComplete()
    {
        // Restart the scroll if credits are still active and looping
        if (gameObject.activeInHierarchy && m_WantsLoop)
        {
            StartScroll();
        }
        else if (Parent)
        {
            Parent.OnHidePopup();
        }

    }

}
