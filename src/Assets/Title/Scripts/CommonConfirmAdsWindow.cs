/*
 * Confirmation dialog that refills stamina after the player watches an ad. Start creates the
 * window, swaps its text when stamina is above zero, and disables OK when ads are not ready or not
 * supported. On OK, mobile platforms show an ad whose callback sets m_State to 0 only when the ad
 * finished; other platforms set 0 directly. Update then refills all stamina, saves, and replaces
 * the dialog with an OK window. Cancel, or OK in that window, destroys the whole object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class CommonConfirmAdsWindow : MonoBehaviour
{
    public GameObject prefUIConfirmWindow;
    public GameObject prefUIOKWindow;
    private UISetupObject m_UIConfirmWindow;
    private UISetupObject m_UIOKWindow;
    /// <summary>
    /// -1 idle, 0 reward requested, 1 granting.
    /// </summary>
    private int m_State = -1;

    private void Start()
    {
        m_UIConfirmWindow = Util.Instantiate(prefUIConfirmWindow, transform).GetComponent<UISetupObject>();
        m_UIConfirmWindow.SetOnClickButton(OnClick);

        SaveData save = SaveDataManager.GetSaveData();
        if (save.GetStamina() > 0)
        {
            m_UIConfirmWindow.Find("window/text/text001").GetComponent<Text>().text = TextManager.GetText(TextTag.COMMON_CONFIRM_ADS_TITLE2);
            m_UIConfirmWindow.Find("window/text/text002").GetComponent<Text>().text = TextManager.GetText(TextTag.COMMON_CONFIRM_ADS2);
        }

        if (!Advertisement.IsReady() || !Advertisement.isSupported)
        {
            m_UIConfirmWindow.Find("window/ok_btn").GetComponent<Button>().interactable = false;
        }
    }

    private void Update()
    {
        if (m_State < 0)
        {
            return;
        }

        // State 0 becomes 1 and the following check runs in the same Update, so the reward is
        // granted on that frame.
        if (m_State == 0)
        {
            m_State = 1;
        }

        if( m_State == 1 )
        {
            SaveData save = SaveDataManager.GetSaveData();
            save.RecoverStaminaAll();
            // Saves immediately so the refill persists.
            SaveDataManager.Save();

            m_UIOKWindow = Util.Instantiate(prefUIOKWindow, transform).GetComponent<UISetupObject>();
            m_UIOKWindow.SetOnClickButton(OnClickOK);

            Destroy(m_UIConfirmWindow.gameObject);
            // Returning to -1 makes sure the reward is granted only once.
            m_State = -1;
        }
    }

    private void OnGUI()
    {
    }

    void OnClick(String value)
    {
        if(value == "ok")
        {
            SoundManager.PlaySE("SE_COMMON_DECIDE");
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer ) {

                // If no ad is ready, the click does nothing and the dialog stays open.
                if( Advertisement.IsReady() )
                {
                    ShowOptions opt = new ShowOptions();
                    opt.resultCallback = ShowCallback;
                    Advertisement.Show(null, opt);
                }
            }
            else
            {
                m_State = 0;
            }
        }
        else
        {
            SoundManager.PlaySE("SE_COMMON_CANCEL");
            Destroy(gameObject);
        }
    }

    void OnClickOK(String value)
    {
        SoundManager.PlaySE("SE_COMMON_DECIDE");
        Destroy(gameObject);
    }

    void ShowCallback(ShowResult res)
    {
        // Failed and Skipped leave the state idle, so no stamina is granted.
        if(res == ShowResult.Failed )
        {
            m_State = -1;
        }
        else if (res == ShowResult.Skipped)
        {
            m_State = -1;
        }
        else if (res == ShowResult.Finished)
        {
            m_State = 0;
        }
    }
}
