/*
 * One-shot climax effect. TriggerShake starts a 1.8 second countdown that Update uses to shake the
 * element with fading strength. It also tweens a boom object in and out and plays three timed
 * sounds. Once the countdown reaches zero, Update snaps the element back and destroys it. Since
 * the countdown starts at zero, TriggerShake must run before the first Update after enabling, or
 * the object is destroyed at once.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class ClimaxAnimScript : MonoBehaviour
{
    public const float ANIM_TIME_IN_SEC = 1.8f;
    public const float BOOM_TIME = 0.72f;
    public const float WAIT_START_TIME = 0.3f;
    public const float HOLD_BIG_TIME = 0.6f;
    public const float BOOM_SHRINK_TIME = 0.2f;

    //Shake
    private float m_ShakeDuration;
    public float m_ShakeAmount = 50f;
    private int m_Counter;
    private Vector3 m_InitialPosition;
	
	[SerializeField]
	private GameObject m_Boom;
	private RectTransform m_RectTransform;
	
	
	void OnEnable()
	{
		m_RectTransform = GetComponent<RectTransform>();
    	// The position is taken as a screen point with no camera, and every shake offset is
    	// applied relative to it.
    	m_InitialPosition = RectTransformUtility.WorldToScreenPoint(null, m_RectTransform.position);
    }

    void Update()
    {
        if (m_ShakeDuration > 0)
        {
            m_Counter++;
            if (m_Counter % 3 == 0)
            {
                Vector3 shakeVector = Random.insideUnitSphere;
                // The strength eases out quadratically. With 0.9 seconds left, progress is 0.5,
                // strength is 0.75, and shakePower is Lerp(50, 0, 0.75) = 12.5.
                float progressPercentage = 1 - (m_ShakeDuration / ANIM_TIME_IN_SEC);
                float strength = (progressPercentage) * (2 - progressPercentage);


                float shakePower = Mathf.Lerp(m_ShakeAmount, 0f, strength);
                shakeVector *= shakePower;

                m_RectTransform.position = m_InitialPosition + shakeVector;
            }

            m_ShakeDuration -= Time.deltaTime;
        }
        else
        {
            m_ShakeDuration = 0;
            m_RectTransform.position = m_InitialPosition;
            OnAnimNearEndEvent();
        }
    }


    public void TriggerShake()
    {
        m_ShakeDuration = ANIM_TIME_IN_SEC;
		m_Boom.transform.localScale = new Vector3(0,0);
		Sequence sequence = DOTween.Sequence ();
		// The boom waits 0.3 seconds and grows to full size over 0.36 seconds. The second sequence
		// shrinks it over 0.2 seconds starting at 1.26 seconds, so it is gone by 1.46 seconds.
		sequence.AppendInterval (WAIT_START_TIME).Append (m_Boom.transform.DOScale (1, 0.36f));
		Sequence sequence2 = DOTween.Sequence ();
		sequence2.AppendInterval (1.26f).Append (m_Boom.transform.DOScale (0, BOOM_SHRINK_TIME));
		
		StartCoroutine(EndingSounds());
    }


	public void OnAnimNearEndEvent()
	{
		// DOTween.Clear kills every tween in the game, not only this object's.
		DOTween.Clear (false);
		Destroy(gameObject);
	}


	/// <summary>
	/// The sounds land at about 0.01, 0.31 and 1.11 seconds after the trigger.
	/// </summary>
	IEnumerator EndingSounds()
	{
		yield return new WaitForSeconds(0.01f);
		PlaySoundByName("ReloadSound");
		
		yield return new WaitForSeconds(WAIT_START_TIME);
		PlaySoundByName("Explode2");
		
		yield return new WaitForSeconds(BOOM_SHRINK_TIME+HOLD_BIG_TIME);
		PlaySoundByName("Explode1");
	}
	
	public void PlaySoundByName(string SoundName)
	{
		SCAudioMgr.Inst.PlaySoundByName(SoundName);
	}
}
