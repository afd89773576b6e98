using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// What the client knows of the logged-in player. Each Request* method sends its request, fills
/// its part from a successful reply and then hands the reply, failed or not, to the open layers
/// as the message OnGetXxx(Response). A part stays null until its first successful reply.
/// </summary>
public class UserData
{
    static UserData s_Instance;

    public static UserData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new UserData();
            }
            return s_Instance;
        }
    }

    public UserInfo m_pobjUserInfo;
    UserCards m_pobjCards;
    UserRunes m_pobjRunes;
    UserCardGroups m_pobjCardGroup;
    // Raised by Clear, so replies and timers of a former session change nothing.
    int m_n32Session;
    bool m_bRefreshingUserInfo;

    public UserInfo Info
    {
        get { return m_pobjUserInfo; }
    }

    public UserCards Cards
    {
        get { return m_pobjCards; }
    }

    public UserRunes Runes
    {
        get { return m_pobjRunes; }
    }

    public UserCardGroups CardGroup
    {
        get { return m_pobjCardGroup; }
    }

    public UserStages Stages { get; private set; }
    public UserLegion Legion { get; set; }
    public UserLegions Legions { get; private set; }
    public UserThieves Thieves { get; private set; }

    // The user card ids of the locked cards (key and value alike).
    public Dictionary<string, string> cardLockList = new Dictionary<string, string>();

    // 1 in a country-war battle (Fighter swaps the sides), else 0.
    public int BattleType { get; set; }
    public bool InBattle { get; set; }
    public bool GuideFinish { get; set; }
    public bool GuideBuild11Start { get; set; }
    // 1 on entering the strengthen screens, 2 once the material list has been shown.
    public int FirstTime { get; set; }
    // 1 after a deck slot was bought: the deck list is rebuilt once.
    public int BuyNewCard { get; set; }
    // The "too many cards" prompt has been shown.
    public bool ShowMuchCardInfo { get; set; }
    public bool ShowReport { get; set; }
    public int ShowVipDetailInRecharge { get; set; }
    // The currency of the last shop purchase: 1 coins, 2 cash, 3 tickets.
    public int ShopBuyType { get; set; }
    public bool logOut { get; set; }
    // The map the map screen opened on (0 when the saved one is unknown); -1 once a stage panel closes.
    public int currentStageId { get; set; }

    // The cooldowns a player can buy off; the reply goes to the layers as OnBuy<type> (OnBuyThievesTime).
    public enum ECoolTimeType
    {
        ThievesTime = 1,
    }

    /// <summary>
    /// Forgets the player (logout, or before another account logs in) and stops the periodic
    /// user-info refresh.
    /// </summary>
    public void Clear()
    {
        m_n32Session++;
        m_bRefreshingUserInfo = false;
        m_pobjUserInfo = null;
        m_pobjCards = null;
        m_pobjRunes = null;
        m_pobjCardGroup = null;
        Stages = null;
        Legion = null;
        Legions = null;
        Thieves = null;
        cardLockList.Clear();
        BattleType = 0;
        InBattle = false;
        logOut = true;
    }

    // After a strengthening: exp is the new cumulative value.
    public void UpdateCard(string userCardId, int level, int exp)
    {
        if (m_pobjCards != null)
        {
            UserCardInfo card = m_pobjCards.GetUserCardInfo(userCardId);
            if (card != null)
            {
                card.Level = level;
                card.Exp = exp;
            }
        }
        if (m_pobjCardGroup != null)
        {
            m_pobjCardGroup.UpdateCard(userCardId, level, exp);
        }
    }

    public void UpdateRune(string userRuneId, int level, int exp)
    {
        if (m_pobjRunes != null)
        {
            UserRuneInfo rune = m_pobjRunes.GetUserRuneInfo(userRuneId);
            if (rune != null)
            {
                rune.Level = level;
                rune.Exp = exp;
            }
        }
        if (m_pobjCardGroup != null)
        {
            m_pobjCardGroup.UpdateRune(userRuneId, level, exp);
        }
    }

    // Downloaded images by file name (store goods, recharge banner).
    public Dictionary<string, UnityEngine.Texture2D> m_dicTextures = new Dictionary<string, UnityEngine.Texture2D>();

    public void AddTexture(string name, UnityEngine.Texture2D tex)
    {
        m_dicTextures[name] = tex;
    }

    public void RequestUserInfo()
    {
        int session = m_n32Session;
        HttpClient.Instance.Request("user.php?do=GetUserinfo", null, delegate(Response ret)
        {
            if (ret.Success && session == m_n32Session)
            {
                if (m_pobjUserInfo == null)
                {
                    m_pobjUserInfo = new UserInfo(ret.Data);
                }
                else
                {
                    m_pobjUserInfo.Update(ret.Data);
                }
            }
            UISystem.Instance.BroadcastMessage("OnGetUserInfo", ret);
        });
    }

    /// <summary>
    /// Refreshes the user info every Common.m_UpdateUserInfoTime seconds until Clear or logout.
    /// Calls while the refresh runs change nothing.
    /// </summary>
    public void StartRequestUserInfo()
    {
        if (m_bRefreshingUserInfo)
        {
            return;
        }
        m_bRefreshingUserInfo = true;
        ScheduleUserInfo(m_n32Session);
    }

    void ScheduleUserInfo(int session)
    {
        GameClient.Instance.NextTick(() =>
        {
            if (session != m_n32Session || !m_bRefreshingUserInfo)
            {
                return;
            }
            if (logOut)
            {
                m_bRefreshingUserInfo = false;
                return;
            }
            RequestUserInfo();
            ScheduleUserInfo(session);
        }, Common.m_UpdateUserInfoTime);
    }

    public void RequestThieves()
    {
        int session = m_n32Session;
        HttpClient.Instance.Request("arena.php?do=GetThieves", null, delegate(Response ret)
        {
            if (ret.Success && session == m_n32Session)
            {
                Thieves = new UserThieves(ret.Data["Thieves"]);
            }
            UISystem.Instance.BroadcastMessage("OnGetThieves", ret);
        });
    }

    public void RequestLegion()
    {
        int session = m_n32Session;
        HttpClient.Instance.Request("legion.php?do=GetUserLegion", null, delegate(Response ret)
        {
            if (ret.Success && session == m_n32Session)
            {
                Legion = new UserLegion(ret.Data);
                Legions = new UserLegions(ret.Data);
            }
            UISystem.Instance.BroadcastMessage("OnGetUserLegion", ret);
        });
    }

    public void RequestUserCardGroup()
    {
        RequestCardGroup(false, "OnGetUserCardGroup");
    }

    // The deck list of the deck slots screen: the decks and their slots (war deck, slots bought, price of the next one).
    public void RequestUserNewCardGroup()
    {
        RequestCardGroup(true, "OnGetUserNewCardGroup");
    }

    private void RequestCardGroup(bool withSlots, string message)
    {
        int session = m_n32Session;
        HttpClient.Instance.Request("card.php?do=GetCardGroup", null, delegate(Response ret)
        {
            if (ret.Success && session == m_n32Session)
            {
                UserCardGroups groups = m_pobjCardGroup ?? new UserCardGroups();
                groups.Load(ret.Data["Groups"]);
                if (withSlots)
                {
                    groups.LoadSlots(ret.Data);
                }
                m_pobjCardGroup = groups;
            }
            UISystem.Instance.BroadcastMessage(message, ret);
        });
    }

    public void RequestUserCards()
    {
        int session = m_n32Session;
        HttpClient.Instance.Request("card.php?do=GetUserCards", null, delegate(Response ret)
        {
            if (ret.Success && session == m_n32Session)
            {
                JsonData cards = ret.Data["Cards"];
                UserCards userCards = m_pobjCards ?? new UserCards();
                userCards.Load(cards);
                m_pobjCards = userCards;

                // The server's lock state: Lock 1 marks a locked card.
                cardLockList.Clear();
                for (int i = 0; i < cards.Count; i++)
                {
                    if (cards[i].Contains("Lock") && cards[i]["Lock"] != null && cards[i]["Lock"].ToString() == "1")
                    {
                        string id = cards[i]["UserCardId"].ToString();
                        cardLockList[id] = id;
                    }
                }
            }
            UISystem.Instance.BroadcastMessage("OnGetUserCards", ret);
        });
    }

    public void RequestUserRunes()
    {
        int session = m_n32Session;
        HttpClient.Instance.Request("card.php?do=GetUserRunes", null, delegate(Response ret)
        {
            if (ret.Success && session == m_n32Session)
            {
                UserRunes runes = m_pobjRunes ?? new UserRunes();
                runes.Load(ret.Data["Runes"]);
                m_pobjRunes = runes;
            }
            UISystem.Instance.BroadcastMessage("OnGetUserRunes", ret);
        });
    }

    public void RequestUserStage()
    {
        int session = m_n32Session;
        HttpClient.Instance.Request("mapstage.php?do=GetUserMapStages", null, delegate(Response ret)
        {
            if (ret.Success && session == m_n32Session)
            {
                Stages = new UserStages(ret.Data["Stages"]);
                Stages.ExploreOneKey = int.Parse(ret.Data["ExploreOneKey"].ToString());
            }
            UISystem.Instance.BroadcastMessage("OnGetUserStage", ret);
        });
    }

    // Buys off the cooldown of that type with secondsLeft to run; a success costs the reply's Cash.
    public void RequestBuyTime(ECoolTimeType type, int secondsLeft)
    {
        int session = m_n32Session;
        WWWForm form = new WWWForm();
        form.AddField("Type", (int)type);
        form.AddField("Time", secondsLeft);
        HttpClient.Instance.Request("user.php?do=BuyCoolTime", form, delegate(Response ret)
        {
            if (ret.Success && session == m_n32Session && m_pobjUserInfo != null)
            {
                m_pobjUserInfo.Cash -= int.Parse(ret.Data["Cash"].ToString());
            }
            UISystem.Instance.BroadcastMessage("OnBuy" + type, ret);
        });
    }
}
