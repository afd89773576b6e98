using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

// The chat server's wire format, shared by TcpClient and the stand-in chat server. A packet starts with a
// sequential struct whose first field is the header {int size; int type}; int32 values and strings (int32 byte
// length, then UTF-8 bytes) may follow. size counts the bytes after the size field, so a packet on the stream is
// 4 + size bytes; type is the message id that picks the handler. Integers are in machine byte order, as Marshal
// and BitConverter write them.
public static class Protocol
{
    public const int MaxPacketSize = 1024 * 1024;

    // Message ids (head.type) are kept apart from the chat types (m_n32MessageType), which follow
    // Common.ChatMessageType since ChatCenter casts them to it.
    public enum MSG_TYPE
    {
        MSG_RETURN_MESSAGE = 1,     // NullMsg, int32 code (Common.ChatErrorType)
    }

    public enum CHAT_CLIENT_TO_SERVER
    {
        CTS_LOGIN = 1001,           // Login, string uid, string nickname, string key
        CTS_HEART = 1002,           // Heart
        CTS_ENTER_CHANNEL = 1003,   // EnterChannel, string channel
        CTS_CHANNEL_CHAT = 1004,    // SendToChannel, string channel, string content
        CTS_TARGET_CHAT = 1005,     // SendToTarget, string target uid, string content
    }

    public enum CHAT_SERVER_TO_CLIENT
    {
        // Message ids.
        SCTS_LOGIN_ACK = 2001,              // NullMsg, int32 code (Common.ChatLoginCode)
        SCTS_HEART_ACK = 2002,              // NullMsg
        CHAT_ENTER_CHANNEL_SUCESS = 2003,   // EnterChannelSucess, string channel
        CHAT_ENTER_CHANNEL_FAILURE = 2004,  // EnterChannelFailure, string channel
        SCTS_CHANNEL_CHAT = 2005,           // ServerToChannel
        SCTS_TARGET_CHAT = 2006,            // ServerToTarget
        SCTS_LOGIN_BAN = 2007,              // Ban, string ban time

        // Chat types of ServerToChannel.
        SCTC_SYSTEM_MESSAGE = 100,
        SCTC_CHANNEL_CHAT = 101,
        WORLD_BOSS_ACTIVE = 102,
        SCTC_SERVER_NOTIFICATION = 103,
        WORLD_BOSS_HP = 104,
        WORLD_BOSS_AWARD = 105,
        SCTC_SYSTEM_CHANNEL_CHAT = 106,
        COUNTRY_WAR_HP = 111,
        COUNTRY_WAR_END_HP = 112,
        SPRITE_TREE_START = 113,
        SPRITE_TREE_END = 114,
        THEIVE_BOSS_START = 115,
        THEIVE_BOSS_END = 116,
        SCTC_NEW_USED_MESSAGE = 117,
        SPRITE_WAR_START = 119,
        SPRITE_WAR_END = 120,

        // Chat types of ServerToTarget besides the numbered pushes 200-208 and 210.
        SCTS_SERVER_NOTIFICATION = 209,
        CHAT_WISPER = 211,
    }

    public delegate bool MsgHandler(byte[] buffer);

    [StructLayout(LayoutKind.Sequential)]
    public struct MsgHead
    {
        public int size;
        public int type;

        public MsgHead(int size, int type)
        {
            this.size = size;
            this.type = type;
        }
    }

    // Each packet struct's constructor takes the initial head.size (Message.Result writes the real one) and
    // sets its own message id.
    [StructLayout(LayoutKind.Sequential)]
    public struct NullMsg
    {
        public MsgHead head;

