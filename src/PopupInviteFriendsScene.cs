/*
 * Collects two names and two mail addresses for a friend invitation and sends them as network
 * request "if". Each change handler copies the current UIInput value into its field. OnSubmitText
 * checks the fields and queues the request with this gameObject as receiver, and OnAnswer and
 * OnAnswerError handle the reply. Success clears all four boxes and plays a sound; a nonzero error
 * byte or a network failure shows a localized message for three seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class PopupInviteFriendsScene : BaseLogic
{
    public UIInput TextBoxYouName;
    public UIInput TextBoxHisName;
    public UIInput TextBoxYouMail;
    public UIInput TextBoxHisMail;

    public UILabel ErrorText;

    private string m_YouName;
    private string m_HisName;
    private string m_YouMail;
    private string m_HisMail;

    /// <summary>
    /// Starting the fields empty lets the length checks in OnSubmitText run before any box has been
    /// edited.
    /// </summary>
    public PopupInviteFriendsScene()
    {
        ACT_SCENE = SceneList.PopupInviteFriends;
        m_YouName = string.Empty;
        m_HisName = string.Empty;
        m_YouMail = string.Empty;
        m_HisMail = string.Empty;
    }

    public void OnChangeYourName()
    {
        m_YouName = UIInput.current.value;
    }

    public void OnChangeHisName()
    {
        m_HisName = UIInput.current.value;
    }

    public void OnChangeYourMail()
    {
        m_YouMail = UIInput.current.value;
    }

    public void OnChangeHisMail()
    {
        m_HisMail = UIInput.current.value;
    }

    public void OnSubmitText()
    {
        if (m_YouMail.Length < 5 || m_YouMail.IndexOf('@') < 0 || m_HisMail.Length < 5 || m_HisMail.IndexOf('@') < 0)
        {
            BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_LaserHitWall);
            return;
        }

        
        Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add("did", CGlobals.GetDeviceID());
            values.Add("ynm", m_YouName);
            values.Add("yma", m_YouMail);
            values.Add("fnm", m_HisName);
            values.Add("fma", m_HisMail);
            values.Add("lng", Localization.Get("LocaLetters"));

        BaseManager<BelvaLioNetworkManager>.Instance.addRequest("if", values, gameObject);
    }

    public void BtnClose()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
    }

    public override void OnAnswer(string action, MemoryStream ms)
    {
        base.OnAnswer(action, ms);

        if (action == "if")
        {
            // The first byte of the reply is an error code: 0 is success, and any other value
            // selects a message key, for example 2 gives "FriendInviteError2".
            byte errorID = CUtils.ReadFromStreamByte(ms);

            if (errorID == 0)
            {
                TextBoxYouName.value = string.Empty;
                TextBoxHisName.value = string.Empty;
                TextBoxYouMail.value = string.Empty;
                TextBoxHisMail.value = string.Empty;

                BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_RoomClear);
            }
            else
            {
                errorRequest("FriendInviteError" + errorID);
            }
        }
    }

    public override void OnAnswerError(string action)
    {
        base.OnAnswerError(action);

        if (action == "if")
        {
            this.errorRequest("NetworkError");
        }
    }

    private void errorRequest(string localizationKey)
    {
        ActivateMe();
        ErrorText.gameObject.SetActive(true);

        // The message is hidden three seconds later, whichever path raised it.
        BaseManager<TimeManager>.Instance.addTimedCall(hideErrorText, 3f);

        ErrorText.text = Localization.Get(localizationKey);
        BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_LaserHitWall);
    }

    private void hideErrorText()
    {
        // Unity's overloaded null test is also true for a destroyed label, so a timer that fires
        // after the popup is gone does nothing.
        if (ErrorText != null)
        {
            ErrorText.gameObject.SetActive(false);
        }
    }
}
