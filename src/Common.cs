/*
 * Gathers game-wide constants, enum codes for chat and UI filters, and static helpers for time
 * conversion, resource path building, server key generation, placeholder substitution and font
 * glyph checks. The helpers work on their arguments and this class's static tables, apart from
 * GetMapLanPath, which reads the current language from LanguageSystem, and the glyph checks, which
 * query the given font.
 */
using UnityEngine;
using System;
using System.Text;

#region Common

public class Common
{
     public static string AA = "";
     public static string BB = "";
     public static string CC = "";
     public static string DD = "";
     public static string EE = "";
     public static string FF = "";
    public const string Status = "status";
    public const string Message = "message";

    public const string PatchFileExtension = ".patch";

    /// <summary>
    /// Read by the level-based frame lookups in CardDataBase.
    /// </summary>
    public const int Card_Level_Max = 10;
    public const int CHAT_MAX_KEEP = 100;
    public const int EliteStreng_Star = 4;
    public const int Elite_Star = 5;
    public const int CardLevel_Warn = 6;
    public const int RuneLevel_Warn = 6;

    public static int _chatuiwith;

    public static int AuthType = 0;
    public static long AuthSerial = 0;
    public static  string PatchVersion = "PatchVersion20140802";
	public const float m_UpdateUserInfoTime = 300.0f;
    public const float m_ChatHeartInterval = 5.0f;
    public const string m_ChatKey = "serverkey";
    public enum ChatLoginCode
    {
        ChatLoginCode_Sucess = 1,
        ChatLoginCode_FailureKey = 2,
        ChatLoginCode_ID_NULL = 3,
        ChatLoginCode_NickName_NULL = 4
    };

    public enum ChatErrorType
    {
        ChatErrorType_Login_Again = 1,
        ChatErrorType_NO_Login = 2,
        ChatErrorType_Target_OffLine =3
    };

    public enum ChatMessageType
    {
        ChatMessageType_System = 100,
        ChatMessageType_Channel = 101,
        ChatMessageType_BossStartNotice = 102,
        ChatMessageType_BossComingNotice = 103,
        ChatMessageType_BossHpNotice = 104,
        ChatMessageType_BossAwardNotice = 105,
        ChatMessageType_LegionChannelMsg = 106,
        ChatMessageType_LegionBattleEnd = 107,
        ChatMessageType_CheckInLegionBattleEnding = 108,
        ChatMessageType_BossWarNotice = 109,
        ChatMessageType_BossWarEndNotice = 110,
        ChatMessageType_WorldTreeShow = 113,
        ChatMessageType_WorldTreeHide = 114,
        ChatMessageType_ThiefBossShow = 115,
        ChatMessageType_ThiefBossHide = 116,
        ChatMessageType_TaskDailyReward = 118,
        ChatMessageType_SpriteWarShow = 119,
        ChatMessageType_SpriteWarHide = 120,

        ChatMessageType_LegionChannelSystemMsg = 200,
        ChatMessageType_AllChannelSystemMsg = 201,
        ChatMessageType_LegionBattleMsg = 202,
        ChatMessageType_EditeCountryWarUserInfoMsg = 203,
        ChatMessageType_CountryWarUserInfoMsg = 204,
        ChatMessageType_CountryWarBarInfoMsg = 205,
        ChatMessageType_LegionChangeMsg = 206,
        ChatMessageType_LegionBuffTimeMsg = 207,
        ChatMessageType_LegionGiftChangeMsg = 208,
        ChatMessageType_SpriteWarBattleMsg = 210,
    };

    #region Card
    /// <summary>
    /// Values match the CardRace numbers: KingdomRace 1, ForestRace 2, SavageRace 3 by
    /// auto-increment, HellRace 4, and the explicit 95 to 100.
    /// </summary>
    public enum UICardRace
    {
        AllRace = 0,    // 全部
        KingdomRace = 1,        //王国
        ForestRace,             //森林
        SavageRace,             //蛮荒
        Special = 99,       //特殊
        Boss = 100,      // 魔神
        noting = 98,     //怒神
        hydra = 97,      //九头蛇
        food = 96,      //符文碎片
        gold = 95,      //金币
        HellRace = 4, 
    };
    /// <summary>
    /// Members without a value count on from the previous one, so the last four on the final line
    /// are 9 to 12.
    /// </summary>
    public enum UICardSortType          // 排序规则
    {
        OrderByGetTime = 0,             // 按照获得时间排序                默认  
        OrderByAttackUp,                // 按照攻击力从高到低排序
        OrderByAttackDown,              // 按照攻击力从低到高排序
        OrderByHpUp,                    // 按照生命力从高到低排序
        OrderByHpDown,                  // 按照生命力从低到高排序
        OrderByCostUp,                     // 按照耗费从高到低排序
        OrderByCostDown,                  // 按照耗费从低到高排序
        OrderByLevelUp,                 // 按照等级从高到低排序
        OrderByLevelDown,               // 按照等级从低到高排序
        OrderByCaptainUp, OrderByStarUp, OrderByEvolveUp, OrderBySpecialtyUp,   // deck editor orders the card list has no key for
    };
    #endregion

