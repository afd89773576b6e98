using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LitJson;
using UnityEngine;

// The chat connection. A background thread connects, logs in and reads packets (Protocol framing) into a queue;
// Update, called every frame by ChatCenter, hands them to the Protocol handlers on the main thread.
public class TcpClient
{
    private class Link
    {
        public Socket socket;
        public volatile bool connected;
        public volatile bool closed;
        public volatile string error;
        public ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();
    }

    // Each Connect makes a new link, so packets of a dropped connection never reach the handlers.
    private Link m_link;

    public void Init()
    {
        Disconnect();
    }

    public bool isConnected()
    {
        return m_link != null && m_link.connected;
    }

    public void Connect(string ip, int port)
    {
        Disconnect();

        // The login is built here on the main thread, from the player data and the stored passport.
        byte[] login = LoginPacket();
        Link link = new Link();
        m_link = link;
        Thread thread = new Thread(delegate() { Run(link, ip, port, login); });
        thread.IsBackground = true;
        thread.Name = "chat " + ip + ":" + port;
        thread.Start();
    }

    public void Disconnect()
    {
        if (m_link == null)
        {
            return;
        }
        Close(m_link);
        m_link = null;
    }

    // A packet sent while the link is down is dropped; a failed send drops the link, and ChatCenter reconnects.
    public void Send(byte[] data, int length)
    {
        Link link = m_link;
        if (link == null || !link.connected)
        {
            Debug.Log("Chat not connected, packet dropped");
            return;
        }
        try
        {
            link.socket.Send(data, 0, length, SocketFlags.None);
        }
        catch (Exception e)
        {
            Debug.Log("Chat send failed: " + e.Message);
            Close(link);
        }
    }

    public void Update()
    {
        Link link = m_link;
        if (link == null)
        {
            return;
        }
        if (link.error != null)
        {
            Debug.LogWarning("Chat connection: " + link.error);
            link.error = null;
        }
        // A handler may disconnect (or reconnect) while the queue is drained, which ends this link's turn. A
        // handler that throws ends this frame's turn, as an exception in Update does; the rest waits a frame.
        byte[] packet;
        while (m_link == link && link.received.TryDequeue(out packet))
        {
            if (!Protocol.Dispatch(packet))
            {
                Debug.Log("Chat packet " + Protocol.PacketType(packet) + " not handled");
            }
        }
    }

    private static byte[] LoginPacket()
    {
        string uid = string.Empty;
        string nickName = string.Empty;
        if (UserData.Instance.Info != null)
        {
            uid = UserData.Instance.Info.UID;
            nickName = UserData.Instance.Info.NickName;
        }
        string gsID = Common.DefaultGS_ID;
        JsonData passport = JsonMapper.ToObject(PlayerPrefs.GetString("PassPort"));
        if (passport != null && passport.IsObject && passport.ContainsKey("GS_ID") && passport["GS_ID"] != null)
        {
            gsID = passport["GS_ID"].ToString();
        }

        Protocol.Message m = new Protocol.Message();
        m.AddObject(new Protocol.Login(0));
        m.AddString(uid);
        m.AddString(nickName);
        m.AddString(Protocol.LoginKey(gsID));
        byte[] packet = m.Result();
        m.Close();
        return packet;
    }

    private static void Run(Link link, string host, int port, byte[] login)
    {
        try
        {
            Socket socket = null;
            foreach (IPAddress address in Dns.GetHostAddresses(host))
            {
                socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                lock (link)
                {
                    if (link.closed)
                    {
                        socket.Close();
                        return;
                    }
                    link.socket = socket;
                }
                try
                {
                    socket.Connect(address, port);
                    break;
                }
                catch (SocketException)
                {
                    socket.Close();
                    socket = null;
                }
            }
            if (socket == null)
            {
                throw new SocketException((int)SocketError.HostUnreachable);
            }
            socket.NoDelay = true;
            socket.Send(login);
            link.connected = true;

            using (NetworkStream stream = new NetworkStream(socket, false))
            {
                byte[] packet;
                while ((packet = Protocol.ReadPacket(stream)) != null)
                {
                    link.received.Enqueue(packet);
                }
            }
            if (!link.closed)
            {
                link.error = "closed by the server";
            }
        }
        catch (Exception e)
        {
            if (!link.closed)
            {
                link.error = e.Message;
            }
        }
        finally
        {
            link.connected = false;
        }
    }

    private static void Close(Link link)
    {
        lock (link)
        {
            link.closed = true;
            link.connected = false;
            if (link.socket != null)
            {
                link.socket.Close();
            }
        }
    }
}
