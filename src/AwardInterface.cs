/*
 * Shows the player's accumulated salary rewards: on load it requests the list, spawns one
 * AwardPrefab row per entry under the grid and totals coins, gems and tickets by award type.
 * Claiming sends a second request, and on success adds those totals to the local user data and
 * shows a confirmation box whose callback refreshes the user info from the server and closes the
 * layer. A failed response on either request leaves the user data untouched.
 */
using UnityEngine;
using LitJson;

public class AwardInterface : MonoBehaviour
{
    public UIGrid m_objGrids;
    public GameObject m_objAwardRecordPrefab;
    public UILabel m_labelCount;
    string m_strCash;
    GameObject[] m_objRecords;
    int m_n32Coins = 0;
    int m_n32Gem = 0;
    int m_n32Ticket = 0;
    void OnLoad(UISystem.LoadOperation op)
    {
        // Marks the layer as still loading; OnAckGetAwards ends that with OnLoadOK whatever the
        // result.
        op.bInLoading = true;
        HttpClient.Instance.Request("user.php?do=GetUserSalary", null, OnAckGetAwards);
    }
    //玩家今日的累计签到其加奖励
   void OnAckGetAwards(Response res)
    {
       UISystem.Instance.OnLoadOK(this.gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
        m_objRecords = new GameObject[res.Data["SalaryInfos"].Count];
        for (int i=0; i < res.Data["SalaryInfos"].Count; ++i)
        {

            m_objRecords[i] = Instantiate(m_objAwardRecordPrefab) as GameObject;
            m_objRecords[i].transform.parent = m_objGrids.transform;
            m_objRecords[i].transform.localPosition = new Vector3(0f, 0f, 0f);
            m_objRecords[i].transform.localScale = Vector3.one; 
            // Zero-padded names keep string order equal to list order, e.g. index 7 becomes
            // "00007" and sorts before "00010".
            m_objRecords[i].name = i.ToString("00000");   
           // Type 1 adds to coins, 2 to gems and 3 to tickets; other types are only displayed.
           // int.Parse throws on a non-numeric AwardValue.
           if (res.Data["SalaryInfos"][i]["AwardType"].ToString() == "1")
                {
                    m_n32Coins += int.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());
                }
                else if (res.Data["SalaryInfos"][i]["AwardType"].ToString() == "2")
                {
                    m_n32Gem += int.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());
                }
                else if (res.Data["SalaryInfos"][i]["AwardType"].ToString() == "3")
                {
                    m_n32Ticket += int.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());
                }
            m_objRecords[i].GetComponent<AwardPrefab>().Init(res.Data["SalaryInfos"][i]);
        }
        m_objGrids.Reposition();
        // Shows the entry count out of 100, e.g. 12 entries give "12/100".
        m_labelCount.text = res.Data["SalaryInfos"].Count.ToString() + "/100";

    }

    void OnClickReceive()
    {
        HttpClient.Instance.Request("user.php?do=AwardSalary", null, OnAckReceive);

        UISystem.Instance.ShowLoading(this.gameObject);
    }
    void OnAckReceive(Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (res.NetError || !res.Success)
        {
            return;
        }
        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate (GameObject layer)
        {
            Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
            box.Init("award_success", "dialog_sclose");
            box.SetCallback(click);
        });
        // Updates local values right away; the later RequestUserInfo in click reloads them from
        // the server.
        UserData.Instance.Info.SalaryCount = 0;
        if (m_n32Coins != 0)
        {
            UserData.Instance.Info.Coins += m_n32Coins;
        }
        if (m_n32Gem != 0)
        {
            // The gem total is credited to Cash.
            UserData.Instance.Info.Cash += m_n32Gem;
        }
        if (m_n32Ticket != 0)
        {
            UserData.Instance.Info.Ticket += m_n32Ticket;
        }
    }

    void click(int ret)
    {
        UserData.Instance.RequestUserInfo();
        OnClickBack();
    }
    void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }



}
