using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using GameServer;
using UnityEngine;
using Xunit;

// The chat: connected from the hub to the stand-in chat server, the panel's sends, the lines and their links, the
// server's pushes, a second login, a ban, and the chat server behind a refused passport login.
public class ChatTests : GameTest
{
    /// <summary>
    /// DefaultDataDir finds stubs/GameServer/data, so its parent plus data-chat gives
    /// stubs/GameServer/data-chat.
    /// </summary>
    static readonly string PushData = Path.Combine(Path.GetDirectoryName(StandInServer.DefaultDataDir()), "data-chat");

    public ChatTests()
    {
        // As a logout leaves it: the next sign-in fetches the passport of its own server, whose chat the hub connects to.
        PlayerPrefs.DeleteKey("PassPort");
        // Both the connection and the old lines go, so Lines later reads only what this test's
        // chat shows.
        ChatCenter.Instance.Disconnect();
        ChatCenter.Instance.ClearChat();
    }

    // The hub's chat panel, opened, once the chat has logged in (the welcome line shows).
    static ChatUI ToChat()
    {
        ChatUI chat = World.ToHub().GetComponent<MainInterface>().chat;
        chat.SendMessage("OnClickOpenChat");
        World.Until(() => Lines(chat).Contains("Welcome to the chat!"));
        return chat;
    }

    static string Lines(ChatUI chat)
    {
        // Joins the html of every NGUIHTML line under the message list with newlines, so one
        // Contains can match a whole line's markup, links included.
        return string.Join("\n", chat.m_objMessageList.GetComponentsInChildren<NGUIHTML>().Select(h => h.html));
    }

    static GameObject Link(ChatUI chat, string line, string link)
    {
        // Last picks the newest line holding the text; the tests click link0 for the first name in
        // a line and link1 for the next link, such as a card or a rune.
        NGUIHTML html = chat.m_objMessageList.GetComponentsInChildren<NGUIHTML>().Last(h => h.html.Contains(line));
        return html.transform.Find(link).gameObject;
    }

    static void Say(ChatUI chat, string text)
    {
        // Setting the input and then sending mirrors a player typing; a refused send leaves the
        // text in the input, as the blank case below shows.
        chat.m_pobjInput.text = text;
        chat.SendMessage("OnClickSend");
    }

    static int Count(Running server, Protocol.CHAT_CLIENT_TO_SERVER type)
    {
        // Counts by packet type over a fresh snapshot of Chats, so each call also sees packets
        // that came in since the last one.
        return server.Chats.Count(c => c.Type == (int)type);
    }