    public enum UIStar
    {
        AllStar = 0,    // 无限制
        OneStar,        // 1星
        TwoStar,        // 2星
        TherrStar,      // 3星
        FourStar,       // 4星
        FiveStar,       // 5星
    };

    #region Rune
    public enum UIRuneProperty
    {
        AllProperty = 0,          // 无限制
        SoilProperty,        // 土
        WaterProperty,        // 水
        WindProperty,      // 风
        FireProperty,       // 火
    };
    /// <summary>
    /// OrderByEvolveUp and OrderByFaithUp count on to 5 and 6.
    /// </summary>
    public enum UIRuneSortType
    {
        OrderByGetTime = 0,             // 按照获得时间排序                默认       
        OrderByLevelUp,                 // 按照等级从高到低排序
        OrderByLevelDown,               // 按照等级从低到高排序
        OrderByStarUp,                  // 按照星级从高到低排序
        OrderByStarDown,                // 按照星级从低到高排序
        OrderByEvolveUp, OrderByFaithUp,   // deck editor orders the rune list has no key for
    };
    #endregion

	/// <summary>
	/// Whole seconds since 1970 in UTC: current UTC ticks minus the tick count of 1970-01-01,
	/// divided by 10,000,000 ticks per second.
	/// </summary>
	public static int Epoch
	{
		get
        {
			return (int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000);
		}
	}

	/// <summary>
	/// Appending seven zeros multiplies the seconds by 10,000,000 to get ticks. Example: "60"
	/// becomes 600000000 ticks, one minute after 1970-01-01, which ToLocalTime treats as UTC and
	/// shifts to local time.
	/// </summary>
	public static System.DateTime GetTime(string timeStamp)
	{
		System.DateTime dtStart = new System.DateTime(1970,1,1);
		long lTime = long.Parse(timeStamp + "0000000");
		System.TimeSpan toNow = new System.TimeSpan(lTime);
		return dtStart.Add(toNow).ToLocalTime();
	}

