/*
 * Thief list screen. OnLoad keeps the load open and asks UserData to request thieves. OnGetThieves
 * rebuilds the grid from UserData.Instance.Thieves, keeps or defaults the selection, restarts the
 * cooldown countdown and ends loading, or leaves the screen on error. m_strSelectThief links
 * selection (OnClickThieve), fighting (OnFight opens a battle for that thief) and the rows'
 * highlights. OnBattleResult applies coins, experience and level changes, and on a win queues card
 * and card-chip bonuses.
 */
using UnityEngine;

public class ThieveList : MonoBehaviour
{
    public GameObject m_objThieveElement;
    public UIGrid m_Thieveparent;
    public TimeCountdown m_labelCDTime;


    /// <summary>
    /// Null or empty means no selection. The value persists across refreshes, so the same thief
    /// stays highlighted.
    /// </summary>
    string m_strSelectThief;

    void OnLoad(UISystem.LoadOperation op)
    {
        // The load stays in progress until OnGetThieves calls OnLoadOK, which it does on both the
        // error path and the success path.
        op.bInLoading = true;

        NetSGetThieves();
    }

    void NetSGetThieves()
    {        
        UserData.Instance.RequestThieves();
    }

    void OnGetThieves(Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // Destroy takes effect later, so DetachChildren takes the old rows out of the grid at
        // once, before the new rows are added and repositioned.
        for (int i = 0; i < m_Thieveparent.transform.childCount; i++)
        {
            Destroy(m_Thieveparent.transform.GetChild(i).gameObject);
        }
        m_Thieveparent.transform.DetachChildren();

        for (int i = 0; i < UserData.Instance.Thieves.Count; i++)
        {
            Thief t = UserData.Instance.Thieves.Get(i);
            
            GameObject go = Instantiate(m_objThieveElement) as GameObject;
            go.transform.parent = m_Thieveparent.transform;
            go.transform.localPosition = new Vector3(0f, 0f, -1f);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
                
            go.name = "Thieve_" + i;

            ThieveElement et = go.GetComponent<ThieveElement>();
            // The first thief becomes the selection only when nothing was selected before.
            if(i == 0 && string.IsNullOrEmpty(m_strSelectThief))
            {
                m_strSelectThief = t.ID;
            }
            et.setThief(t, t.ID.Equals(m_strSelectThief));
        }
        m_Thieveparent.repositionNow = true;

        // The server's Countdown value restarts the cooldown timer.
        int cdtime = int.Parse(ret.Data["Countdown"].ToString());
        m_labelCDTime.setTime(cdtime);

        UISystem.Instance.OnLoadOK(gameObject);
    }

    void OnBuyTime()
    {
        // Sends the timer's remaining NowTime with the purchase; OnBuyThievesTime zeroes the timer
        // once the purchase succeeds.
        UserData.Instance.RequestBuyTime( UserData.ECoolTimeType.ThievesTime, m_labelCDTime.NowTime );
    }

    void OnBuyThievesTime(Response ret)
    {
        if(ret.Success)
        {
            m_labelCDTime.setTime(0);
        }
    }

    void OnFight()
    {
        if (string.IsNullOrEmpty(m_strSelectThief))
            return;
        NetSThievesFight();
    }

    void NetSThievesFight()
    {

        UISystem.Instance.CreateLayer("Battle/BattleGround", (layer) =>
        {
            BattleGround bg = layer.GetComponent<BattleGround>();
            bg.StartThiefBattle(m_strSelectThief, OnBattleResult );
        });
    }

    /// <summary>
    /// A null result is ignored. Coins are added, while experience values are replaced, and a
    /// NextExp of "MAX" is stored as -1. A level different from the local one triggers a user-info
    /// request. On a win, each award card ID that CardDataBase knows is queued as
    /// "Card_&lt;id&gt;", and each chip as "CardChip_&lt;id&gt;_1"; for example, card "101" becomes
    /// "Card_101". The queue is then shown.
    /// </summary>
    void OnBattleResult(bool bWin, LitJson.JsonData result)
    {
        if (result == null)
            return;

        if (result.Contains("Award") && result["Award"].Contains("Coins"))
            UserData.Instance.Info.Coins += int.Parse(result["Award"]["Coins"].ToString());
        if (result.Contains("User"))
        {
            UserData.Instance.Info.Exp = int.Parse(result["User"]["Exp"].ToString());
            UserData.Instance.Info.PrevExp = int.Parse(result["User"]["PrevExp"].ToString());
            if (result["User"]["NextExp"].ToString() == "MAX")
                UserData.Instance.Info.NextExp = -1;
            else
                UserData.Instance.Info.NextExp = int.Parse(result["User"]["NextExp"].ToString());
            if (UserData.Instance.Info.Level != int.Parse(result["User"]["Level"].ToString()))
                UserData.Instance.RequestUserInfo();
        }
        if (bWin)
        {
            if (result.Contains("AwardCards"))
            {
                for (int i = 0; i < result["AwardCards"].Count; ++i)
                {
                    CardInfo cinfo = Singleton<CardDataBase>.Instance.GetCardForID(result["AwardCards"][i].ToString());
                    if (cinfo != null)
                    {
                        string strShowInfo = "Card_" + result["AwardCards"][i].ToString();
                        BonusShow.AddBonus(strShowInfo);
                    }
                }
            }
            if (result.Contains("AwardCardChips"))
            {
                for (int i = 0; i < result["AwardCardChips"].Count; ++i)
                {
                    BonusShow.AddBonus("CardChip_" + result["AwardCardChips"][i] + "_1");
                }
            }
            BonusShow.Show(null);
        }
    }

    /// <summary>
    /// The response comes back through OnGetThieves, which ends the loading state shown here.
    /// </summary>
    void OnRefresh()
    {
        UISystem.Instance.ShowLoading(gameObject);
        NetSGetThieves();
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// A click on the thief already selected changes nothing. Otherwise the old ID is broadcast to
    /// every descendant row so that row drops its highlight, and then the new ID is stored.
    /// </summary>
    void OnClickThieve(string id)
    {
        if(id.Equals(m_strSelectThief))
        {
           
            return;
        }
        if(!string.IsNullOrEmpty(m_strSelectThief))
        {
            transform.BroadcastMessage("OnCancelSelect",m_strSelectThief, SendMessageOptions.RequireReceiver);
        }
        m_strSelectThief = id;
    }


}
