/// <summary>
/// The error-code view of a reply that GameClient.ErrorHandler2 gets: a transport failure, or the
/// reply's "ret" code (0 = no error; 10006 = an error that shows no box).
/// </summary>
public class Response2
{
    bool m_bNetError;
    int m_n32Ret;

    public Response2(Response response)
    {
        m_bNetError = response.NetError;
        m_n32Ret = m_bNetError ? 0 : response.RetCode;
    }

    public bool NetError
    {
        get { return m_bNetError; }
    }

    public bool Success
    {
        get { return !m_bNetError && m_n32Ret == 0; }
    }

    public int Ret
    {
        get { return m_n32Ret; }
    }
}
