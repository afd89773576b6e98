/*
 * Checks the chat packet format. Encode writes a four-byte length followed by the body. ReadPacket
 * takes one packet at a time from a stream and returns null at a clean end. PacketType reads a
 * packet's type, and Parse rebuilds its fields. The last test asserts that a short stream, a
 * length over MaxPacketSize and a bad buffer each throw.
 */
using System.IO;
using Xunit;

public class ProtocolTests : GameTest
{
    [Fact]
    public void PacketsFramedBackToBackReadApartAndParseBack()
    {
        Protocol.ServerToChannel line = new Protocol.ServerToChannel { m_n32MessageType = 101, src_id = "10001", src_name = "Tester", content = "héllo <b>" };
        Protocol.Message heart = new Protocol.Message();
        heart.AddObject(new Protocol.NullMsg((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_HEART_ACK));
        byte[] first = line.Encode(), second = heart.Result();
        // The prefix counts only the bytes after it, so it is the total length minus 4.
        // BitConverter reads it in the machine's byte order.
        Assert.Equal(first.Length - 4, System.BitConverter.ToInt32(first, 0));

        MemoryStream stream = new MemoryStream();
        stream.Write(first, 0, first.Length);
        stream.Write(second, 0, second.Length);
        stream.Position = 0;
        // The two packets sit back to back, so this read must stop at the first one's end.
        byte[] read = Protocol.ReadPacket(stream);
        Assert.Equal((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_CHANNEL_CHAT, Protocol.PacketType(read));
        Protocol.ServerToChannel parsed = Protocol.ServerToChannel.Parse(read);
        Assert.Equal(101, parsed.m_n32MessageType);
        Assert.Equal("Tester", parsed.src_name);
        // Non-ASCII text and markup characters come back unchanged.
        Assert.Equal("héllo <b>", parsed.content);
        Assert.Equal((int)Protocol.CHAT_SERVER_TO_CLIENT.SCTS_HEART_ACK, Protocol.PacketType(Protocol.ReadPacket(stream)));
        // Null, not an exception, once the stream ends exactly on a packet boundary.
        Assert.Null(Protocol.ReadPacket(stream));
    }

    [Fact]
    public void ABrokenStreamIsRefused()
    {
        byte[] packet = new Protocol.ServerToTarget { content = "cut" }.Encode();
        // One byte short of the body gives EndOfStreamException.
        Assert.Throws<EndOfStreamException>(() => Protocol.ReadPacket(new MemoryStream(packet, 0, packet.Length - 1)));
        // A bare header claiming MaxPacketSize + 1 bytes is refused with IOException without
        // reading a body.
        Assert.Throws<IOException>(() => Protocol.ReadPacket(new MemoryStream(System.BitConverter.GetBytes(Protocol.MaxPacketSize + 1))));
        // Parse rejects a ten-byte buffer with ArgumentException.
        Assert.Throws<System.ArgumentException>(() => Protocol.ServerToTarget.Parse(new byte[10]));
    }
}
