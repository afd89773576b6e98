// Stand-in for the Twitter share plugin (TwitterShare, DiffusionPlatform): holds the keys, posts nothing.
using UnityEngine;

public class TwitterShare : MonoBehaviour
{
    public static TwitterShare m_instant;
    public string m_ConsumerKey = "";
    public string m_ConsumerSecret = "";

    void Awake()
    {
        m_instant = this;
    }

    // Posts nothing: there is no Twitter here.
    public void Share(string text)
    {
        Debug.Log("TwitterShare: would post \"" + text + "\"");
    }
}

// Where a share goes (the game passes it to its SoftBlogMsgBox).
public enum DiffusionPlatform
{
    Custom,
}