    // Another player, logged in to the chat server.
    static Socket Player(Running server, string uid, string name)
    {
        // The 15000 ms ReceiveTimeout makes a read that never gets its packet throw instead of
        // blocking the test.
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { ReceiveTimeout = 15000 };
        socket.Connect(IPAddress.Loopback, server.ChatPort);
        Protocol.Message login = new Protocol.Message();
        // The login is a Login header followed by uid, name and the key LoginKey makes from "1",
        // the same three values the hub's own login sends, as the first test checks.
        login.AddObject(new Protocol.Login(0));
        login.AddString(uid);
        login.AddString(name);
        login.AddString(Protocol.LoginKey("1"));
        socket.Send(login.Result());
        // The stream is made with ownsSocket false, so disposing it leaves the socket open for the
        // caller.
        using (NetworkStream stream = new NetworkStream(socket, false))
        {
            byte[] ack;
            // Packets that come before the login ack, such as pushes, are read and skipped.
            while (Protocol.PacketType(ack = Protocol.ReadPacket(stream)) != (int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_LOGIN_ACK)
            {
            }
            // The result code is read as an int right after the NullMsg header and must be
            // ChatLoginCode_Sucess.
            Assert.Equal((int)Common.ChatLoginCode.ChatLoginCode_Sucess, (int)Protocol.BytesToStruct(ack, Marshal.SizeOf(typeof(Protocol.NullMsg)), typeof(int)));
        }
        return socket;
    }

    // The next chat line or whisper from the game's player (10001) that this player receives.
    static Protocol.ServerToChannel Receive(Socket socket)
    {
        using (NetworkStream stream = new NetworkStream(socket, false))
        {
            while (true)
            {
                // Each read blocks until a packet comes or the ReceiveTimeout passes; only a
                // channel or target chat from 10001 ends the loop, and every other packet is
                // skipped.
                byte[] packet = Protocol.ReadPacket(stream);
                int type = Protocol.PacketType(packet);
                if (type == (int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_CHANNEL_CHAT || type == (int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_TARGET_CHAT)
                {
                    Protocol.ServerToChannel line = Protocol.ServerToChannel.Parse(packet);
                    if (line.src_id == "10001")
                    {
                        return line;
                    }
                }
            }
        }
    }

    [Fact]
    public void TheHubConnectsLogsInKeepsAliveAndReconnectsAfterADrop()
    {
        ToChat();
        // Last takes the newest login, since Chats keeps every packet the chat server has had.
        ReceivedChat login = World.Server.Chats.Last(c => c.Type == (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_LOGIN);
        Assert.Equal(new[] { "10001", "Tester", Protocol.LoginKey("1") }, login.Values);
        int logins = Count(World.Server, Protocol.CHAT_CLIENT_TO_SERVER.CTS_LOGIN);
        int hearts = Count(World.Server, Protocol.CHAT_CLIENT_TO_SERVER.CTS_HEART);
        // Waiting for two more heartbeats than were counted shows the keep-alive repeats, and the
        // unchanged login count shows it does so without logging in again.
        World.Until(() => Count(World.Server, Protocol.CHAT_CLIENT_TO_SERVER.CTS_HEART) > hearts + 1);
        Assert.Equal(logins, Count(World.Server, Protocol.CHAT_CLIENT_TO_SERVER.CTS_LOGIN));

        // The test passes only once the hub has logged in again and GameClient reports its TCP
        // connection up.
        World.Server.DropChat();
        World.Until(() => Count(World.Server, Protocol.CHAT_CLIENT_TO_SERVER.CTS_LOGIN) > logins && GameClient.Instance.m_bConnectTcp);
    }

    [Fact]
    public void ThePanelSendsToTheWorldTheLegionAndOnePlayerFilteredAndNotEmpty()
    {
        World.WithData(PushData, server =>
        {
            ChatUI chat = ToChat();
            // The data-chat player is in a legion, and the panel enters Legion_7 before a legion
            // line can be sent.
            World.Until(() => server.Chats.Any(c => c.Type == (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_ENTER_CHANNEL && c.Values[0] == "Legion_7"));
            // Mira (10002) is a second logged-in player whose socket shows what the server
            // forwards from 10001.
            using (Socket mira = Player(server, "10002", "Mira"))
            {
                Say(chat, "Hello, brave knights");
                World.Until(() => Lines(chat).Contains("[World]<a href=\"event:user_10001##Tester\"><u>Tester</u></a>: Hello, brave knights"));
                Assert.Equal("Hello, brave knights", Receive(mira).content);

                chat.SendMessage("OnClickLegion");
                Say(chat, "Legion, to arms");
                World.Until(() => Lines(chat).Contains("[Legion]<a href=\"event:user_10001##Tester\"><u>Tester</u></a>: Legion, to arms"));

                // WisperToTarget switches to a private channel named after the target, and the
                // next send reaches Mira as a CHAT_WISPER line.
                chat.WisperToTarget("10002", "Mira");
                Assert.Equal("Private Mira", chat.m_pobjChannel.text);
                Say(chat, "See you there");
                Protocol.ServerToChannel whisper = Receive(mira);
                Assert.Equal((int)Protocol.CHAT_SERVER_TO_CLIENT.CHAT_WISPER, whisper.m_n32MessageType);
                Assert.Equal("See you there", whisper.content);
                World.Until(() => Lines(chat).Contains("[Private]You whisper to <a href=\"event:user_10002##Mira\"><u>Mira</u></a>: See you there"));

                chat.SendMessage("OnClickWorld");
                // A blank text is not sent and stays in the input; the next send is the swear
                // line, which the game masks as ** before sending.
                Say(chat, "   ");
                Assert.Equal("   ", chat.m_pobjInput.text);
                Say(chat, "you bastard");
                World.Until(() => Lines(chat).Contains("Tester</u></a>: you **"));
                ReceivedChat[] lines = server.Chats.Where(c => c.Type == (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT).ToArray();
                // A channel chat's Values are the channel and the text: Legion_7 for the legion
                // line and chat_world for the world one, with no such packet between them for the
                // whisper or the blank text.
                Assert.Equal(new[] { "Legion_7", "Legion, to arms" }, lines[lines.Length - 2].Values);
                Assert.Equal(new[] { "chat_world", "you **" }, lines[lines.Length - 1].Values);

                // The player's own name does nothing.
                Link(chat, "you **", "link0").SendMessage("OnClick");
                Assert.Null(World.Ui("UserOperationMsgBox"));
            }
        });
    }

    [Fact]
    public void LinesShowAndTheirLinksOpenDetailsAFriendRequestAWhisperAndAChallenge()
    {
        World.WithData(PushData, server =>
        {
            ChatUI chat = ToChat();
            // The data-chat pushes end with Mira's whisper and a message box, the legion join the
            // push test reads, which must be closed before the links are clicked.
            World.Until(() => Lines(chat).Contains("Good luck in the arena!") && World.Ui("Alpha_MsgBox") != null);
            World.Ui("Alpha_MsgBox").SendMessage("OnClick");
            string lines = Lines(chat);
            Assert.Contains("[World]<a href=\"event:user_10002##Mira\"><u>Mira</u></a>: Anyone up for a duel?", lines);
            Assert.Contains("guarded by <a href=\"event:card_11\"><u>Storm Dragon</u></a> and <a href=\"event:card_12\"><u>Frost Hydra</u></a>!", lines);
            // A system line like the rank awards uses user_ links without the ##name part and
            // rune_ links, with <br> for its break.
            Assert.Contains("Rank awards:<br><a href=\"event:user_10002\"><u>Mira</u></a> gets <a href=\"event:rune_2\"><u>[Spark Rune]</u></a> (120 honor)", lines);
            Assert.Contains("[Private]<a href=\"event:user_10002##Mira\"><u>Mira</u></a> whispers to you: Good luck in the arena!", lines);

            Link(chat, "Anyone up", "link1").SendMessage("OnClick");
            Assert.Contains("Swamp Lurker", World.Text(World.Ui("TiptopCardDetails")));
            World.Ui("TiptopCardDetails").SendMessage("OnClick");
            Link(chat, "Rank awards", "link1").SendMessage("OnClick");
            Assert.Contains("Spark Rune", World.Text(World.Ui("TiptopCardDetails")));
            World.Ui("TiptopCardDetails").SendMessage("OnClick");

            // The speaker link opens UserOperationMsgBox, whose buttons are tried in turn: a
            // friend Apply, a whisper and a FreeFight, each naming 10002.
            Link(chat, "Anyone up", "link0").SendMessage("OnClick");
            World.Ui("UserOperationMsgBox").SendMessage("OnClickAddFriend");
            World.Until(() => World.Ui("Alpha_MsgBox") != null && World.Text(World.Ui("Alpha_MsgBox")).Contains("Your friend request has been sent."));
            Assert.Equal("10002", World.Sent(server, "friend", "Apply").Form["FUid"]);

            // A name link without ##name still opens the menu, and the whisper channel reads
            // Private Mira.
            Link(chat, "Rank awards", "link0").SendMessage("OnClick");
            World.Ui("UserOperationMsgBox").SendMessage("OnClickWisper");
            Assert.Equal("Private Mira", chat.m_pobjChannel.text);

            Link(chat, "Anyone up", "link0").SendMessage("OnClick");
            World.Ui("UserOperationMsgBox").SendMessage("OnClickFight");
            // Query holds the raw query without '?', so the FreeFight request is the one starting
            // do=FreeFight; waiting for it keeps Sent from reading too early.
            World.Until(() => server.Requests.Any(r => r.Query.StartsWith("do=FreeFight")));
            Assert.Equal("10002", World.Sent(server, "arena", "FreeFight").Form["Competitor"]);
        });
    }

    [Fact]
    public void ServerPushesJoinTheLegionCountTheSalaryBoxMarkEventsAndAreBroadcast()
    {
        World.WithData(PushData, server =>
        {
            ChatUI chat = ToChat();
            World.Until(() => Lines(chat).Contains("Good luck in the arena!") && World.Ui("Alpha_MsgBox") != null);
            Assert.Contains("You have joined the legion Iron Wolves.", World.Text(World.Ui("Alpha_MsgBox")));
            // The legion push also sets UserData's Boss flag, and TreeActStatus reads 1.
            Assert.True(UserData.Instance.Info.Boss);
            Assert.Equal(1, UserData.Instance.Info.TreeActStatus);

            int salary = UserData.Instance.Info.SalaryCount;
            // TestScreen's got list records what reaches it; after a reconnect the country info
            // arrives as OnCountryInfoUpdataByChat with its four values, and SalaryCount rises by
            // one.
            TestScreen screen = TestScreen.Open();
            ChatCenter.Instance.Disconnect();
            ChatCenter.Instance.ConnectChat();
            World.Until(() => screen.got.Contains("OnCountryInfoUpdataByChat {\"1\": 1200, \"2\": 900, \"3\": 1500, \"4\": 700}"));
            Assert.Equal(salary + 1, UserData.Instance.Info.SalaryCount);
        });
    }

    [Fact]
    public void ARefusedPassportLoginIsShownAndTheChatServerGoesOnWithItsServerList()
    {
        // With the refused data the passport login fails with its error, while that data's chat
        // server keeps running.
        World.WithData(World.TestData("refused"), server =>
        {
            World.ToLogin();
            World.Until(() => World.Ui("LoginError") != null);
            Assert.Contains("The passport token has expired.", World.Text(World.Ui("LoginError")));
            // Player asserts a successful chat login, so this line fails if the chat server went
            // down with the refused login.
            Player(server, "10002", "Mira").Close();
        });
    }

    [Fact]
    public void ASecondLoginLogsOutAndABannedPlayerSendsNothing()
    {
        ToChat();
        // Logging in as 10001 again from a raw socket makes the server log the hub out, and
        // dismissing the box returns to the logo screen; the using then closes that socket.
        using (Player(World.Server, "10001", "Tester"))
        {
            World.Until(() => World.Ui("Alpha_MsgBox") != null);
            Assert.Contains("Your account has signed in on another device.", World.Text(World.Ui("Alpha_MsgBox")));
            World.Ui("Alpha_MsgBox").SendMessage("OnClick");
            World.Until(() => World.Ui("logo") != null);
        }

        World.WithData(World.TestData("chatban"), server =>
        {
            ChatUI chat = ToChat();
            World.Frames(2);
            Say(chat, "Hello");
            int hearts = Count(server, Protocol.CHAT_CLIENT_TO_SERVER.CTS_HEART);
            // A new heartbeat after the send shows the connection is still up, so the missing
            // CTS_CHANNEL_CHAT shows the ban kept the line from being sent.
            World.Until(() => Count(server, Protocol.CHAT_CLIENT_TO_SERVER.CTS_HEART) > hearts);
            Assert.Equal(0, Count(server, Protocol.CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT));
        });
    }
}
