// Plain stand-in for the game's chat server over TCP, in the game's own Protocol format (Assembly-CSharp's Protocol):
// it takes the chat login, answers heartbeats, enters channels and relays channel and private messages between the
// connected clients. After a login it also sends what the data's chat/Login.json names: {"ban": "<time>"} (a ban
// report) and "pushes", each {"to": "channel"|"target", "type": <chat type>, "src_id", "src_name", "dst_name",
// "content"} (the game server's pushes: events, legion notices, other players' lines).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    /// <summary>One chat packet as the server received it: the sender's uid, the message id and the strings after it.</summary>
    public sealed class ReceivedChat
    {
        internal ReceivedChat(string uid, int type, string[] values)
        {
            Uid = uid;
            Type = type;
            Values = values;
        }

        public string Uid { get; }
        public int Type { get; }
        public string[] Values { get; }

        public override string ToString() => Uid + " " + Type + " " + string.Join(" | ", Values);
    }

    internal sealed class ChatServer
    {
        sealed class Client
        {
            public Socket Socket;
            public string Uid;
            public string Name;
            public readonly HashSet<string> Channels = new HashSet<string> { "chat_world" };
        }

        readonly TcpListener _listener;
        readonly Replies _replies;
        readonly Action<ReceivedChat> _record;
        readonly List<Client> _clients = new List<Client>();

        public ChatServer(int port, Replies replies, Action<ReceivedChat> record)
        {
            _replies = replies;
            _record = record;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "chat accept" }.Start();
        }

        public int Port { get; }

        public void Stop()
        {
            _listener.Stop();
            Drop();
        }

        /// <summary>Closes every chat connection, as a restarted chat server would.</summary>
        public void Drop()
        {
            lock (_clients)
            {
                foreach (Client client in _clients) client.Socket.Close();
                _clients.Clear();
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = new Client { Socket = _listener.AcceptSocket() };
                    lock (_clients) _clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "chat client" }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // Stopped.
            }
        }

        void Serve(Client client)
        {
            try
            {
                using (var stream = new NetworkStream(client.Socket, false))
                {
                    byte[] packet;
                    while ((packet = Protocol.ReadPacket(stream)) != null) Handle(client, packet);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is ArgumentException)
            {
                // A dropped or broken connection ends the client.
            }
            catch (Exception e)
            {
                // A fault in serving one client ends that client only.
                Console.WriteLine("GameServer: warning: a chat client ended by " + e.GetType().Name + ": " + e.Message);
            }
            lock (_clients) _clients.Remove(client);
            client.Socket.Close();
        }

        void Handle(Client client, byte[] packet)
        {
            int type = Protocol.PacketType(packet);
            // Login and heartbeat carry their struct only; the chat packets have the chat type after the head.
            int offset = type == (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT || type == (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_TARGET_CHAT ? 12 : 8;
            var values = new List<string>();
            while (offset < packet.Length) values.Add(Protocol.ReadString(packet, ref offset));
            _record(new ReceivedChat(client.Uid ?? "", type, values.ToArray()));

            if (type == (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_LOGIN)
            {
                Login(client, values[0], values[1], values[2]);
                return;
            }
            if (client.Uid == null)
            {
                Send(client, Code((int)Protocol.MSG_TYPE.MSG_RETURN_MESSAGE, 2));
                return;
            }
            switch (type)
            {
                case (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_HEART:
                    Send(client, Code((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_HEART_ACK, null));
                    break;
                case (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_ENTER_CHANNEL:
                    lock (_clients) client.Channels.Add(values[0]);
                    var entered = new Protocol.Message();
                    entered.AddObject(new Protocol.EnterChannelSucess(0));
                    entered.AddString(values[0]);
                    Send(client, entered.Result());
                    break;
                case (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT:
                    var line = new Protocol.ServerToChannel { m_n32MessageType = (int)Protocol.CHAT_SERVER_TO_CLIENT.SCTC_CHANNEL_CHAT, src_id = client.Uid, src_name = client.Name, dst_name = values[0], content = values[1] };
                    foreach (Client other in Clients(c => c.Uid != null && c.Channels.Contains(values[0]))) Send(other, line.Encode());
                    break;
                case (int)Protocol.CHAT_CLIENT_TO_SERVER.CTS_TARGET_CHAT:
                    List<Client> targets = Clients(c => c.Uid == values[0]);
                    if (targets.Count == 0)
                    {
                        Send(client, Code((int)Protocol.MSG_TYPE.MSG_RETURN_MESSAGE, 3));
                        break;
                    }
                    var whisper = new Protocol.ServerToTarget { m_n32MessageType = (int)Protocol.CHAT_SERVER_TO_CLIENT.CHAT_WISPER, src_id = client.Uid, src_name = client.Name, dst_name = values[0], content = values[1] };
                    targets.Add(client);
                    foreach (Client other in targets) Send(other, whisper.Encode());
                    break;
            }
        }

        // Answers the login with Common.ChatLoginCode; a player logging in again ends the older connection (code 1).
        void Login(Client client, string uid, string name, string key)
        {
            JsonElement data;
            int code = uid.Length == 0 ? (int)Common.ChatLoginCode.ChatLoginCode_ID_NULL
                : name.Length == 0 ? (int)Common.ChatLoginCode.ChatLoginCode_NickName_NULL
                : !KeyAccepted(key) ? (int)Common.ChatLoginCode.ChatLoginCode_FailureKey
                : (int)Common.ChatLoginCode.ChatLoginCode_Sucess;
            if (code == (int)Common.ChatLoginCode.ChatLoginCode_Sucess)
            {
                foreach (Client older in Clients(c => c.Uid == uid && c != client))
                {
                    // Ended gently, so the code arrives before the connection closes.
                    Send(older, Code((int)Protocol.MSG_TYPE.MSG_RETURN_MESSAGE, 1));
                    lock (_clients) older.Uid = null;
                    try
                    {
                        older.Socket.Shutdown(SocketShutdown.Send);
                    }
                    catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                    {
                        // Already gone.
                    }
                }
                lock (_clients)
                {
                    client.Uid = uid;
                    client.Name = name;
                }
            }
            Send(client, Code((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_LOGIN_ACK, code));
            if (client.Uid == null || !_replies.ReadData("chat/Login.json", out data)) return;

            JsonElement value;
            if (data.TryGetProperty("ban", out value))
            {
                var ban = new Protocol.Message();
                ban.AddObject(new Protocol.Ban(0));
                ban.AddString(value.ToString());
                Send(client, ban.Result());
            }
            if (!data.TryGetProperty("pushes", out value)) return;
            foreach (JsonElement push in value.EnumerateArray())
            {
                Protocol.ServerChat chat = Text(push, "to") == "channel" ? new Protocol.ServerToChannel() : (Protocol.ServerChat)new Protocol.ServerToTarget();
                chat.m_n32MessageType = push.GetProperty("type").GetInt32();
                chat.src_id = Text(push, "src_id");
                chat.src_name = Text(push, "src_name");
                chat.dst_name = Text(push, "dst_name");
                chat.content = Text(push, "content");
                Send(client, chat.Encode());
            }
        }

        // The key of a game server the login data lists (Protocol.LoginKey of its GS_ID).
        bool KeyAccepted(string key)
        {
            JsonElement data;
            if (!_replies.ReadData("mpassport/plogin.json", out data)) return false;
            foreach (JsonElement server in data.GetProperty("list").EnumerateArray())
                if (key == Protocol.LoginKey(Text(server, "GS_ID"))) return true;
            return false;
        }

        static string Text(JsonElement element, string key)
        {
            JsonElement value;
            return element.TryGetProperty(key, out value) ? value.ToString() : "";
        }

        List<Client> Clients(Predicate<Client> match)
        {
            lock (_clients) return _clients.FindAll(match);
        }

        // A NullMsg of that message id, with the int32 code after it when there is one.
        static byte[] Code(int type, int? code)
        {
            var m = new Protocol.Message();
            m.AddObject(new Protocol.NullMsg(type));
            if (code != null) m.AddInt(code.Value);
            return m.Result();
        }

        static void Send(Client client, byte[] packet)
        {
            try
            {
                lock (client) client.Socket.Send(packet);
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // The client is gone; its reader ends it.
            }
        }
    }
}
