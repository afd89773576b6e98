/*
 * Keeps one persistent chat connection, turns its packets into a capped chat history or into UI
 * broadcasts, and sends chat lines to whisper targets and channels. The Instance getter finds or
 * creates the component, runs Init once to register packet handlers with Protocol, and keeps the
 * object across scene loads. ConnectChat starts a loop in Update: every five seconds it either
 * sends a heartbeat or tears down the connection and reconnects. A login ack marks the session
 * logged in, sends the first heartbeat and joins the legion channel. A ban packet sets a flag that
 * makes every Send method return without sending until the next successful login ack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.Text;
using LitJson;


public class ChatCenter : MonoBehaviour
{
	/// <summary>
	/// Set by OnBan and cleared by OnLoginAck; while true, SendToTarget, SendToWorldChannel,
	/// SendToLegion and SendToForce return without sending anything, but EnterChannel and
	/// EnterChannel2 are not gated.
	/// </summary>
	private bool m_bIsBan; // 封号状态

	/// <summary>
	/// One entry in the chat history; handlers fill it from a server packet or from local strings
	/// and pass it to AddChat.
	/// </summary>
	public class Chat
	{
		/// <summary>
		/// Set from the shared static counter at construction, so the first Chat gets 1 and later
		/// ones get larger values; GetNewChatIndex compares against it.
		/// </summary>
		public int counter;
		/// <summary>
		/// Shared by every Chat and never reset here, not even by ClearChat, so counters keep
		/// rising for the life of the process.
		/// </summary>
		public static int s_counter = 0;

		public Common.ChatMessageType type;
		public string channelName;
		public bool bIsSystem;

		/// <summary>
		/// Defaults to true; whisper and target messages, return code 3 notices and the login
		/// welcome set it to false, while channel chats and boss awards keep true.
		/// </summary>
		public bool bBroadCast = true;     // 是否广播
		/// <summary>
		/// Cleared only for the return code 3 notice and for boss award lines.
		/// </summary>
		public bool bNeedChannelName = true;

		public string srcUID;
		public string srcName;
		public string dstName;
		public string content;

		public DateTime time;
		public Chat()
		{
			counter = ++s_counter;
		}
	};

	/// <summary>
	/// Initialised in Init and pumped once per frame in Update; every outgoing packet in this class
	/// goes through it.
	/// </summary>
	private TcpClient m_objTcpClient = new TcpClient();
	/// <summary>
	/// Parsed from the ban packet in OnBan; in this class it is only logged.
	/// </summary>
	private int m_n32BanTime;
	
	
    private  static ChatCenter _instance = null;

	/// <summary>
	/// Turned on by ConnectChat and off by Disconnect; while off, Update neither sends heartbeats
	/// nor reconnects.
	/// </summary>
	private bool   m_bAutoConnect = false;

	/// <summary>
	/// Destroys a second ChatCenter only when another instance is already stored; _instance is
	/// assigned only inside the Instance getter, so a scene copy created before that getter runs
	/// survives this check.
	/// </summary>
	void Awake()
	{
		if (_instance != null && _instance != this)
		{            
			DestroyImmediate(gameObject);            
		    return;            
		} 
	}

	
	/// <summary>
	/// Set by a successful login ack and cleared by Disconnect; Update requires it before sending a
	/// heartbeat, otherwise it reconnects.
	/// </summary>
	bool m_bLogined = false;
	/// <summary>
	/// Real time of the last Update check or of the last ConnectChat call; checks run when more
	/// than 5 seconds have passed since then.
	/// </summary>
	float m_fTimer;

	// for hearbeat delay
	Queue<float>      m_queHearBeatQueue;
	// List of chat 
	List<Chat>        m_listChats;

	/// <summary>
	/// Returns the live list itself, not a copy, so callers see later additions and trimming; it
	/// stays null until Init has run through Instance.
	/// </summary>
	public List<Chat> Chats{get{return m_listChats;}}

	/// <summary>
	/// Stores a chat, flags Dirty and trims the history so no more than 100 entries are kept.
	/// </summary>
	private void AddChat(Chat chat)
	{
		// 过滤的消息
		if( chat.bIsSystem && string.IsNullOrEmpty(chat.content))
		{
			return ;
		}

		m_listChats.Add(chat);
		Dirty = true;

		// Removes from the front, the oldest end, so adding a 101st chat drops the entry at index
		// 0.
		while (m_listChats.Count > 100)
			m_listChats.RemoveAt(0);
	}

	public void ClearChat()
	{
		m_listChats.Clear();
		// Clears the history but not Chat.s_counter, so counters of later chats still continue
		// past the old ones.
		Dirty = false;
	}


	/// <summary>
	/// Returns the list index of the first chat newer than the given counter by scanning from the
	/// newest entry backwards. With counters [5,6,7] and counter 6 the loop stops at index 1 and
	/// returns 2, so only chat 7 is new. It returns 0 if every entry is newer, or if the entry was
	/// trimmed away, and returns Count if nothing is newer.
	/// </summary>
	public int GetNewChatIndex(int counter)
	{
		int ret = m_listChats.Count - 1;
		for (; ret >= 0; --ret)
		{
			if (m_listChats[ret].counter <= counter)
				break;
		}
		return ret + 1;
	}


	bool m_bNoticeNewChat;
	/// <summary>
	/// Set to true by AddChat and to false by ClearChat; nothing else in this class resets it, so
	/// readers clear it themselves after consuming new chats.
	/// </summary>
	public bool Dirty
	{
		get{ return m_bNoticeNewChat;}
		set{ m_bNoticeNewChat = value;}
	}


    /// <summary>
    /// Lazily resolves the singleton. It reuses a ChatCenter from the scene or creates a new
    /// GameObject, then runs Init and marks the object DontDestroyOnLoad. This happens once,
    /// because later calls find _instance set.
    /// </summary>
    public static ChatCenter Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ChatCenter)) as ChatCenter;
                if (_instance == null)
                {
					GameObject go = new GameObject();
					// AddComponent runs Awake at once, while _instance is still null, so the new
					// component is not destroyed by the duplicate check.
					_instance = go.AddComponent<ChatCenter>();

                }
				_instance.Init();
                _instance.gameObject.name = "ChatCenter";
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

	// Functions
	private void Init()
	{
		// Creates the chat list and the heartbeat queue, initialises the TCP client and binds each
		// server message id to its handler; each handler gets the raw packet bytes.
		Debug.Log ("Init!!!!!!!!!!!!");
		m_listChats = new List<Chat>();

		m_queHearBeatQueue = new Queue<float>();
		m_objTcpClient.Init();

		Protocol.RegisterMsg((int)Protocol.MSG_TYPE.MSG_RETURN_MESSAGE, new Protocol.MsgHandler(OnReturnCode));

		Protocol.RegisterMsg((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_LOGIN_ACK,   new Protocol.MsgHandler(OnLoginAck));
		Protocol.RegisterMsg((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_HEART_ACK,  new Protocol.MsgHandler(OnHeartAck));

		Protocol.RegisterMsg((int)Protocol.CHAT_SERVER_TO_CLIENT.CHAT_ENTER_CHANNEL_SUCESS,  new Protocol.MsgHandler(OnEnterChannelSucess));
		Protocol.RegisterMsg((int)Protocol.CHAT_SERVER_TO_CLIENT.CHAT_ENTER_CHANNEL_FAILURE,  new Protocol.MsgHandler(EnterChannelFailure));
		Protocol.RegisterMsg((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_CHANNEL_CHAT,  new Protocol.MsgHandler(OnServerToChannel));
		Protocol.RegisterMsg((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_TARGET_CHAT,  new Protocol.MsgHandler(OnServerToTarget));

		Protocol.RegisterMsg((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_LOGIN_BAN,   new Protocol.MsgHandler(OnBan));
    }
	
	// Public functions
	public void SendToTarget(string targetid, string content)
	{
		// Banned players' whispers are dropped silently with no local notice.
		if(m_bIsBan)
		{
			return;
		}
		
		// Packet layout is the header struct, then the target id string, then the filtered
		// content; the message buffer is closed once it has been sent.
		Protocol.SendToTarget sdm = new Protocol.SendToTarget(0);

		sdm.m_n32MessageType = (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_TARGET_CHAT;
		Protocol.Message m = new Protocol.Message();
		m.AddObject(sdm);
		m.AddString(targetid);
		// Content passes through the language system's sensitive-word filter before sending, so
		// the server receives the filtered text.
		m.AddString(Singleton<LanguageSystem>.Instance.Sensitive.Filter(content));
		m_objTcpClient.Send(m.Result(), m.Length());
		m.Close();
	}
	
	public void SendToWorldChannel(string content)
	{
		if(m_bIsBan)
		{
			return;
		}
		
		Protocol.SendToChannel sdm = new Protocol.SendToChannel(0);
		sdm.m_n32MessageType = (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT;
		Protocol.Message m = new Protocol.Message();
		m.AddObject(sdm);
		// Fixed channel key for world chat; incoming channel chat that has neither the legion nor
		// the country prefix is shown as "world".
		m.AddString("chat_world");
		m.AddString(Singleton<LanguageSystem>.Instance.Sensitive.Filter(content));
		m_objTcpClient.Send(m.Result(), m.Length());
		m.Close();
	}
	
	public void SendToLegion(string content)
	{
		// Players without a legion, or with legion id 0, cannot send to a legion channel.
		if(UserData.Instance.Legion == null)
		{
			return;
		}
		if(m_bIsBan || UserData.Instance.Legion.LegionID == 0)
		{
			return;
		}
		
		Protocol.SendToChannel sdm = new Protocol.SendToChannel(0);
		sdm.m_n32MessageType = (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT;
		Protocol.Message m = new Protocol.Message();
		m.AddObject(sdm);
		// Channel key is "Legion_" plus the id, for example legion 42 gives "Legion_42", the same
		// key EnterChannel joins and OnServerToChannel filters on.
		m.AddString("Legion_" + UserData.Instance.Legion.LegionID);
		m.AddString(Singleton<LanguageSystem>.Instance.Sensitive.Filter(content));
		m_objTcpClient.Send(m.Result(), m.Length());
		m.Close();
	}

	public void SendToForce(string content, string forceid)
	{
		// The forceid argument is only compared with "0" to decide whether to send at all.
		if(m_bIsBan || forceid == "0")
		{
			return;
		}
		
		Protocol.SendToChannel sdm = new Protocol.SendToChannel(0);
		sdm.m_n32MessageType = (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT;
		Protocol.Message m = new Protocol.Message();
		m.AddObject(sdm);
		// The channel key uses the force id from CountryData, for example 3 gives "Country_3",
		// matching EnterChannel2 and the receive filter.
		m.AddString("Country_" + CountryData.Instance.Info.force_id);
		m.AddString(Singleton<LanguageSystem>.Instance.Sensitive.Filter(content));
		m_objTcpClient.Send(m.Result(), m.Length());
		m.Close();
	}

	// Server Message Dispatch
	private bool OnServerToTarget(byte[] buffer)
	{
		Debug.Log ("Buffer!!!!!!!!!!!!");
		// Parses the packet as a target message and dispatches on its message type. Only the
		// whisper, 200 and 201 cases create a chat record; the others update user data or
		// broadcast to the UI.
		Protocol.ServerToTarget ack = Protocol.ServerToTarget.Parse(buffer);
		Protocol.ServerToChannel cch = Protocol.ServerToChannel.Parse(buffer);
		Chat objChat = null;
		switch (ack.m_n32MessageType)
		{
		case  (int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_SERVER_NOTIFICATION:
			{
				// Server notifications are acted on by their content keyword in
				// OnServerNotification and are not added to the history.
				OnServerNotification(ack);
				Debug.Log(ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
			}
			break;

		case (int)Protocol.CHAT_SERVER_TO_CLIENT.CHAT_WISPER:
			{
				objChat = new Chat();
				objChat.channelName = "wisper";
				objChat.bIsSystem = false;
			}
			break;

		// Type 200 becomes a system chat labelled with the legion channel name.
		case 200: //legion_sys
		{
			objChat = new Chat();
			objChat.channelName = "legion";
			objChat.bIsSystem = true;
		}
		break;

		// Type 201 becomes a system chat in the "sys" channel.
		case 201: //system
		{
			objChat = new Chat();
			objChat.channelName = "sys";
			objChat.bIsSystem = true;
		}
		break;

		case 202: // 战报
			{
				OnLegionBattle(ack );
			}
			break;
		// Types 203 to 208 and 207 forward the raw content string to UI listeners under a fixed
		// event name; type 210 broadcasts with no argument.
		case 207:
		{
			UISystem.Instance.BroadcastMessage("OnBuffCDUpdateByChat", ack.content);
			break;
		}
		case 203:
		{
			UISystem.Instance.BroadcastMessage("OnCountryMyInfoUpdataByChat", ack.content);
			break;
		}
		case 204:
		{
			UISystem.Instance.BroadcastMessage("OnCountryPointUpdataByChat", ack.content);
			break;
		}
		case 205:
		{
			UISystem.Instance.BroadcastMessage("OnCountryInfoUpdataByChat", ack.content);
			break;
		}
		case 206:
		{
			UISystem.Instance.BroadcastMessage("OnCountryMapUpdataByChat", ack.content);
			break;
		}
		case 208:
		{
			UISystem.Instance.BroadcastMessage("OnCountryCaifuInfoUpdataByChat", ack.content);
			break;
		}
		case 210:
		{
			DebugLog.Log("OnSpriteWarBattleByChat");
			UISystem.Instance.BroadcastMessage("OnSpriteWarBattleByChat");
			break;
		}
		default:
		{
			Debug.Log("TpTarget-------(): " + ack.m_n32MessageType);
		}
		break;
		}

		// Shared fill for every record this handler creates: it is never broadcast, its type is
		// the packet's message type, and the time is the local receive time.
		if (objChat != null)
		{
			objChat.bBroadCast = false;
			
			objChat.type = (Common.ChatMessageType)ack.m_n32MessageType;
			objChat.srcUID = ack.src_id;
			objChat.srcName = ack.src_name;
			objChat.dstName = ack.dst_name;
			
			objChat.content = ack.content;
			objChat.time = DateTime.Now;

			AddChat(objChat);

		}

		DebugLog.Log(ack.src_name + "(" + ack.src_id + ") to " + ack.dst_name + " : " + ack.content);
		// Returns true for every message type, known or not.
		return true;
	}
	
	private bool OnServerToChannel(byte[] buffer)
	{
		// Parses the packet as a channel message; channel chats are routed by the prefix of
		// dst_name, and event types call their own handlers.
		Protocol.ServerToChannel ack = Protocol.ServerToChannel.Parse(buffer);
		
		Chat objChat = null;
		switch (ack.m_n32MessageType)
		{
		case (int)Protocol.CHAT_SERVER_TO_CLIENT.SCTC_SYSTEM_MESSAGE :
		{
			objChat = new Chat();
			objChat.channelName = "sys";
			objChat.bIsSystem = true;
		}
		break;
		case (int)Protocol.CHAT_SERVER_TO_CLIENT.SCTC_CHANNEL_CHAT:
		{
			objChat = new Chat();
			// Chat for a legion other than the player's is dropped; the break leaves the whole
			// switch with objChat null, so nothing is stored, though the discarded Chat has
			// already used up a counter value.
			if( ack.dst_name.StartsWith("Legion_"))
			{
				// Replace strips the prefix so that "Legion_42" gives "42", and the result is
				// parsed as an int for the comparison.
				string szLegionID = ack.dst_name.Replace("Legion_", string.Empty);
				if( UserData.Instance.Legion.LegionID != System.Int32.Parse(szLegionID))
				{
					objChat = null;
					break;
				}

				objChat.channelName = "legion";

			}else if(ack.dst_name.StartsWith("Country_"))
			{
				// Same filtering for country channels: "Country_3" is kept only when the player's
				// force_id is 3.
				string szforceID = ack.dst_name.Replace("Country_", string.Empty);
				if( CountryData.Instance.Info.force_id != System.Int32.Parse(szforceID))
				{
					objChat = null;
					break;
				}
				objChat.channelName = "Country";
			}
			else
			{
				objChat.channelName = "world";
			}

			objChat.bIsSystem = false;
		}
		break;
		case ( int )Protocol.CHAT_SERVER_TO_CLIENT.WORLD_BOSS_ACTIVE:
			OnWorldBossActive(ack);
			break;
		case ((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTC_SERVER_NOTIFICATION):
		{
			objChat = new Chat();
			objChat.channelName = "sys";
			objChat.bIsSystem = true;
		}
		break;
		case ((int)Protocol.CHAT_SERVER_TO_CLIENT.WORLD_BOSS_HP):
		{
			OnWorldBossHP(ack);
		}
		break;
		case ((int)Protocol.CHAT_SERVER_TO_CLIENT.COUNTRY_WAR_HP):
		{
			OnWorldWarHP(ack);
		}
		break;
		case ((int)Protocol.CHAT_SERVER_TO_CLIENT.COUNTRY_WAR_END_HP):
		{
			OnWorldWarEndHP(ack);
		}
		break;
		case ((int)Protocol.CHAT_SERVER_TO_CLIENT.WORLD_BOSS_AWARD):
		{
			OnWorldBossAward(ack);
		}
		break;
		case ((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTC_SYSTEM_CHANNEL_CHAT):
		{
			objChat = new Chat();
			objChat.channelName = "legion";
			objChat.bIsSystem = false;
		}
		break;
		// This type is accepted and ignored.
		case ((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTC_NEW_USED_MESSAGE):
		{
			break;
		}
		case ( int )Protocol.CHAT_SERVER_TO_CLIENT.SPRITE_TREE_START:
		{
			OnWorldTreeShow();
			break;
		}
		case ( int )Protocol.CHAT_SERVER_TO_CLIENT.SPRITE_TREE_END:
		{
			OnWorldTreeHide();
			break;
		}
		case ( int )Protocol.CHAT_SERVER_TO_CLIENT.THEIVE_BOSS_START:
		{
			OnThiefBossShow();
			break;
		}
		case ( int )Protocol.CHAT_SERVER_TO_CLIENT.THEIVE_BOSS_END:
		{
			OnThiefBossHide();
			break;
		}
		case ( int )Protocol.CHAT_SERVER_TO_CLIENT.SPRITE_WAR_START:
		{
			OnSpriteWarShow();
			break;
		}
		case ( int )Protocol.CHAT_SERVER_TO_CLIENT.SPRITE_WAR_END:
		{
			OnSpriteWarHide();
			break;
		}
		default : 
		{
			MonoBehaviour.print("OnServerToChannelend:+++++++" + ack.m_n32MessageType);
			break;
		}
			
		}
		
		if (objChat != null)
		{		
			objChat.type = (Common.ChatMessageType)ack.m_n32MessageType;
			objChat.srcUID = ack.src_id;
			objChat.srcName = ack.src_name;
			// When the source id starts with "php" and the name equals the id, the sender name is
			// shown as empty rather than the raw id.
			if( ack.src_id.StartsWith ("php") && ack.src_name == ack.src_id )
			{
				objChat.srcName = string.Empty;
			}
			
			objChat.dstName = ack.dst_name;
	
			objChat.content = ack.content;
			objChat.time = DateTime.Now;
			
			AddChat(objChat);

		}
		
		return true;
	}
	
	private bool OnBan(byte[] buffer)
	{
		// The ban payload comes after the Ban struct: a 4-byte int length, then that many UTF-8
		// bytes holding the ban time as decimal text. For a struct of S bytes the length is read
		// at offset S and the text starts at S+4.
		int n32Len = Marshal.SizeOf(typeof(Protocol.Ban));
		int n32PacketLen = (int)Protocol.BytesToStruct(buffer, n32Len, typeof(int));
		n32Len += 4;
		string banTimeStr = Encoding.UTF8.GetString(buffer, n32Len, n32PacketLen);
		// int.Parse throws if the text is not a plain integer, and then the ban flag is not set.
		m_n32BanTime = int.Parse(banTimeStr);
		m_bIsBan = true;
		DebugLog.Log (" ban time " + m_n32BanTime);
		return true;
	}
	
	void Update()
	{
		// Pumps the client every frame and copies its connected state to GameClient, whether or
		// not auto-connect is on.
		m_objTcpClient.Update();
		GameClient.Instance.m_bConnectTcp = m_objTcpClient.isConnected();


		// Uses realtimeSinceStartup, so time scale has no effect. A heartbeat is sent only when
		// connected, logged in and with no earlier heartbeat still unanswered; any other state,
		// including one heartbeat left without an ack for a full 5 second window, triggers a
		// reconnect.
		if(m_bAutoConnect && (Time.realtimeSinceStartup - m_fTimer) > 5f)
		{
			m_fTimer = Time.realtimeSinceStartup;

			if(m_objTcpClient.isConnected() && m_bLogined && m_queHearBeatQueue.Count == 0)
			{
				SendHeart();
			}else
			{
				// Disconnect clears m_bAutoConnect, so ConnectChat must follow it to switch the
				// loop back on.
				Disconnect();

				ConnectChat();
			}
		}
	}
	
	public void ConnectChat()
	{
		// Resets the timer so the first heartbeat or reconnect check comes 5 seconds after
		// connecting.
		m_bAutoConnect = true;
		m_fTimer = Time.realtimeSinceStartup;
		
		Connect();
	}

	private void Connect()
	{
		// Drops outstanding heartbeats so that requests from an old connection do not count
		// against the new one.
		if(m_queHearBeatQueue != null)
		{
			m_queHearBeatQueue.Clear();
		}
		// Returns early while already connected; the queue has still been cleared.
		if(m_objTcpClient.isConnected())
		{
			return;
		}
		Debug.Log("Common.m_strPassPort length======" + PlayerPrefs.GetString("PassPort").Length);

		// The chat server address comes from the JSON stored under the "PassPort" preference,
		// using its GS_CHAT_IP and GS_CHAT_PORT fields.
		JsonData jd = JsonMapper.ToObject(PlayerPrefs.GetString("PassPort"));
		if (jd == null)
		{
			DebugLog.LogError("Connect Chat Server Error: No Passport");
			return;
		}
		m_objTcpClient.Connect(jd["GS_CHAT_IP"].ToString(), int.Parse(jd["GS_CHAT_PORT"].ToString()));
	}

	public void Disconnect()
	{
		// Stops the Update loop and the logged-in state but leaves the ban flag and the chat
		// history unchanged.
		m_bAutoConnect = false;
		m_bLogined = false;

		m_objTcpClient.Disconnect();
	}

	private bool OnReturnCode(byte[] buffer)
	{
		// The result code is an int that follows the NullMsg header; packets whose header type is
		// not a return message are ignored.
		Protocol.NullMsg ack = (Protocol.NullMsg)Protocol.BytesToStruct(buffer, typeof(Protocol.NullMsg));
		int n32Len = Marshal.SizeOf(typeof(Protocol.NullMsg));
		
		if (ack.head.type != (int)Protocol.MSG_TYPE.MSG_RETURN_MESSAGE)
			return true;

		int n32Code = (int)Protocol.BytesToStruct(buffer, n32Len, typeof(int));
		switch (n32Code)
		{
		// Code 1 stops the auto-reconnect loop and shows a dialog whose confirm callback,
		// OnErrorConfirm, logs the player out of the game.
		case 1:
			DebugLog.Log("*****error*****error*****player will live game*****error*****error*****");
			Disconnect();
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
			{
				Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox>();
				script.Init("chat_dup_login", "dialog_sclose");
				script.SetCallback(OnErrorConfirm);
			});
			break;
		case 2:
			// Only logged here; if m_bLogined is still false, the next 5-second check in Update
			// disconnects and reconnects.
			DebugLog.Log("player doesn't login, will reconnect Chat Server");
			break;
		case 3:
			// Code 3 adds a local notice to the whisper channel, using the localized
			// "Chat_pri_fail" text, with no sender fields set.
			Chat objChat = new Chat();
			objChat.channelName = "wisper";
			objChat.bIsSystem = false;
			objChat.bBroadCast = false;
			objChat.bNeedChannelName = false;
			objChat.type = Common.ChatMessageType.ChatMessageType_Channel;
			objChat.content = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Chat_pri_fail");
			objChat.time = DateTime.Now;
			AddChat(objChat);
			break;
			

		}
		return true;
	}

	/// <summary>
	/// Broadcasts the same event name as case 203 in OnServerToTarget, with the same content
	/// argument.
	/// </summary>
	private void OnCountryMyInfoUpdata(Protocol.ServerToChannel ack)
	{
		UISystem.Instance.BroadcastMessage("OnCountryMyInfoUpdataByChat", ack.content);
	}

	/// <summary>
	/// Same event name as case 206 in OnServerToTarget.
	/// </summary>
	private void OnCountryMapInfoUpdata(Protocol.ServerToChannel ack)
	{
		UISystem.Instance.BroadcastMessage("OnCountryMapUpdataByChat", ack.content);
	}
	
	/// <summary>
	/// Same event name as case 205 in OnServerToTarget.
	/// </summary>
	private void OnCountryWarInfoUpdata(Protocol.ServerToChannel ack)
	{
		UISystem.Instance.BroadcastMessage("OnCountryInfoUpdataByChat", ack.content);
	}

	private bool OnLoginAck(byte[] buffer)
	{
		// The ack carries an int right after the NullMsg header; any value other than 1 returns
		// false and leaves the login and ban state unchanged.
		int n32Len2 = Marshal.SizeOf(typeof(Protocol.NullMsg));
		
		int n32GsId = (int)Protocol.BytesToStruct(buffer, n32Len2, typeof(int));
		
		if(n32GsId != 1)
		{
			return false;
		}
		
		m_bLogined = true;
		m_bIsBan = false;
		// The first heartbeat goes out at once, so the queue holds one entry that the next ack
		// should clear before the next 5-second check.
		SendHeart();
		
		EnterChannel();
		// The history is not cleared by Disconnect, so the welcome line is added only on the first
		// login of an empty history; its time is left at the default DateTime.
		if (Chats.Count == 0)
		{
			ChatCenter.Chat objChat = new ChatCenter.Chat();
			objChat.bIsSystem = true;
			objChat.channelName = "sys";
			objChat.bBroadCast = false;
			objChat.content = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("chat_welcome");
			AddChat(objChat);
		}

		return true;
	}

	/// <summary>
	/// Joins the "Legion_&lt;id&gt;" channel; called after login and when a legion lookup reports a
	/// nonzero id. Players without a legion join nothing.
	/// </summary>
	private void EnterChannel()
	{
		if (UserData.Instance.Legion == null)
			return;
		
		if (UserData.Instance.Legion.LegionID == 0)
			return;
		
		
		Protocol.EnterChannel enterchannel =  new Protocol.EnterChannel(0);

		string key = "Legion_" + UserData.Instance.Legion.LegionID;
		Protocol.Message emsg = new Protocol.Message();
		emsg.AddObject(enterchannel);
		emsg.AddString(key);
		m_objTcpClient.Send(emsg.Result(), emsg.Length());
		
		emsg.Close();
	}
	
	// 加入宗教聊天室;
	public void EnterChannel2()
	{
		// Joins "Country_<force_id>"; it returns early when country info is missing or the legion
		// id is 0.
		if (CountryData.Instance.Info == null)
			return;
		
		if (UserData.Instance.Legion.LegionID == 0)
			return;
		
		Protocol.EnterChannel enterchannel =  new Protocol.EnterChannel(0);
		string key = "Country_" + CountryData.Instance.Info.force_id ;
		Protocol.Message emsg = new Protocol.Message();
		emsg.AddObject(enterchannel);
		emsg.AddString(key);
		m_objTcpClient.Send(emsg.Result(), emsg.Length());
		
		emsg.Close();     
	}

	private bool OnHeartAck(byte[] buffer)
	{
		// Each ack removes one pending heartbeat; an ack with nothing pending only logs a warning.
		if (m_queHearBeatQueue.Count == 0)
		{
			DebugLog.LogWarning("Error: HeartBeat ack not respond to a req");
			return true;
		}
		m_queHearBeatQueue.Dequeue();

		return true;
	}

    private void SendHeart()
    {
        // The queue length is the number of unanswered heartbeats, which Update reads to decide
        // between heartbeat and reconnect.
        m_queHearBeatQueue.Enqueue(Time.realtimeSinceStartup);
        Protocol.Heart em = new Protocol.Heart(0);
        // The header size excludes the size field itself; for example a 12-byte struct with a
        // 4-byte int size field gives 8.
        em.head.size = Marshal.SizeOf(typeof(Protocol.Heart)) - Marshal.SizeOf(em.head.size.GetType());
        byte[] msg = Protocol.StructToBytes(em);

        m_objTcpClient.Send(msg, Marshal.SizeOf(typeof(Protocol.Heart)));
    }

	private bool OnGetLiveFriendList(byte[] buffer)
	{
		// Reads the friend list struct and logs its header size and friend count.
		Protocol.FriendsListLive ack = (Protocol.FriendsListLive)Protocol.BytesToStruct(buffer, typeof(Protocol.FriendsListLive));
		DebugLog.Log("Live Friends " + ack.head.size + " " + ack.m_n32FriendsCnt);
		return true;
	}


    //-----------------------频道-----------------------
    private bool OnEnterChannelSucess(byte[] buffer)
    {
        Protocol.EnterChannelSucess ack = (Protocol.EnterChannelSucess)Protocol.BytesToStruct(buffer, typeof(Protocol.EnterChannelSucess));

        int n32Len = Marshal.SizeOf(typeof(Protocol.EnterChannelSucess));

        // The channel key runs from after the struct and a 4-byte length prefix to the end of the
        // packet, whose total length is head.size plus the size field. For example head.size 20
        // with a 4-byte size field is 24 bytes; with a 12-byte struct the key starts at 16 and is
        // 8 bytes long.
        string channelkey = System.Text.Encoding.UTF8.GetString(buffer, n32Len + 4, ack.head.size + Marshal.SizeOf(ack.head.size.GetType()) - n32Len - 4);
        DebugLog.Log("Enter Channel " + channelkey + " Sucess");
        return true;

    }

	private bool EnterChannelFailure(byte[] buffer)
	{
		Protocol.EnterChannelFailure ack = (Protocol.EnterChannelFailure)Protocol.BytesToStruct(buffer, typeof(Protocol.EnterChannelFailure));
		
		int n32Len = Marshal.SizeOf(typeof(Protocol.EnterChannelFailure));
		
		// Same key extraction as the success handler.
		string channelkey = System.Text.Encoding.UTF8.GetString(buffer, n32Len+4, ack.head.size+Marshal.SizeOf(ack.head.size.GetType())-n32Len-4);
		DebugLog.Log("Enter Channel " + channelkey + " Failure");
		return true;
		
	}

	//-----------------------豆---------------
	private void OnServerNotification(Protocol.ServerToTarget ack)
	{
		UnityEngine.MonoBehaviour.print("Notification:+++++++" + ack.m_n32MessageType);
		// Dispatches on the exact content keyword; unmatched keywords do nothing.
		switch(ack.content)
		{	
		case "boss":
			UISystem.Instance.BroadcastMessage("OnFightEnd");
			break;
		case "joinlegion":
			// Joining or being removed from a legion re-fetches the legion over HTTP;
			// OnAckUserLegion then updates UserData and the channel.
			HttpClient.Instance.Request("legion.php?do=GetUserLegion", null, OnAckUserLegion);
			
			break;
		case "exitlegion":
			UserData.Instance.RequestLegion();
			break;
		case "outlegion":
			HttpClient.Instance.Request("legion.php?do=GetUserLegion", null, OnAckUserLegion);
			break;
		case "box":
			// Incremented locally, without asking the server.
			UserData.Instance.Info.SalaryCount++;
			break;
		case "thieve":
			UISystem.Instance.BroadcastMessage("CreateThievesNotice");
			break;
		case "friend":
			UserData.Instance.Info.FriendApplyNum ++;
			break;
		case "forcefight":
			UISystem.Instance.BroadcastMessage("loadCountryWarBattleData");
			break;
		case "pay":
			// A payment shows a confirmation dialog and refreshes the user info from the server.
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (GameObject layer)=>
			{
				Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox>();
				script.Init("Pay_success", "dialog_sclose");
			});
			UserData.Instance.RequestUserInfo();

			break;
		case "forcefightover":
			UISystem.Instance.BroadcastMessage("loadForceFightOver");
			break;
		case "pointforcechang":
		{
			UISystem.Instance.BroadcastMessage("loadCountryWarForceChange");

		}
			break;
		case "legionleader":
			break;
		case "applyLegionBoss ":
			break;
		case "taskDaily":
			//chat系统推clientToday更新的数据,客户端收到数据后应重新请求clientToday active count
			OnTaskDailyReward();
			break;
		}
	}

	private void PopLegionHint()
	{
	}
	
	/// <summary>
	/// Replaces the stored legion with the fetched data; a legion id of 0 means the player has
	/// none, otherwise the client joins the new legion channel.
	/// </summary>
	private void OnAckUserLegion(Response res)
	{
		if (res.NetError || !res.Success)
		{
			return;
		}
 
		UserData.Instance.Legion = new UserLegion(res.Data);

		// Holds the legion name as the single format argument for whichever dialog text is chosen
		// below.
		string[] valueList = new string[1];
		if(UserData.Instance.Legion.LegionID == 0)
		{
			//exit legion
			valueList[0] = UserData.Instance.Legion.LegionName;
			UISystem.Instance.BroadcastMessage("Chat_RejectLegion");
		}
		else
		{
			//join legion
			valueList[0] = UserData.Instance.Legion.LegionName;
			UISystem.Instance.BroadcastMessage("Chat_EnterLegion");
			
			EnterChannel();
		}

		UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (GameObject layer)=>
		{
			Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox>();
			script.setFormatInfo(valueList);
			// The lambda reads the current UserData legion when the dialog is built; Duty 1
			// selects the "LegionCreated" text.
			if(UserData.Instance.Legion.LegionID == 0)
			{
				script.Init("chat_exitlegion", "dialog_sclose");
			}
			else if( UserData.Instance.Legion.Duty != 1)
			{
				script.Init("chat_joinlegion", "dialog_sclose");
			}else
			{
				script.Init("LegionCreated", "dialog_sclose");
			}
		});
	}

	private void OnLegionBattle(Protocol.ServerToTarget ack)
	{
	}
	
	private void OnWorldBossActive(Protocol.ServerToChannel ack)
	{
		UserData.Instance.Info.Boss = true;
	}
	//
	private void OnWorldTreeShow()
	{
		// 1 marks the world tree event active and 0 inactive, alongside the button broadcasts.
		UserData.Instance.Info.TreeActStatus = 1;
		UISystem.Instance.BroadcastMessage("CreateWorldTreeButton");
	}
	private void OnWorldTreeHide()
	{
		UserData.Instance.Info.TreeActStatus = 0;
		UISystem.Instance.BroadcastMessage("DestroyWorldTreeButton");
	}
	//
	private void OnThiefBossShow()
	{
		DebugLog.Log("OnThiefBossShow");
		UserData.Instance.RequestUserInfo();

	}
	
	private void OnThiefBossHide()
	{
		UISystem.Instance.BroadcastMessage("DestroyThiefBossButton");
	}
	
	private void OnTaskDailyReward()
	{
		UISystem.Instance.BroadcastMessage("UpdateActivenessButtonEff");
	}
	
	private void OnSpriteWarShow()
	{
		UISystem.Instance.BroadcastMessage("OnSpriteWarCreate");
	}
	
	private void OnSpriteWarHide()
	{
		UISystem.Instance.BroadcastMessage("OnSpriteWarDestroy");
	}
	//---------------------
	private void OnWorldBossHP(Protocol.ServerToChannel ack)
	{
		UISystem.Instance.BroadcastMessage("OnBossHPChange", ack.content);
	}
	private void OnWorldWarHP(Protocol.ServerToChannel ack)
	{
		UISystem.Instance.BroadcastMessage("CreateCountryWarLabel");
	}
	private void OnWorldWarEndHP(Protocol.ServerToChannel ack)
	{
		UISystem.Instance.BroadcastMessage("DestroyCountryWarLabel");
	}
	/// <summary>
	/// Builds a system chat whose content is the formatted award text; bBroadCast stays at its
	/// default of true.
	/// </summary>
	private void OnWorldBossAward(Protocol.ServerToChannel ack)
	{
		ChatCenter.Chat objChat = new ChatCenter.Chat();
		objChat.bNeedChannelName = false;
		objChat.channelName = "sys";
		objChat.bIsSystem = true;
		objChat.type = (Common.ChatMessageType)ack.m_n32MessageType;
		objChat.srcUID = ack.src_id;
		objChat.srcName = ack.src_name;
		if( ack.src_id.StartsWith ("php") && ack.src_name == ack.src_id )
		{
			objChat.srcName = string.Empty;
		}
		objChat.dstName = ack.dst_name;
		objChat.content = this.GetBossAwardMsg(ack.content);
		objChat.time = DateTime.Now;
		AddChat(objChat);
	}

	/// <summary>
	/// Builds the award announcement from JSON shaped as a RankAwards array plus an optional
	/// LastAwards object. Each rank entry adds a newline and, for types 1 to 5, a localized line
	/// filled with a user link, the award value and the Honor value. Types 4 and 5 replace the
	/// value with a card or rune link. Any other type leaves strKey empty, so only the newline is
	/// added.
	/// </summary>
	private string GetBossAwardMsg(string content)
	{
		string msg = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("bossAwardBegin");

		JsonData jd = JsonMapper.ToObject(content);

		JsonData dataArr = jd["RankAwards"];
		for (int i = 0; i < dataArr.Count; i++)
		{
			msg += "\n";

			int type = int.Parse(dataArr[i]["AwardType"].ToString());
			string strKey = string.Empty;
			string strAwardValue = dataArr[i]["AwardValue"].ToString();

			switch (type)
			{
			// Example: AwardType 2 with AwardValue "500", Uid "7" and Honor "10" fills the
			// bossAwardMoneyLine text with the link for user 7, "500" and "10".
			case 1: // Coin
				strKey = "bossAwardCoinLine";
				break;
			case 2: // Money
				strKey = "bossAwardMoneyLine";
				break;
			case 3: // Note
				strKey = "bossAwardNoteLine";
				break;
			case 4: // Card
				strKey = "bossAwardLine";
				string strCardID = dataArr[i]["AwardValue"].ToString();
				CardInfo cardinfo = Singleton<CardDataBase>.Instance.GetCardForID(strCardID);
				strAwardValue = "<a href=\"event:card_" + cardinfo.CardId + "\"><u>[" + cardinfo.CardName + "]</u></a>";
				break;
			case 5: // Rune
				strKey = "bossAwardLine";
				string strRuneID = dataArr[i]["AwardValue"].ToString();
				RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(strRuneID);
				strAwardValue = "<a href=\"event:rune_" + runeInfo.RuneId + "\"><u>[" + runeInfo.RuneName + "]</u></a>";
				break;
			}

			if (!string.IsNullOrEmpty(strKey))
			{
				string[] arrParam = new string[3];
				string strNick = dataArr[i]["NickName"].ToString();
				string strUid = dataArr[i]["Uid"].ToString();
				arrParam[0] = "<a href=\"event:user_" + strUid + "\"><u>" + strNick + "</u></a>";
				arrParam[1] = strAwardValue;
				arrParam[2] = dataArr[i]["Honor"].ToString();
				string strLine = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(strKey);
				msg += Common.FillString(strLine, arrParam);
			}

		}

		if (jd.Contains("LastAwards"))
		{
			msg += "\n";
			dataArr = jd["LastAwards"];
			
			// The last award uses two parameters. Non-card and non-rune values are prefixed with
			// the localized "Award_<type>" text, for example type 1 with value 300 gives the
			// Award_1 text followed by "300".
			int type = int.Parse(dataArr["AwardType"].ToString());
			string strKey = "bossAwardEnd";
			string strAwardKey =  Singleton<LanguageSystem>.Instance.IDTable.GetUIString("Award_" + type.ToString());
			string strAwardValue = dataArr["AwardValue"].ToString();
			string[] arrParam = new string[2];
			string strNick = dataArr["NickName"].ToString();
			string strUid = dataArr["Uid"].ToString();
			arrParam[0] = "<a href=\"event:user_" + strUid + "\"><u>" + strNick + "</u></a>";
			if(type == 4)//Card
			{
				CardInfo cardinfo = Singleton<CardDataBase>.Instance.GetCardForID(strAwardValue);
				arrParam[1] = "<a href=\"event:card_" + cardinfo.CardId + "\"><u>[" + cardinfo.CardName + "]</u></a>";
			}else if(type == 5)
			{
				RuneInfo runeInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(strAwardValue);
				arrParam[1] = "<a href=\"event:rune_" + runeInfo.RuneId + "\"><u>[" + runeInfo.RuneName + "]</u></a>";
			}else
				arrParam[1] = strAwardKey + strAwardValue;
			string strLine = Singleton<LanguageSystem>.Instance.IDTable.GetUIString(strKey);
			msg += Common.FillString(strLine, arrParam);
		}

		return msg;
	}

	/// <summary>
	/// Callback for the duplicate-login dialog; the button result is ignored and the player is
	/// logged out.
	/// </summary>
	private void OnErrorConfirm(int ret)
	{
		GameClient.Instance.Logout();
	}
}
