using System;
using LitJson;

/// <summary>
/// One reply of the game server, read from its envelope:
/// {"status":1|0, "message":"...", "time":unix seconds, "data":..., "version":{...}, "achievements":[...],
/// "ret":code} plus per-request top-level keys such as "ErrorType". A transport failure or a reply
/// that is not a JSON object is a NetError.
/// </summary>
public class Response
{
    string m_strText;
    JsonData m_pobjReply;
    bool m_bNetError;
    string m_strError;

    public Response(string text, string error)
    {
        m_strText = text ?? string.Empty;
        m_strError = error;
        if (error == null)
        {
            try
            {
                m_pobjReply = JsonMapper.ToObject(m_strText);
            }
            catch (Exception e)
            {
                m_strError = "bad reply: " + e.Message;
            }
            if (m_strError == null && (m_pobjReply == null || !m_pobjReply.IsObject))
            {
                m_strError = "bad reply: not a JSON object";
            }
        }
        if (m_strError != null)
        {
            m_bNetError = true;
            m_pobjReply = null;
        }
    }

    public bool NetError
    {
        get { return m_bNetError; }
    }

    public bool Success
    {
        get
        {
            JsonData status = Field("status");
            return !m_bNetError && status != null && status.ToString() == "1";
        }
    }

    public JsonData Data
    {
        get { return Field("data"); }
    }

    // Never null: the transport error, or the server's message ("" when it sends none).
    public string ErrorMessage
    {
        get
        {
            if (m_bNetError)
            {
                return m_strError;
            }
            JsonData message = Field("message");
            return message == null ? string.Empty : message.ToString();
        }
    }

    public string ErrorType
    {
        get
        {
            JsonData type = Field("ErrorType");
            return type == null ? null : type.ToString();
        }
    }

    // The country war's state on forcefight.php?do=GetForceStatus: "1" on, "2" ended, "3" a king crowned.
    public string CurrentStatus
    {
        get
        {
            JsonData status = Field("CurrentStatus");
            return status == null ? null : status.ToString();
        }
    }

    public JsonData Achievements
    {
        get { return Field("achievements"); }
    }

    public JsonData Version
    {
        get { return Field("version"); }
    }

    // Set by GameClient.MessageFilter when the reply announces a newer patch version.
    public bool HasNewVersion { get; set; }

    public bool IsServerTime
    {
        get { return Field("time") != null; }
    }

    public DateTime ServerTime
    {
        get { return IsServerTime ? Common.GetTime(Field("time").ToString()) : DateTime.Now; }
    }

    // The error code that ErrorHandler2 reads; 0 when the reply carries none.
    internal int RetCode
    {
        get
        {
            JsonData ret = Field("ret");
            return ret == null ? 0 : int.Parse(ret.ToString());
        }
    }

    public string ToJson()
    {
        return m_strText;
    }

    JsonData Field(string key)
    {
        if (m_pobjReply == null || !m_pobjReply.ContainsKey(key))
        {
            return null;
        }
        return m_pobjReply[key];
    }
}
