/*
 * Holds the game's card table as raw JSON card records in a process-wide singleton, each wrapped
 * in a CardInfo that parses its fields on demand. On first use the constructor reloads the last
 * table cached on disk through DataBaseStorage. Refresh asks the server for the full list, and the
 * response handler then swaps in the new data, rebuilds the id lookup, rewrites the cache and runs
 * the callbacks queued since the last response. GetCards filters the lookup by a race-and-star bit
 * mask and returns the matches kept in ComparerByStar order by SortList. The static frame helpers
 * map a race number to a sprite name.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Numeric race ids as stored in each card's Race field, parsed from text; the switches below
/// compare against these numbers.
/// </summary>
public class CardRace
{
    public const int Race_WangGuo = 1;
    public const int Race_SenLin = 2;
    public const int Race_ZhaoZe = 3;
    public const int Race_HuoShan = 4;
    public const int Race_MoShen = 100;
    public const int Race_Hydra = 97;
    public const int Race_WanNeng = 98;
    public const int Race_Special = 99;
    public const int Race_Food = 96;
    public const int Race_Gold = 95;
}

public class CardInfo
{
    /// <summary>
    /// Each accessor reads its JSON field again on every call, and the int ones run int.Parse each
    /// time, so a field holding non-numeric text fails where it is read, not at construction.
    /// </summary>
    public string CardId { get { return m_pobjData["CardId"].ToString(); } }
    public string CardName { get { return m_pobjData["CardName"].ToString(); } }
    /// <summary>
    /// Yields "0" when the field is present but holds JSON null.
    /// </summary>
    public string MaxInDeck { get { return m_pobjData["MaxInDeck"] == null ? "0" : m_pobjData["MaxInDeck"].ToString(); } }
    public int Cost { get { return int.Parse(m_pobjData["Cost"].ToString()); } }
    /// <summary>
    /// Star is read from the record's Color field.
    /// </summary>
    public int Star { get { return int.Parse(m_pobjData["Color"].ToString()); } }
    public string Race { get { return m_pobjData["Race"].ToString(); } }
    public int Attack { get { return int.Parse(m_pobjData["Attack"].ToString()); } }

    public string Wait { get { return m_pobjData["Wait"].ToString(); } }
    public string Skill { get { return m_pobjData["Skill"].ToString(); } }
    public string LockSkill1 { get { return m_pobjData["LockSkill1"].ToString(); } }
    public string LockSkill2 { get { return m_pobjData["LockSkill2"].ToString(); } }
    public string ImageId { get { return m_pobjData["ImageId"].ToString(); } }
    public string FullImageId { get { return m_pobjData["FullImageId"].ToString(); } }
    public int Price { get { return int.Parse(m_pobjData["Price"].ToString()); } }
    public int BaseExp { get { return int.Parse(m_pobjData["BaseExp"].ToString()); } }
    public int Glory { get { return int.Parse(m_pobjData["Glory"].ToString()); } }
    public int EvoCost { get { return int.Parse(m_pobjData["EvoCost"].ToString()); } }
    public int RacePacket { get { return int.Parse(m_pobjData["RacePacket"].ToString()); } }
    public int RacePacketRoll { get { return int.Parse(m_pobjData["RacePacketRoll"].ToString()); } }
    public int CanEvo { get { return int.Parse(m_pobjData["CanEvo"].ToString()); } }

    public string KeyCard { get { return m_pobjData["KeyCard"].ToString(); } }
    /// <summary>
    /// Null when the record lacks HpArray or it is empty; AttackArray and ExpArray follow the same
    /// rule.
    /// </summary>
    public int[] HpArray { get { return m_zn32HPArray; } }
    public int[] AttackArray { get { return m_zn32AttackArray; } }
    //卡牌升级经验
    public int[] ExpArray
    {
        get
        {
            return m_zn32ExpArray;
        }
    }
    /// <summary>
    /// Stays empty unless the record carries MasterPacket.
    /// </summary>
    public string m_n32MasterPacket = string.Empty;
    /// <summary>
    /// Shared by every CardInfo and written only while constructing the record whose CardId is 1,
    /// so it stays 0 until that card has been built.
    /// </summary>
    public static int m_cn32MaxLevel = 0;
    // 上阵技能的榜上后要解锁的等级
    public static int m_cn32SkillLevel1 = 5;
    public static int m_cn32SkillLevel2 = 10;
    public static int m_cn32EvolveLevel = 10;

    public static readonly float[] m_zn32CardBaseExp = { 0.6f, 0.7f, 0.8f, 0.9f, 1.0f };
    public static readonly int[] m_zn32CardBaseChg = { 5, 6, 8, 12, 25 };

    LitJson.JsonData m_pobjData;
    int[] m_zn32HPArray;
    int[] m_zn32AttackArray;
    int[] m_zn32ExpArray;

    /// <summary>
    /// Copies the three per-level arrays out of the JSON once, so their properties return these
    /// arrays instead of reparsing; all other fields stay in m_pobjData.
    /// </summary>
    public CardInfo(LitJson.JsonData data)
    {
        m_pobjData = data;
        int i = 0;
        if (m_pobjData.Contains("HpArray") && m_pobjData["HpArray"].Count > 0)
        {
            m_zn32HPArray = new int[m_pobjData["HpArray"].Count];
            for (i = 0; i < m_pobjData["HpArray"].Count; i++)
            {
                m_zn32HPArray[i] = int.Parse(m_pobjData["HpArray"][i].ToString());
            }
        }

        if (m_pobjData.Contains("MasterPacket"))
        {
            m_n32MasterPacket = m_pobjData["MasterPacket"].ToString();
        }
        
        if (m_pobjData.Contains("AttackArray") && m_pobjData["AttackArray"].Count > 0)
        {
            m_zn32AttackArray = new int[m_pobjData["AttackArray"].Count];
            for (i = 0; i < m_pobjData["AttackArray"].Count; i++)
            {
                m_zn32AttackArray[i] = int.Parse(m_pobjData["AttackArray"][i].ToString());
            }
        }
        
        if (m_pobjData.Contains("ExpArray") && m_pobjData["ExpArray"].Count > 0)
        {
            m_zn32ExpArray = new int[m_pobjData["ExpArray"].Count];
            for (i = 0; i < m_pobjData["ExpArray"].Count; i++)
            {
                // Null or empty-string entries are skipped, leaving 0 at that level.
                if (m_pobjData["ExpArray"][i] == null) continue;
                if (!string.IsNullOrEmpty(m_pobjData["ExpArray"][i].ToString()))
                {
                    m_zn32ExpArray[i] = int.Parse(m_pobjData["ExpArray"][i].ToString());
                }
            }

            // Card 1's ExpArray length sets the shared level cap: 11 entries give 10, 16 give 15,
            // and any other length leaves the previous value. Example: a table whose card 1 has 16
            // experience entries makes m_cn32MaxLevel 15 for every card.
            if(int.Parse(CardId) == 1)
            {
                if (m_pobjData["ExpArray"].Count == 11)
                {
                    if (m_cn32MaxLevel != 10)
                        m_cn32MaxLevel = 10;
                }
                else if (m_pobjData["ExpArray"].Count == 16)
                {
                    if (m_cn32MaxLevel != 15)
                        m_cn32MaxLevel = 15;
                }

                Debug.Log("m_cn32MaxLevel:" + m_cn32MaxLevel.ToString() +  "CardId:" + CardId);
            }
        }
    }
    
    /// <summary>
    /// Orders cards by star from high to low, then race number from high to low, then card id from
    /// high to low; the sign is flipped at the end because SortList places larger-comparing items
    /// later.
    /// </summary>
    public class ComparerByStar : IComparer<CardInfo>
    {
        public int Compare(CardInfo x, CardInfo y)
        {
            int result = x.Star - y.Star;
            if (result == 0)
            {
                result = int.Parse(x.Race) - int.Parse(y.Race);
                // Food, Gold and Special count as one race when both cards are in that group, so
                // they fall through to the id comparison. Example: two 4-star cards of race 96 and
                // 99 give a raw difference of -3, reset to 0 here.
                if (int.Parse(x.Race) == CardRace.Race_Food || int.Parse(x.Race) == CardRace.Race_Gold || int.Parse(x.Race) == CardRace.Race_Special)
                {
                    if (int.Parse(y.Race) == CardRace.Race_Food || int.Parse(y.Race) == CardRace.Race_Gold || int.Parse(y.Race) == CardRace.Race_Special)
                        result = 0;
                }
                
                if(result == 0)
                    result = int.Parse(x.CardId) - int.Parse(y.CardId);
            }

            // Example: x with 5 stars and y with 3 give 2, returned as -2, so x is placed ahead of
            // y.
            return -result;
        }
    }
}

/// <summary>
/// As a Singleton, the constructor and with it the disk cache load run on the first Instance
/// access.
/// </summary>
public class CardDataBase : Singleton<CardDataBase>
{
    const string m_cstrCardDatasKey = "AllCards";

    /// <summary>
    /// True only while m_szCardDatas holds a table; cleared as soon as a refresh request goes out.
    /// </summary>
    private bool m_bLoaded = false;
    private JsonData m_szCardDatas = null;
    /// <summary>
    /// Keyed by CardId. Dictionary.Add in InitCardDatas throws if two records share an id, which is
    /// why the refresh handler clears this first.
    /// </summary>
    Dictionary<string, CardInfo> m_dictCardInfos = new Dictionary<string, CardInfo>();
    CardInfo[] m_CardInfos;

    public bool IsLoaded
    {
        get
        {
            return m_bLoaded;
        }
    }

    public JsonData GetAllCards()
    {
        return m_szCardDatas;
    }

    /// <summary>
    /// Callbacks queued by Refresh; all of them run on the next response and the delegate is then
    /// reset.
    /// </summary>
    HttpClient.OnResponse m_pfunOnUpdated;

    public CardDataBase()
    {
        // 加载缓存
        if (DataBaseStorage.HasKey(m_cstrCardDatasKey))
        {
            string res = DataBaseStorage.GetString(m_cstrCardDatasKey);
            m_szCardDatas = JsonMapper.ToObject(res);
            // The cache is accepted only as a non-empty JSON array; otherwise the instance starts
            // unloaded and waits for Refresh.
            if (m_szCardDatas.IsArray && m_szCardDatas.Count > 0)
            {
                m_bLoaded = true;

                InitCardDatas();
            }
        }
    }

    public CardInfo GetCardForID(string cardID)
    {
        if (m_dictCardInfos.ContainsKey(cardID))
        {
            return m_dictCardInfos[cardID];
        }
        return null;
    }

    /// <summary>
    /// Linear scan with an exact, case-sensitive name match; returns the first hit in dictionary
    /// order, or null.
    /// </summary>
    public CardInfo GetCardForName(string cardName)
    {
        foreach (CardInfo card in m_dictCardInfos.Values)
        {
            if (card.CardName.Equals(cardName))
            {
                return card;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans the raw JSON rather than the dictionary, and returns null while nothing is loaded,
    /// including during a pending refresh. The string cast expects CardId to be stored as a JSON
    /// string.
    /// </summary>
    public JsonData GetCardDataForID(string cardID)
    {
        if (!m_bLoaded) return null;

        for (int i = 0; i < m_szCardDatas.Count; i++)
        {
            string str = (string)m_szCardDatas[i]["CardId"];
            if (string.Equals(str, cardID))
            {
                return m_szCardDatas[i];
            }
        }

        DebugLog.Log("not find card, id: " + cardID);

        return null;
    }

    /// <summary>
    /// Each call adds its callback and sends its own request. The first response to arrive runs
    /// every queued callback, so a caller may be answered by a request other than its own.
    /// </summary>
    public void Refresh(HttpClient.OnResponse callback)
    {
        m_pfunOnUpdated += callback;

        NetSGetAllCard();
    }

    #region network
    void NetSGetAllCard()
    {
        // Raw data and the loaded flag are cleared before the request, but m_dictCardInfos keeps
        // the old cards until a successful reply, so GetCardForID and GetCards still serve them
        // meanwhile.
        m_bLoaded = false;
        m_szCardDatas = null;
        HttpClient.Instance.Request("card.php?do=GetAllCard", null, NetRGetAllCard);
    }

    void NetRGetAllCard(Response ret)
    {
        // On failure the data stays null and unloaded, and the queued callbacks still receive the
        // failed response.
        if (ret.Success)
        {
            m_bLoaded = true;
            m_szCardDatas = ret.Data["Cards"];
            m_dictCardInfos.Clear();

            InitCardDatas();

            DebugLog.Log("Cards: " + m_szCardDatas.Count);

            // 保存缓存
            if (m_szCardDatas.IsArray && m_szCardDatas.Count > 0)
                DataBaseStorage.SetString(m_cstrCardDatasKey, m_szCardDatas.ToJson());
        }

        // The callbacks run after the new table and lookup are in place, so they can read them
        // directly.
        if (m_pfunOnUpdated != null)
        {
            m_pfunOnUpdated(ret);
            m_pfunOnUpdated = null;
        }
    }
    #endregion
    /// <summary>
    /// Builds m_CardInfos in table order and indexes each card by CardId; m_dictCardInfos must not
    /// already hold any id from this table.
    /// </summary>
    void InitCardDatas()
    {
        m_CardInfos = new CardInfo[m_szCardDatas.Count];
        for (int i = 0; i < m_CardInfos.Length; i++)
        {
            m_CardInfos[i] = new CardInfo(m_szCardDatas[i]);
            m_dictCardInfos.Add(m_CardInfos[i].CardId, m_CardInfos[i]);
        }
    }

    /// <summary>
    /// Only the four base races have an evolved variant, chosen by isEvolution. Numbers outside the
    /// listed races fall back to the moshen frame, and a non-numeric race makes int.Parse throw.
    /// </summary>
    public static string GetCardFrameMiddle(string race, bool isEvolution)
    {
        bool evoled = isEvolution;
        switch (int.Parse(race))
        {
            case CardRace.Race_WangGuo:
                return evoled ? "cardbg_wangguo_mjh" : "cardbg_wangguo_m";
            case CardRace.Race_SenLin:
                return evoled ? "cardbg_senlin_mjh" : "cardbg_senlin_m";
            case CardRace.Race_ZhaoZe:
                return evoled ? "cardbg_manhuan_mjh" : "cardbg_manhuan_m";
            case CardRace.Race_HuoShan:
                return evoled ? "cardbg_diyu_mjh" : "cardbg_diyu_m";
            case CardRace.Race_Hydra:
                return "cardbg_moshen_m";
            case CardRace.Race_WanNeng:
                return "cardbg_WanNeng_m";
            case CardRace.Race_Special:
            case CardRace.Race_Food:
            case CardRace.Race_Gold:
                return "cardbg_TeShu_m";
            case CardRace.Race_MoShen:
                return "cardbg_moshen_m";
            default:
                return "cardbg_moshen_m";
        }
    }

    /// <summary>
    /// Same race-to-frame grouping as the overload above; unlisted race numbers also fall back to
    /// the moshen frame.
    /// </summary>
    public static string GetCardFrameMiddle(string race, int level)
    {
        bool evoled = (level >= Common.Card_Level_Max) ? true : false;
        evoled = false;
        switch (int.Parse(race))
        {
            case CardRace.Race_WangGuo:
                return evoled ? "cardbg_wangguo_mjh" : "cardbg_wangguo_m";
            case CardRace.Race_SenLin:
                return evoled ? "cardbg_senlin_mjh" : "cardbg_senlin_m";
            case CardRace.Race_ZhaoZe:
                return evoled ? "cardbg_manhuan_mjh" : "cardbg_manhuan_m";
            case CardRace.Race_HuoShan:
                return evoled ? "cardbg_diyu_mjh" : "cardbg_diyu_m";
            case CardRace.Race_Hydra:
                return "cardbg_moshen_m";
            case CardRace.Race_WanNeng:
                return "cardbg_WanNeng_m";
            case CardRace.Race_Special:
            case CardRace.Race_Food:
            case CardRace.Race_Gold:
                return "cardbg_Teshu_m";
            case CardRace.Race_MoShen:
                return "cardbg_moshen_m";
            default:
                return "cardbg_moshen_m";
        }
    }
    /// <summary>
    /// Small-frame counterpart, returning the _s sprite names for the same race groups.
    /// </summary>
    public static string GetCardFrameSmall(string race, int level)
    {
        bool evoled = (level >= Common.Card_Level_Max) ? true : false;
        evoled = false;
        switch (int.Parse(race))
        {
            case CardRace.Race_WangGuo:
                return evoled ? "cardbg_wangguo_sjh" : "cardbg_wangguo_s";
            case CardRace.Race_SenLin:
                return evoled ? "cardbg_senlin_sjh" : "cardbg_senlin_s";
            case CardRace.Race_ZhaoZe:
                return evoled ? "cardbg_manhuan_sjh" : "cardbg_manhuan_s";
            case CardRace.Race_HuoShan:
                return evoled ? "cardbg_diyu_sjh" : "cardbg_diyu_s";
            case CardRace.Race_Hydra:
                return "cardbg_moshen_s";
            case CardRace.Race_WanNeng:
                return "cardbg_WanNeng_s";
            case CardRace.Race_Special:
            case CardRace.Race_Food:
            case CardRace.Race_Gold:
                return "cardbg_Teshu_s";
            case CardRace.Race_MoShen:
                return "cardbg_moshen_s";
            default:
                return "cardbg_moshen_s";
        }
    }

    /// <summary>
    /// Each card gets at most one race bit and one star bit and is kept only when all of its bits
    /// are set in mask. Example: mask Race_1|Star_5 keeps a race-1, 5-star card but drops a race-1,
    /// 4-star card because Star_4 is missing. A race or star outside these cases adds no bit, so
    /// that side is not filtered, and a card with neither always passes.
    /// </summary>
    public CardInfo[] GetCards(CardMask mask)
    {
        // SortList inserts each match in ComparerByStar order, so the result needs no separate
        // sort.
        SortList<CardInfo> sortList = new SortList<CardInfo>(new CardInfo.ComparerByStar());
        foreach (string cardID in m_dictCardInfos.Keys)
        {
            CardInfo card = m_dictCardInfos[cardID];
            CardMask cardMask = 0;

            switch (int.Parse(card.Race))
            {
                case CardRace.Race_WangGuo:
                    cardMask |= CardMask.Race_1;
                    break;
                case CardRace.Race_SenLin:
                    cardMask |= CardMask.Race_2;
                    break;
                case CardRace.Race_ZhaoZe:
                    cardMask |= CardMask.Race_3;
                    break;
                case CardRace.Race_HuoShan:
                    cardMask |= CardMask.Race_4;
                    break;
                case CardRace.Race_MoShen:
                    cardMask |= CardMask.Race_100;
                    break;
                case CardRace.Race_Hydra:
                    cardMask |= CardMask.Race_97;
                    break;
                case CardRace.Race_Special:
                    cardMask |= CardMask.Race_99;
                    break;
                case CardRace.Race_Food:
                    cardMask |= CardMask.Race_96;
                    break;
                case CardRace.Race_Gold:
                    cardMask |= CardMask.Race_95;
                    break;
                case CardRace.Race_WanNeng:
                    cardMask |= CardMask.Race_98;
                    break;
            }

            switch (card.Star)
            {
                case 1:
                    cardMask |= CardMask.Star_1;
                    break;
                case 2:
                    cardMask |= CardMask.Star_2;
                    break;
                case 3:
                    cardMask |= CardMask.Star_3;
                    break;
                case 4:
                    cardMask |= CardMask.Star_4;
                    break;
                case 5:
                    cardMask |= CardMask.Star_5;
                    break;
            }

            if ((mask & cardMask) == cardMask)
            {
                sortList.Add(card);
            }
        }

        CardInfo[] result = new CardInfo[sortList.Count];
        sortList.CopyTo(result, 0);

        return result;
    }
}

/// <summary>
/// Stores one string per key as a UTF-8 file named persistentDataPath/key_gamename.txt, so each
/// game name keeps its own cache.
/// </summary>
public class DataBaseStorage
{
    /// <summary>
    /// Tests existence by opening the file; only FileNotFoundException maps to false, and other I/O
    /// exceptions reach the caller.
    /// </summary>
    public static bool HasKey(string key)
    {
        FileStream fs = null;
        try
        {
            fs = File.OpenRead(Application.persistentDataPath + "/" + key + "_" + GameClient.Instance.m_strGameName + ".txt");
        }
        catch (FileNotFoundException)
        {
            return false;
        }

        if (fs == null)
            return false;

        fs.Close();

        return true;
    }

    /// <summary>
    /// Returns null when the file is missing; otherwise reads the file and decodes it as UTF-8.
    /// </summary>
    public static string GetString(string key)
    {
        FileStream fs = null;
        try
        {
            Debug.Log(Application.persistentDataPath + "/" + key + "_" + GameClient.Instance.m_strGameName + ".txt");
            fs = File.OpenRead(Application.persistentDataPath + "/" + key + "_" + GameClient.Instance.m_strGameName + ".txt");
        }
        catch (FileNotFoundException)
        {
            return null;
        }

        if (fs == null)
            return null;

        byte[] data = new byte[fs.Length];
        fs.Read(data, 0, (int)fs.Length);
        fs.Close();
        return System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
    }

    public static void SetString(string key, string str)
    {
        FileStream fs = null;

        byte[] data = System.Text.Encoding.UTF8.GetBytes(str);

        // FileMode.Create truncates an existing file, so each save replaces the previous content.
        fs = File.Open(Application.persistentDataPath + "/" + key + "_" + GameClient.Instance.m_strGameName + ".txt", FileMode.Create, FileAccess.Write);
        
        fs.Write(data, 0, data.Length);
        fs.Flush();
        fs.Close();
    }
}