        public NullMsg(int type)
        {
            head = new MsgHead(Marshal.SizeOf(typeof(NullMsg)) - 4, type);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Login
    {
        public MsgHead head;

        public Login(int size)
        {
            head = new MsgHead(size, (int)CHAT_CLIENT_TO_SERVER.CTS_LOGIN);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Heart
    {
        public MsgHead head;

        public Heart(int size)
        {
            head = new MsgHead(size, (int)CHAT_CLIENT_TO_SERVER.CTS_HEART);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EnterChannel
    {
        public MsgHead head;

        public EnterChannel(int size)
        {
            head = new MsgHead(size, (int)CHAT_CLIENT_TO_SERVER.CTS_ENTER_CHANNEL);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SendToChannel
    {
        public MsgHead head;
        public int m_n32MessageType;

        public SendToChannel(int size)
        {
            head = new MsgHead(size, (int)CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT);
            m_n32MessageType = (int)CHAT_CLIENT_TO_SERVER.CTS_CHANNEL_CHAT;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SendToTarget
    {
        public MsgHead head;
        public int m_n32MessageType;

        public SendToTarget(int size)
        {
            head = new MsgHead(size, (int)CHAT_CLIENT_TO_SERVER.CTS_TARGET_CHAT);
            m_n32MessageType = (int)CHAT_CLIENT_TO_SERVER.CTS_TARGET_CHAT;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EnterChannelSucess
    {
        public MsgHead head;

        public EnterChannelSucess(int size)
        {
            head = new MsgHead(size, (int)CHAT_SERVER_TO_CLIENT.CHAT_ENTER_CHANNEL_SUCESS);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EnterChannelFailure
    {
        public MsgHead head;

        public EnterChannelFailure(int size)
        {
            head = new MsgHead(size, (int)CHAT_SERVER_TO_CLIENT.CHAT_ENTER_CHANNEL_FAILURE);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Ban
    {
        public MsgHead head;

        public Ban(int size)
        {
            head = new MsgHead(size, (int)CHAT_SERVER_TO_CLIENT.SCTS_LOGIN_BAN);
        }
    }

    // The live-friends answer has no message id in this protocol: ChatCenter never registers a handler for it.
    [StructLayout(LayoutKind.Sequential)]
    public struct FriendsListLive
    {
        public MsgHead head;
        public int m_n32FriendsCnt;
    }

    // A chat line or push from the server: the header, the chat type, then four strings.
    public abstract class ServerChat
    {
        public MsgHead head;
        public int m_n32MessageType;
        public string src_id = string.Empty;
        public string src_name = string.Empty;
        public string dst_name = string.Empty;
        public string content = string.Empty;

        protected abstract int MessageId { get; }

        protected void Read(byte[] buffer)
        {
            head = (MsgHead)BytesToStruct(buffer, typeof(MsgHead));
            m_n32MessageType = (int)BytesToStruct(buffer, 8, typeof(int));
            int offset = 12;
            src_id = ReadString(buffer, ref offset);
            src_name = ReadString(buffer, ref offset);
            dst_name = ReadString(buffer, ref offset);
            content = ReadString(buffer, ref offset);
        }

        public byte[] Encode()
        {
            Message m = new Message();
            m.AddObject(new MsgHead(0, MessageId));
            m.AddInt(m_n32MessageType);
            m.AddString(src_id);
            m.AddString(src_name);
            m.AddString(dst_name);
            m.AddString(content);
            byte[] result = m.Result();
            m.Close();
            return result;
        }
    }

    public class ServerToChannel : ServerChat
    {
        protected override int MessageId
        {
            get { return (int)CHAT_SERVER_TO_CLIENT.SCTS_CHANNEL_CHAT; }
        }

        public static ServerToChannel Parse(byte[] buffer)
        {
            ServerToChannel chat = new ServerToChannel();
            chat.Read(buffer);
            return chat;
        }
    }

    public class ServerToTarget : ServerChat
    {
        protected override int MessageId
        {
            get { return (int)CHAT_SERVER_TO_CLIENT.SCTS_TARGET_CHAT; }
        }

        public static ServerToTarget Parse(byte[] buffer)
        {
            ServerToTarget chat = new ServerToTarget();
            chat.Read(buffer);
            return chat;
        }
    }

    // Builds one packet: the packet struct, then its values; Result writes head.size.
    public class Message
    {
        private MemoryStream m_stream = new MemoryStream();

        public void AddObject(object obj)
        {
            byte[] bytes = StructToBytes(obj);
            m_stream.Write(bytes, 0, bytes.Length);
        }

        public void AddInt(int value)
        {
            m_stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        public void AddString(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            AddInt(bytes.Length);
            m_stream.Write(bytes, 0, bytes.Length);
        }

        public byte[] Result()
        {
            byte[] result = m_stream.ToArray();
            if (result.Length >= 4)
            {
                Array.Copy(BitConverter.GetBytes(result.Length - 4), result, 4);
            }
            return result;
        }

        public int Length()
        {
            return (int)m_stream.Length;
        }

        public void Close()
        {
            m_stream.Dispose();
        }
    }

    private static Dictionary<int, MsgHandler> s_handlers = new Dictionary<int, MsgHandler>();

    // One handler per message id; registering again replaces it.
    public static void RegisterMsg(int id, MsgHandler handler)
    {
        s_handlers[id] = handler;
    }

    // Hands a whole packet (head included) to the handler registered for its id; false when none is. A handler's
    // own answer (false for a refused login, say) only tells how the packet went.
    public static bool Dispatch(byte[] packet)
    {
        MsgHandler handler;
        if (!s_handlers.TryGetValue(PacketType(packet), out handler))
        {
            return false;
        }
        handler(packet);
        return true;
    }

    public static int PacketType(byte[] packet)
    {
        return BitConverter.ToInt32(packet, 4);
    }

    public static byte[] StructToBytes(object obj)
    {
        int size = Marshal.SizeOf(obj);
        byte[] bytes = new byte[size];
        IntPtr ptr = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, bytes, 0, size);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return bytes;
    }

    public static object BytesToStruct(byte[] buffer, Type type)
    {
        return BytesToStruct(buffer, 0, type);
    }

    // A buffer too short for the struct at offset is a malformed packet and throws.
    public static object BytesToStruct(byte[] buffer, int offset, Type type)
    {
        int size = Marshal.SizeOf(type);
        if (offset < 0 || offset + size > buffer.Length)
        {
            throw new ArgumentException("packet too short for " + type.Name);
        }
        IntPtr ptr = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.Copy(buffer, offset, ptr, size);
            return Marshal.PtrToStructure(ptr, type);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
    }

    // Reads a string (int32 length, UTF-8 bytes) at offset and moves offset past it.
    public static string ReadString(byte[] buffer, ref int offset)
    {
        int length = (int)BytesToStruct(buffer, offset, typeof(int));
        if (length < 0 || offset + 4 + length > buffer.Length)
        {
            throw new ArgumentException("bad string length " + length);
        }
        string value = Encoding.UTF8.GetString(buffer, offset + 4, length);
        offset += 4 + length;
        return value;
    }

    // Reads one whole packet (size field included) from a stream; null when the stream ends between packets.
    public static byte[] ReadPacket(Stream stream)
    {
        byte[] sizeBytes = new byte[4];
        if (!ReadFully(stream, sizeBytes, 0, 4, true))
        {
            return null;
        }
        int size = BitConverter.ToInt32(sizeBytes, 0);
        if (size < 4 || size > MaxPacketSize)
        {
            throw new IOException("bad packet size " + size);
        }
        byte[] packet = new byte[4 + size];
        Array.Copy(sizeBytes, packet, 4);
        ReadFully(stream, packet, 4, size, false);
        return packet;
    }

    private static bool ReadFully(Stream stream, byte[] buffer, int offset, int count, bool endAllowed)
    {
        int done = 0;
        while (done < count)
        {
            int n = stream.Read(buffer, offset + done, count - done);
            if (n <= 0)
            {
                if (done == 0 && endAllowed)
                {
                    return false;
                }
                throw new EndOfStreamException("connection closed inside a packet");
            }
            done += n;
        }
        return true;
    }

    // The key the chat server checks at login (Common.ChatLoginCode_FailureKey when it differs): the shared chat
    // key followed by the key of the game server the player logged in to (GS_ID).
    public static string LoginKey(string gsID)
    {
        return Common.m_ChatKey + Common.GenerateGSKey(gsID);
    }
}
