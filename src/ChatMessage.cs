/*
 * Turns one chat record into HTML for an NGUIHTML component and reacts to clicks on the links it
 * contains. Init picks a channel label and colour from the parent ChatUI, adds a clickable sender
 * or recipient link, fills in the message text or a boss notice template, turns certain characters
 * and patterns into "*", then renders. The links use an "event:<kind>_<payload>" form that
 * onLinkClicked parses to open card or rune details, or a user menu offering a friend request, a
 * whisper or a free battle. Height, MaxWidth and SetWidth share the lazily fetched NGUIHTML
 * reference with Init.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ChatMessage : MonoBehaviour
{
    /// <summary>
    /// Copied from the chat record in Init and exposed read-only as Counter.
    /// </summary>
    private int                 m_n32Counter;
	protected ChatCenter.Chat   m_pobjChat = null;
	protected ChatUI            m_pobjParent = null;
	protected NGUIHTML          m_pobjHtml = null;
    /// <summary>
    /// Fetches the NGUIHTML component on first use if Init has not yet done so.
    /// </summary>
    public float Height
    {
        get
        {
            if (m_pobjHtml == null)
            {
                m_pobjHtml = GetComponent<NGUIHTML>();
            }
            return m_pobjHtml.Height;
        }
    }
    public float MaxWidth
    {
        get
        {
            if (m_pobjHtml == null)
            {
                m_pobjHtml = GetComponent<NGUIHTML>();
            }
            return m_pobjHtml.maxLineWidth;
        }
    }

    public float CheckHeight//高度检测会过滤输入法的高度
    {
        get
        {
            // Subtracts one default font size from the rendered height, e.g. a height of 60 with
            // size 20 gives 40.
            return Height - HTMLEngine.HtEngine.DefaultFontSize;
        }
    }
    public int Counter { get { return m_n32Counter; } }

    public void Init(ChatUI parent, ChatCenter.Chat pobjChat)
	{
		m_pobjParent = parent;
		m_pobjChat = pobjChat;
        m_n32Counter = m_pobjChat.counter;
        if (m_pobjHtml == null)
        {
            m_pobjHtml = GetComponent<NGUIHTML>();
        }
        string tempchannelName = string.Empty;
        string mDestString = string.Empty;
        // Unlisted channel names leave the label empty and the font colour unchanged.
        switch (m_pobjChat.channelName)
        {
            case "sys":
                tempchannelName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Chat_sys");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorSystem;
                break;
            case "world":
                tempchannelName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Chat_world");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorCommon;
                break;
            case "legion":
                tempchannelName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Chat_gonghui");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorLegion;
                break;
            case "wisper":
                tempchannelName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Chat_pri");
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorWisper;
                break;
            case "Country":
                // Force ids 1 to 4 are swapped for localization keys; any other id is used as the
                // key as it stands.
                string tempStr = CountryData.Instance.Info.force_id.ToString();
                switch (tempStr)
                {
                    case "1":
                        tempStr = "王国";
                        break;
                    case "2":
                        tempStr = "森林";
                        break;
                    case "3":
                        tempStr = "荒蛮";
                        break;
                    case "4":
                        tempStr = "地狱";
                        break;
                }
                tempchannelName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(tempStr);
                m_pobjHtml.m_FontColor = m_pobjParent.m_colorCommon;
                break;
        }
        // System messages take the system label and colour whatever their channel.
        if (m_pobjChat.bIsSystem)
        {
            tempchannelName = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Chat_sys");
            m_pobjHtml.m_FontColor = m_pobjParent.m_colorSystem;
        }
        if (m_pobjChat.bNeedChannelName)
        {
            // The bracketed label starts the prefix; with bNeedChannelName false the prefix starts
            // empty.
            mDestString = "[" + tempchannelName + "]";
        }
        else
        {
            mDestString = string.Empty;
        }
        if (m_pobjChat.channelName == "wisper")
        {
            // An own whisper fills the localized Chat_pri_tip template with a link to the
            // recipient, using dstName as the link id and the name ChatUI returns for it as the
            // text.
            if (m_pobjChat.srcUID == UserData.Instance.Info.UID)
            {
                mDestString += Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Chat_pri_tip");
                mDestString = Common.FillString(mDestString, "<a href=\"event:user_" + m_pobjChat.dstName + "##" + m_pobjParent.GetUserName(m_pobjChat.dstName) + "\"><u>" + m_pobjParent.GetUserName(m_pobjChat.dstName) + "</u></a>");
            }
            else if (string.IsNullOrEmpty(m_pobjChat.srcUID))
            {
                // A whisper with no sender id drops the whole prefix, so only the content is
                // shown.
                mDestString = string.Empty;
            }
            else
            {
                // Links follow "event:user_<id>##<name>", which onLinkClicked splits on "##" to
                // get both parts.
                mDestString = mDestString + "<a href=\"event:user_" + m_pobjChat.srcUID + "##" + m_pobjChat.srcName + "\"><u>" + m_pobjChat.srcName + "</u></a>";
                mDestString += Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Chat_pri_tip2");
            }
        }
        else if(!m_pobjChat.bIsSystem)
        {            
            if (m_pobjChat.srcUID == UserData.Instance.Info.UID)
            {
                mDestString = mDestString + "<a href=\"event:user_" + m_pobjChat.srcUID + "##" + m_pobjChat.srcName + "\"><u>" + m_pobjChat.srcName + "</u></a>";
            }
            else
            {
                mDestString = mDestString + "<a href=\"event:user_" + m_pobjChat.srcUID + "##" + m_pobjChat.srcName + "\"><u>" + m_pobjChat.srcName + "</u></a>";
            }
        }
        if (m_pobjChat.type == Common.ChatMessageType.ChatMessageType_BossComingNotice && m_pobjChat.bBroadCast)
        {
            // The first part is kept as is; each later part is treated as a card id, e.g.
            // "a_101_205" turns 101 and 205 into card links when the database knows them, and
            // unknown ids stay as plain text.
            string[] temp = m_pobjChat.content.Split('_');
            for (int i = 1; i <  temp.Length; i++)
            {
                CardInfo tempInfo = Singleton<CardDataBase>.Instance.GetCardForID(temp[i]);
                if (tempInfo == null)
                {
                    continue;
                }
                temp[i] = "<a href=\"event:card_" + tempInfo.CardId + "\"><u>" + tempInfo.CardName + "</u></a>";
            }
            // The boss template replaces the whole prefix, so the channel label and sender link
            // are not shown for these notices.
            mDestString = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("bossComing");
            mDestString = Common.FillString(mDestString, temp);
        }
        else
        {
            // Only ordinary chat gets ": " after a non-empty prefix; whispers and system messages
            // join prefix and content directly.
            if (!m_pobjChat.bIsSystem && m_pobjChat.channelName != "wisper")
            {
                if (!string.IsNullOrEmpty(mDestString))
                {
                    mDestString = mDestString + ": ";
                }
            }
            mDestString = mDestString + m_pobjChat.content;
        }
        // Existing <br> tags are removed before newlines become <br>; in the other order the newly
        // inserted breaks would be stripped too.
        mDestString = mDestString.Replace("<br>", string.Empty);
        mDestString = mDestString.Replace("<br/>", string.Empty);
        mDestString = mDestString.Replace("\n", "<br>");
        // These characters and the matches of both ChatRex patterns, compared case-insensitively,
        // become "*" across the whole string, link markup included.
        mDestString = mDestString.Replace("$", "*");
        mDestString = mDestString.Replace("€", "*");
        mDestString = mDestString.Replace("÷", "*");
        mDestString = mDestString.Replace("×", "*");
        mDestString = mDestString.Replace("¢", "*");
        mDestString = mDestString.Replace("•", "*");
        mDestString = Regex.Replace(mDestString, ChatRex.reg_en8, "*", RegexOptions.IgnoreCase);
        mDestString = Regex.Replace(mDestString, ChatRex.reg_en9, "*", RegexOptions.IgnoreCase);
        
        // Process runs after html is set so the component renders the finished string.
        m_pobjHtml.html = mDestString;
        m_pobjHtml.Process();

    }

    public void SetWidth(int width)
    {
        if (m_pobjHtml == null)
        {
            m_pobjHtml = GetComponent<NGUIHTML>();
        }
        m_pobjHtml.maxLineWidth = width;
    }

    internal void onLinkClicked(GameObject senderGo)
    {
        NGUILinkText linkText = senderGo.GetComponent<NGUILinkText>();
        if (linkText != null)
        {
            string tempDestLinkText = linkText.linkText;
            // is not our link, return
            if (!tempDestLinkText.StartsWith("event:"))
            {
                return;
            }
            tempDestLinkText = tempDestLinkText.Replace("event:", string.Empty);
            // Lowercases only the kind up to and including the first '_', keeping the payload's
            // case, e.g. "Card_AbC" becomes "card_AbC"; with no '_' IndexOf gives -1 and the text
            // stays as it is.
            tempDestLinkText = tempDestLinkText.Substring(0, tempDestLinkText.IndexOf('_') + 1).ToLower() + tempDestLinkText.Substring(tempDestLinkText.IndexOf('_') + 1);
            if (tempDestLinkText.StartsWith("card_"))
            {
                // Payload parts split on '_': one part opens by id alone, two add a parsed second
                // value; three, four, or a fourth part starting with "/" use just the first two,
                // and five or more also pass level, exp and star, e.g. "1001_2_30_500_4" gives
                // level 30, exp 500, star 4. Non-numeric parts make int.Parse throw.
                string[] tempStr = tempDestLinkText.Replace("card_", string.Empty).Split('_');
                if (tempStr.Length == 1)
                {
                    TiptopCardDetails.CreateBaseCardID(tempStr[0], null, null, null, false);
                }
                else if (tempStr.Length == 2)
                {
                    TiptopCardDetails.CreateBaseCardID(tempStr[0],int.Parse(tempStr[1]), 0, null, null, null, false);
                }
                else
                {
                    if (tempStr.Length < 5 || tempStr[3].StartsWith("/"))
                    {
                        TiptopCardDetails.CreateBaseCardID(tempStr[0], int.Parse(tempStr[1]), 0, null, null, null, false);
                    }
                    else
                    {
                        int exp = int.Parse(tempStr[3]);
                        int level = int.Parse(tempStr[2]);
                        int starLevel = int.Parse(tempStr[4]);
                        TiptopCardDetails.CreateBaseCardID(tempStr[0], int.Parse(tempStr[1]), 0, exp, level, starLevel, null, null, null, false);
                    }                    
                }
            }
            else if (tempDestLinkText.StartsWith("rune_"))
            {
                // A rune link with more than one part uses the second as a parsed value and
                // ignores the rest.
                string[] tempStr = tempDestLinkText.Replace("rune_", string.Empty).Split('_');
                if (tempStr.Length == 1)
                {
                    TiptopCardDetails.CreateBaseRuneID(tempStr[0], null, null, null, false);
                }
                else
                {
                    TiptopCardDetails.CreateBaseRuneID(tempStr[0],int.Parse(tempStr[1]), 0, null, null, null, false);
                }
            }
            else if (tempDestLinkText.StartsWith("user_"))
            {
                // Empty pieces are dropped, so "42##" yields only the id and the name then comes
                // from ChatUI.GetUserName.
                string[] temp = tempDestLinkText.Replace("user_", string.Empty).Split(new string[]{"##"}, System.StringSplitOptions.RemoveEmptyEntries);
                string userID = temp[0];
                // Clicking one's own name does nothing.
                if (userID == UserData.Instance.Info.UID)
                {
                    return;
                }
                string userName = string.Empty;
                if (temp.Length < 2)
                {
                    userName = m_pobjParent.GetUserName(userID);
                }
                else
                {
                    userName = temp[1];
                }

                UISystem.Instance.CreateMessageBox("CommonWindows/UserOperationMsgBox", delegate(GameObject layer)
                {
                    MessageBox box = layer.GetComponent<MessageBox>();
                    box.SetCallback(delegate(int ret)
                    {
                        // The box callback maps 0 and 1 to closing only, 2 to a friend request, 3
                        // to a whisper and 4 to a free battle; other values do nothing.
                        if (ret == 0 || ret == 1)
                        {
                            return;
                        }
                        if (ret == 2)
                        {
                            WWWForm tempForm = new WWWForm();
                            tempForm.AddField("FUid", userID);
                            // The loading indicator is shown after the request is issued and
                            // hidden by OnLoadOK in the response callback, whether or not the
                            // request succeeded.
                            HttpClient.Instance.Request("friend.php?do=Apply", tempForm, delegate(Response response)
                            {
                                UISystem.Instance.OnLoadOK(this.gameObject);
                                if (!response.Success)
                                {
                                    DebugLog.Log("Apply Friend is error");
                                    return;
                                }
                                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject resbox)
                                {
                                    Alpha_MsgBox tempBox = resbox.GetComponent<Alpha_MsgBox>();
                                    tempBox.Init("已发送好友申请", "dialog_sclose");
                                });
                            });
                            UISystem.Instance.ShowLoading(this.gameObject);
                        }
                        else if (ret == 3)
                        {
                            m_pobjParent.WisperToTarget(userID, userName);
                        }
                        else if(ret == 4)
                        {
                            UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject bg)
                            {
                                BattleGround tempBattleBG = bg.GetComponent<BattleGround>();
                                tempBattleBG.StartFreeBattle(null,userID,false);
                            });
                        }
                    });
                });
            }
        }
    }
}
