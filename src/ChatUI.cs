using System.Collections.Generic;
using UnityEngine;

// The chat panel (on the main hub and in the country war). It shows ChatCenter's history as ChatMessage lines,
// the newest line on the closed bar, and sends the input to the chosen channel.
public class ChatUI : MonoBehaviour
{
    // Line colours by channel, read by ChatMessage.
    public Color m_colorSystem = new Color(1f, 0.84f, 0f);
    public Color m_colorCommon = Color.white;
    public Color m_colorLegion = new Color(0.4f, 1f, 0.4f);
    public Color m_colorWisper = new Color(1f, 0.5f, 1f);

    public GameObject m_objChatWindow;      // the open panel: channel buttons, input, send button
    public GameObject m_objMessageList;     // parent of the lines
    public GameObject m_objMessagePrefab;   // one line: NGUIHTML + ChatMessage
    public GameObject m_objNewChatNotice;   // on the closed bar while unread lines wait
    public GameObject m_objForceButton;     // the country channel, offered once IniChatForce has run
    public ChatMessage m_pobjLastMessage;   // the newest line, on the closed bar
    public UIInput m_pobjInput;
    public UILabel m_pobjChannel;           // where the input goes
    public int m_n32LineWidth = 560;
    public float m_fViewHeight = 300f;

    private List<ChatMessage> m_listMessages = new List<ChatMessage>();
    private Dictionary<string, string> m_dicUserNames = new Dictionary<string, string>();
    private int m_n32LastCounter;           // counter of the newest chat shown
    private bool m_bShow;
    private bool m_bForce;
    private string m_strChannel = "world";  // "world", "legion", "Country" or "wisper"
    private string m_strWisperUID;
    private string m_strWisperName;

    void Awake()
    {
        m_objForceButton.SetActive(false);
        Show(false);
    }

    void Update()
    {
        ChatCenter center = ChatCenter.Instance;
        List<ChatCenter.Chat> chats = center.Chats;
        for (int i = center.GetNewChatIndex(m_n32LastCounter); i < chats.Count; i++)
        {
            AddMessage(chats[i]);
        }

        // Dirty is ChatCenter's "new chat" flag: an open panel has shown everything.
        if (m_bShow)
        {
            center.Dirty = false;
        }
        bool notice = !m_bShow && center.Dirty;
        if (m_objNewChatNotice.activeSelf != notice)
        {
            m_objNewChatNotice.SetActive(notice);
        }
    }

    public bool GetChatShow()
    {
        return m_bShow;
    }

    public void OnShutDownChatUI()
    {
        Show(false);
    }

    // The name last seen with a uid (a line's sender or a whisper target); the uid itself when none was.
    public string GetUserName(string uid)
    {
        string name;
        if (uid != null && m_dicUserNames.TryGetValue(uid, out name))
        {
            return name;
        }
        return uid;
    }

    // From a player link in a line: the input now whispers to that player.
    public void WisperToTarget(string uid, string name)
    {
        m_strWisperUID = uid;
        m_strWisperName = name;
        m_dicUserNames[uid] = name;
        m_strChannel = "wisper";
        Show(true);
        m_pobjInput.selected = true;
    }

    // In the country war the force channel is offered and chosen.
    public void IniChatForce()
    {
        m_bForce = true;
        m_objForceButton.SetActive(true);
        SelectChannel("Country");
    }

    // UI callbacks
    private void OnClickOpenChat()
    {
        Show(true);
    }

    private void OnClickCloseChat()
    {
        Show(false);
    }

    private void OnClickWorld()
    {
        SelectChannel("world");
    }

    private void OnClickLegion()
    {
        SelectChannel("legion");
    }

    private void OnClickCountry()
    {
        if (m_bForce)
        {
            SelectChannel("Country");
        }
    }

    // ChatCenter drops what it can't send (no legion, a ban); the server's echo brings the line back.
    private void OnClickSend()
    {
        string content = m_pobjInput.text;
        if (string.IsNullOrEmpty(content) || content.Trim().Length == 0)
        {
            return;
        }
        switch (m_strChannel)
        {
        case "legion":
            ChatCenter.Instance.SendToLegion(content);
            break;
        case "Country":
            if (CountryData.Instance.Info == null)
            {
                return;
            }
            ChatCenter.Instance.SendToForce(content, CountryData.Instance.Info.force_id.ToString());
            break;
        case "wisper":
            ChatCenter.Instance.SendToTarget(m_strWisperUID, content);
            break;
        default:
            ChatCenter.Instance.SendToWorldChannel(content);
            break;
        }
        m_pobjInput.text = string.Empty;
    }

    private void Show(bool show)
    {
        m_bShow = show;
        m_objChatWindow.SetActive(show);
        m_objMessageList.SetActive(show);
        if (show)
        {
            SelectChannel(m_strChannel);
        }
        else
        {
            m_pobjInput.selected = false;
        }
    }

    private void SelectChannel(string channel)
    {
        m_strChannel = channel;
        StringIDTable table = Singleton<LanguageSystem>.Instance.IDTable;
        switch (channel)
        {
        case "legion":
            m_pobjChannel.text = table.GetUIString("Chat_gonghui");
            break;
        case "Country":
            m_pobjChannel.text = table.GetUIString(ForceName(CountryData.Instance.Info == null ? 0 : CountryData.Instance.Info.force_id));
            break;
        case "wisper":
            m_pobjChannel.text = table.GetUIString("Chat_pri") + " " + m_strWisperName;
            break;
        default:
            m_pobjChannel.text = table.GetUIString("Chat_world");
            break;
        }
    }

    // The text ids ChatMessage uses for the force names.
    private static string ForceName(int forceID)
    {
        switch (forceID)
        {
        case 1:
            return "王国";
        case 2:
            return "森林";
        case 3:
            return "荒蛮";
        case 4:
            return "地狱";
        }
        return forceID.ToString();
    }

    private void AddMessage(ChatCenter.Chat chat)
    {
        m_n32LastCounter = chat.counter;
        if (!string.IsNullOrEmpty(chat.srcUID) && !string.IsNullOrEmpty(chat.srcName))
        {
            m_dicUserNames[chat.srcUID] = chat.srcName;
        }

        GameObject item = NGUITools.AddChild(m_objMessageList, m_objMessagePrefab);
        item.name = "chat" + chat.counter.ToString("D6");
        ChatMessage message = item.GetComponent<ChatMessage>();
        if (message == null)
        {
            message = item.AddComponent<ChatMessage>();
        }
        message.SetWidth(m_n32LineWidth);
        message.Init(this, chat);
        m_listMessages.Add(message);

        m_pobjLastMessage.SetWidth(m_n32LineWidth);
        m_pobjLastMessage.Init(this, chat);

        while (m_listMessages.Count > Common.CHAT_MAX_KEEP)
        {
            Destroy(m_listMessages[0].gameObject);
            m_listMessages.RemoveAt(0);
        }
        Layout();
    }

    // Lines stack downwards from the top of the list; once they are taller than the view, the list moves up so
    // the newest line sits at the bottom.
    private void Layout()
    {
        float y = 0f;
        foreach (ChatMessage message in m_listMessages)
        {
            message.transform.localPosition = new Vector3(0f, -y, 0f);
            y += message.Height;
        }
        Vector3 pos = m_objMessageList.transform.localPosition;
        m_objMessageList.transform.localPosition = new Vector3(pos.x, Mathf.Max(0f, y - m_fViewHeight), pos.z);
    }
}
