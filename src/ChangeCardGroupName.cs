/*
 * Lets the player rename the default card group. Init fills the labels with localized text, shows
 * the stored name, and caps the input length by client language. Confirm saves the new name in
 * PlayerPrefs under the key from UserData.Instance.Info.DefaultGroup, then reads it back. On
 * success it broadcasts "UICardGroupChangeName" and closes; otherwise it restores the old name and
 * shows a failure box. Cancel just destroys the dialog.
 */
using UnityEngine;

public class ChangeCardGroupName : MonoBehaviour {
    public UILabel oldName;
    public UILabel Info;
    public UIInput newNameInput;


    private static UISystem.OnLayerCreate so;

    // Use this for initialization
    public void Init () {
        Info.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("EditCardGroupNameInfo");
	    oldName.text = string.Empty;
        newNameInput.text = string.Empty;
        oldName.text=Singleton<LanguageSystem>.Instance.IDTable.GetUIString("DefaultCardGroupName");
        // The same PlayerPrefs key is written in OnClickConfirm; if it is missing, the localized
        // default name set just above stays shown.
        if (PlayerPrefs.HasKey(UserData.Instance.Info.DefaultGroup))
        {
            oldName.text = PlayerPrefs.GetString(UserData.Instance.Info.DefaultGroup);
        }
        // The input is capped at 12 characters when the client language is "EN" and at 28 for
        // every other language.
        if (GameClient.Instance.m_strLanguage == "EN")
        {
            newNameInput.maxChars = 12;
        }
        else
        {
            newNameInput.maxChars = 28;
        }
	}
	
	private void OnClickCancel()
	{
		Destroy(gameObject);
	}

    private void OnClickConfirm()
    {
        // An empty input does nothing, and the dialog stays open.
        if (newNameInput.text != string.Empty)
        {
            string newName = newNameInput.text;
            PlayerPrefs.SetString(UserData.Instance.Info.DefaultGroup, newName);
            Debug.Log("vcvcvcvcvcvcvcvcvcvc:" + newName);
            Debug.Log("vcvcvcvcvc" + PlayerPrefs.GetString(UserData.Instance.Info.DefaultGroup));
            // An empty stored value counts as failure: the previous label text is written back and
            // the dialog stays open behind the message box.
            if (PlayerPrefs.GetString(UserData.Instance.Info.DefaultGroup) == string.Empty)
            {
                PlayerPrefs.SetString(UserData.Instance.Info.DefaultGroup, oldName.text);
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                {
                    Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                    msg.Init("ChangeCardGroupNameFail", "dialog_sclose");
                });
            }
            else {
                UISystem.Instance.BroadcastMessage("UICardGroupChangeName");
                Destroy(gameObject);
            }
        }
    }
}
