/*
 * Confirmation dialog for leaving the legion. Start picks the text: a leader gets a separate tip
 * and waits through a five-second countdown before the confirm button appears, while other members
 * see it at once. Save posts the exit request and shows loading on the tab control that Init
 * stored, so Init must run before save. On success it refreshes legion data, switches the legion
 * tab to the list and its create button, re-enables the list's buttons and closes.
 */
using UnityEngine;
using System.Collections;

public class MemberExitInterface : MonoBehaviour
{
    GameObject m_objMyLegionInterface;
    GameObject m_objTabControl;

    public GameObject ClimeButton;
    public StringIDLabel UpInfo;
    public StringIDLabel lefttime;
    public void Init(GameObject parent, GameObject control)
    {
        m_objMyLegionInterface = parent;
        m_objTabControl = control;
    }//end void Init

    IEnumerator LeftCount()
    {
        // Shows 5, 4, 3, 2, 1, one per second, before the button is enabled.
        int i = 5;
        while (i > 0)
        {
            lefttime.stringID = "解散军团提示$0";
            // The count fills placeholder $0, padded with a space on each side.
            string[] str = new string[1] { " "+i+" " };
            lefttime.Format(str);
            yield return new WaitForSeconds(1);
            i--;
        }
        ClimeButton.SetActive(true);
        lefttime.gameObject.SetActive(false);
    }

    void Start() 
    {
        if (UserData.Instance.Legion.Duty == (int)LegionDuty.LEADER)
        {
            UpInfo.stringID = "LegionHeadExitTip";
            ClimeButton.SetActive(false);
            lefttime.gameObject.SetActive(true);
            StartCoroutine(LeftCount());
        }
        else
        {
            ClimeButton.SetActive(true);
            lefttime.gameObject.SetActive(false);
            UpInfo.stringID = "exitLegionTip";
        }
    }//end void Start

    void OnClickSave()
    {
        HttpClient.Instance.Request("legion.php?do=Exit", null, OnAckEmblem);
        UISystem.Instance.ShowLoading(m_objTabControl);
    }//end void OnClickSave

    void OnAckEmblem(Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);
        if (res.NetError || !res.Success)
        {
            return;
        }

        UserData.Instance.RequestLegion();
        // Looks objects up by name, so "LegionTab" and "legionListInterface(Clone)" must exist in
        // the scene at this point.
        LegionTabControl script = GameObject.Find("LegionTab").GetComponent<LegionTabControl>();
        script.OnList();

        // After leaving, only the create button stays on among these tab buttons.
        script.m_objLegionCreatButton.SetActive(true);
        script.m_objMyLegionButton.SetActive(false);
        script.m_objLegionMemberButton.SetActive(false);
        script.m_objApplyButton.SetActive(false);
        script.m_objTechButton.SetActive(false);

        LegionListInterface list = GameObject.Find("legionListInterface(Clone)").GetComponent<LegionListInterface>();
        list.ActiveButton();

        OnClickBack();
    }//end void OnAckEmblem

    void OnClickBack()
    {
        Destroy(gameObject);
    }//end void OnClickBack
}
