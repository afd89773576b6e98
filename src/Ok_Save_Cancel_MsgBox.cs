using UnityEngine;

/// <summary>
/// A question with an OK (1) and a cancel button (0) and a "don't ask again" box: OK with the box
/// ticked saves the answer under the player's UID + SaveBossInfo, so the question is skipped later.
/// </summary>
public class Ok_Save_Cancel_MsgBox : MessageBox
{
    public static string SaveBossInfo = "_SaveBossInfo";

    public StringIDLabel m_labelInfo;
    public UICheckbox m_checkSave;

    public void Init(string textId)
    {
        m_labelInfo.stringID = textId;
    }

    void OnOkButton()
    {
        if (m_checkSave.isChecked)
        {
            PlayerPrefs.SetInt(UserData.Instance.Info.UID + SaveBossInfo, 1);
            PlayerPrefs.Save();
        }
        CloseWithResult(1);
    }

    void OnCancelButton()
    {
        CloseWithResult(0);
    }
}
