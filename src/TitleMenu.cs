using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PixelCrushers;

public class TitleMenu : MonoBehaviour
{
    [SerializeField]
    private Button m_BtnNewGame = null;
    [SerializeField]
    private Button m_BtnContinueGame = null;
    [SerializeField]
    private Button m_BtnQuit = null;
    [SerializeField]
    private Button m_BtnShowOptions = null;
    [SerializeField]
    private Button m_BtnShowCredits = null;
    [SerializeField]
    private Transform m_PopupOptions = null;
    [SerializeField]
    private Transform m_PopupCredits = null;

    private bool FirstCheatsAndTestCode()
    {
        return false;
    }

    void Start()
    {

        m_BtnNewGame.onClick.AddListener(() =>
        {
            SCAudioMgr.Inst.PlayDefaultClick();
            SCGameMgr.Inst.LogAnalyticsEvent("BtnNewGameClicked", "");
            StartGame(true);
        });
        m_BtnContinueGame.onClick.AddListener(() =>
        {
            SCAudioMgr.Inst.PlayDefaultClick();
            SCGameMgr.Inst.LogAnalyticsEvent("BtnContinueClicked", "");
            StartGame(false);
        });
        m_BtnQuit.onClick.AddListener(OnQuit);
        m_BtnShowOptions.onClick.AddListener(OnShowOptions);
        m_BtnShowCredits.onClick.AddListener(OnShowCreditsBtnClick);

        OnHidePopup();

        StartCoroutine(OnSecondFrame());
    }

    public IEnumerator OnSecondFrame()
    {
        yield return 0;      // on second frame

        if (!SaveSystem.HasSavedGameInSlot(0))
        {
            m_BtnContinueGame.gameObject.SetActive(false);
        }
        else
        {
            m_BtnContinueGame.gameObject.SetActive(true);
        }
#if !UNITY_EDITOR
        PixelCrushers.DialogueSystem.Localization.language = "en";
#endif
        if (!FirstCheatsAndTestCode())
        {
            SCAudioMgr.Inst.StartStreamingMusic("MusicRoomFrontPorch");
        }
    }

    public void StartGame(bool isNew = false)
    {
        gameObject.SetActive(false);

        SCGameMgr.Inst.StartGame(isNew);

    }

    public void OnHidePopup()
    {
        m_PopupOptions.gameObject.SetActive(false);

        m_PopupCredits.gameObject.SetActive(false);
    }

    public void OnShowCredits(bool loop = true)
    {
        CreditsScreen creditsScreen = m_PopupCredits.GetComponent<CreditsScreen>();
        if (creditsScreen)
        {
            creditsScreen.m_WantsLoop = loop;
        }

        if (loop)
        {
            SCAudioMgr.Inst.PlayDefaultClick();
        }

        m_PopupCredits.gameObject.SetActive(true);
    }

    public void OnShowCreditsBtnClick()
    {
        OnShowCredits();
    }

    public void OnShowOptions()
    {
        SCAudioMgr.Inst.PlayDefaultClick();
        m_PopupOptions.gameObject.SetActive(true);
    }

    public void OnQuit()
    {
        Application.Quit();
    }


}