    /// <summary>
    /// Subtracts 1970-01-01 from time as given, with no time-zone conversion, and truncates the
    /// seconds to int.
    /// </summary>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        int intResult = 0;  
        System.DateTime startTime = new System.DateTime(1970, 1, 1);
        intResult = (int)(time - startTime).TotalSeconds;  
        return intResult;
    }

    public static string GetCardHeadPath(string cardID)
    {
        return GetCardHeadPath(cardID, "0");
    }
    public static string GetAchievePicPath(string AchieveID)
    {
        return "Imgs/AchievementTex/" + AchieveID;
    }
    public static string GetMapLanPath(string Name)
    {
        return "Imgs/MapLanguage/MapLanguage" + Singleton<LanguageSystem>.Instance.CurrentLanguage + "/" + Name;
    }
    /// <summary>
    /// Four-character ids starting with 7 are reduced modulo 7000, so "7123" becomes "123"; ids
    /// 9106 to 9125 then share head images 9102 to 9105 in blocks of five. Only id 0 gets the sex
    /// suffix, and "7000" also reduces to "0" and takes it.
    /// </summary>
    public static string GetCardHeadPath(string cardID, string sex)
    {
        if (cardID.Substring(0, 1) == "7" && cardID.Length == 4)
        {
            cardID = (int.Parse(cardID)%7000).ToString();
        }

        int id = int.Parse(cardID);
        if (id >= 9106 && id <= 9110)
            cardID = "9102";
        else if (id >= 9111 && id <= 9115)
            cardID = "9103";
        else if (id >= 9116 && id <= 9120)
            cardID = "9104";
        else if (id >= 9121 && id <= 9125)
            cardID = "9105";

        string path = "Imgs/Cards/Heads/img_photoCard_" + cardID;
        if (cardID.Equals("0"))
            return path + "_" + sex;
        else return path;
    }

    /// <summary>
    /// Same id mapping as GetCardHeadPath, except that a 7xxx id returns at once, skipping the 9106
    /// to 9125 grouping, and no sex suffix is ever added.
    /// </summary>
    public static string GetCardImgPath(string cardID)
    {
        if (cardID.Substring(0, 1) == "7" && cardID.Length == 4)
        {
            return "Imgs/Cards/Img/img_maxCard_" + (int.Parse(cardID) % 7000).ToString();
        }

        int id = int.Parse(cardID);
        if (id >= 9106 && id <= 9110)
            cardID = "9102";
        else if (id >= 9111 && id <= 9115)
            cardID = "9103";
        else if (id >= 9116 && id <= 9120)
            cardID = "9104";
        else if (id >= 9121 && id <= 9125)
            cardID = "9105";

        return "Imgs/Cards/Img/img_maxCard_" + cardID;
    }

    public static string GetRuneImgPath(string runeID)
    {
        return "Imgs/Runes/shade/rune_" + runeID;
    }

    public static string GetRuneIconPath(string runeID)
    {
        return "Imgs/Runes/noshade/rune_" + runeID;
    }

    public const string m_strGameAgeKey = "gameAge";

    public const string m_strLoginedGame = "loginedGame";
    public const string m_loginedName = "loginedName";
    public const string m_strFirstBooted = "FirstBooted";
    public const string m_strInstallGame = "InstallGame";
    public const string m_adjustInstallGame = "adjustInstallGame";
    public const string m_strPassPort = "PassPort";
    public const string m_strGsID = "gsid";
    public const string m_strIsBangEmail = "BangEmail";
    public const string DefaultGS_ID = "1004712903";

    /// <summary>
    /// Thirty-five symbols, which makes GenerateGSKey work in base 35.
    /// </summary>
    static char[] szCharIndex = new char[]{
                                'a','b','c','d',
                                'e','f','g','h',
                                'i','j','k','l',
                                'm','n','o','p',
                                'q','r','s','t',
                                'u','v','w','s',
                                'y','z',
                                '1','2','3','4',
                                '5','6','7','8','9'};

    /// <summary>
    /// Turns the last four digits of the id into three characters by reading the number in base 35
    /// over szCharIndex. Example: an id ending in 0042 gives 42, so 42/35/35 = 0 gives 'a',
    /// 42/35%35 = 1 gives 'b', 42%35 = 7 gives 'h', producing "abh". The largest four-digit value,
    /// 9999, has leading index 8, still inside the table.
    /// </summary>
    public static string GenerateGSKey(string gsID)
    {
        if (gsID == DefaultGS_ID) return string.Empty;
        string strID = gsID;
        if (gsID.Length > 4)
        {
            strID = gsID.Substring(gsID.Length - 4);
        }

        int n32ServerId = int.Parse(strID);
        int cn32KeyCount = szCharIndex.Length;

        string strRes = szCharIndex[n32ServerId / cn32KeyCount / cn32KeyCount].ToString();
        strRes += szCharIndex[n32ServerId / cn32KeyCount % cn32KeyCount].ToString();
        strRes += szCharIndex[n32ServerId % cn32KeyCount].ToString();
        return strRes;
    }

    static string szRuChars = "АаЕеЁёИиЙйОоУуЫыЭэЮюЯяБбВвГгДдЖжЗзКкЛлМмНнПпРрСсТтФфХхЦцЧчШшЩщЪъЬь";
    /// <summary>
    /// Linear search through the Cyrillic letter list above.
    /// </summary>
    public static bool IsRuChar(char c)
    {
        for (int i = 0, n32Len = szRuChars.Length; i < n32Len; i++)
        {
            if (szRuChars[i].Equals(c))
            {
                return true;
            }
        }
        return false;
    }

    // $0表示替换字符列表包含的字符，$number表示对应表lsit的number号
    public static string FillString(string fill, params string[] paramList)
    {
        // Example: "a$1b" with ("x","y") takes the digit-after branch: index 1, i = 1, fill
        // becomes "ayb", and the search resumes at 1 + "y".Length = 2, where no '$' remains.
        int index = 0;
        int newIndex = 0;
        while(true)
        {
            index = fill.IndexOf('$', newIndex);
            if(index >= 0 && index < fill.Length)
            {
                // Only one digit is read, so "$12" substitutes paramList[1] and leaves the "2" as
                // plain text.
                int i = 0;
                // fill[index + 1] is read only when '$' is not the last character. fill[index - 1] throws
                // when '$' is first and not followed by a digit.
                if(index + 1 < fill.Length && int.TryParse(fill[index+1].ToString(), out i))
                {
                    // A digit beyond paramList leaves the '$' and its digit untouched and resumes
                    // the search just after the '$'.
                    if(i >= paramList.Length)
                    {
                        newIndex = index + 1;
                        continue;
                    }
                    fill = fill.Substring(0, index) + paramList[i] + fill.Substring(index + 2);
                }
                else if(int.TryParse(fill[index - 1].ToString(), out i))
                {
                    // Digit-before form: "1$" removes both the digit and the '$' and puts
                    // paramList[1] in their place.
                    if (i >= paramList.Length)
                    {
                        newIndex = index + 1;
                        continue;
                    }
                    if (index + 1 < fill.Length)
                    {
                        fill = fill.Substring(0, index - 1) + paramList[i] + fill.Substring(index+1);
                    }
                    else
                    {
                        fill = fill.Substring(0, index - 1) + paramList[i];
                    }
                }
                else if (paramList[i].Length == 0)
                {
                    newIndex = index + 1;
                    continue;
                }
                // When neither side is a digit, i stays 0 and the search skips paramList[0].Length
                // characters, or one character when that is empty. If paramList is empty, this indexing throws.
                newIndex = index + paramList[i].Length;
            }
            else
            {
                break;
            }
        }
        return fill;
    }
    
    public static bool CheckStringIllegal(string name, UIFont font)
    {
        return CheckStringIllegal(name, font, false);
    }

    /// <summary>
    /// Returns true when every character has a glyph in the font's bitmap font, and also for null
    /// or empty names. Whitespace fails unless allowWihteSpace is set, in which case it passes
    /// without any glyph check.
    /// </summary>
    public static bool CheckStringIllegal(string name, UIFont font, bool allowWihteSpace)
    {
        if (string.IsNullOrEmpty(name))
            return true;

        for (int i = 0; i < name.Length; i++)
        {
            char c = name[i];
            BMGlyph bg = font.bmFont.GetGlyph((int)c);
            if (char.IsWhiteSpace(c))
            {
                if (allowWihteSpace)
                    continue;
                else
                    return false;
            }

            if (bg == null)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Replaces each non-whitespace character the font cannot draw with rep; whitespace is always
    /// kept, and null or empty input comes back unchanged.
    /// </summary>
    public static string ReplaceIllegalChar(string name, char rep, UIFont font)
    {
        if (string.IsNullOrEmpty(name))
            return name;

        string tempName = string.Empty;
        for (int i = 0; i < name.Length; i++)
        {
            char c = name[i];
            BMGlyph bg = font.bmFont.GetGlyph((int)c);
            if (bg == null && (!char.IsWhiteSpace(c)))
                tempName += rep;
            else
                tempName += c;
        }
        return tempName;
    }

    public static string SecondToStrTime(int seconds)
    {
        return SecondToStrTime(seconds, "HH:mm:ss");
    }

    /// <summary>
    /// Formats the seconds as a time of day counted from DateTime(0), so values past 24 hours wrap:
    /// 90061 seconds gives "01:01:01" with the day dropped. Negative input is clamped to 0.
    /// </summary>
    public static string SecondToStrTime(int seconds, string format)
    {
        if (seconds < 0)
            seconds = 0;

        System.DateTime time = new System.DateTime(0).AddSeconds(seconds);
        return time.ToString(format);
    }

    /// <summary>
    /// Splits format on ':' into day, hour and minute labels and appends only the nonzero parts;
    /// seconds are never shown. Example: 90061 with "d:h:m" gives 1 day, 3661 seconds left, 1 hour
    /// and 1 minute, so "1d1h1m". Under one minute the result is empty, and a nonzero part needs
    /// its label in the split, or the indexing throws.
    /// </summary>
    public static string DaySecondToStrTime(int seconds, string format)
    {
        if (seconds < 0)
            seconds = 0;

        string[] units = format.Split(new char[] { ':' });
        int days = seconds / 24 / 60 / 60;
        seconds -= 86400 * days;
        int hours = seconds / 60 / 60;
        int minutes = seconds / 60 % 60;
        int secs = seconds % 60;

        string result = string.Empty;
        if (days > 0)
            result = result + days.ToString() + units[0];
        if (hours > 0)
            result = result + hours.ToString() + units[1];
        if (minutes > 0)
            result = result + minutes.ToString() + units[2];
        return result;
    }
}
#endregion
