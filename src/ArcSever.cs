/// <summary>
/// Holds one server entry as string fields: id, status, name, IP, and chat IP and port.
/// </summary>
public class ArcSever
{
    public string GS_ID;
    public string GS_STATUS;
    public string GS_CHAT_IP;
    public string GS_CHAT_PORT;
    public string GS_NAME;
    public string GS_IP;
}
