using UnityEngine;

/// <summary>
/// The player's panel on the main hub: name, level and purse from UserData.Info, and the flags of
/// the hub's seven-day login badge.
/// </summary>
public class UserInfoNotice : MonoBehaviour
{
    // The badge's effect is on; MainInterface clears it when the seven-day layer is opened.
    public static bool m_bIsEffect;
    // The badge shows its texture once the effect is off.
    public static bool m_bIsTexture;
    // The App Store products by product id (their pay ids); the store on this platform adds none.
    public static System.Collections.Generic.Dictionary<string, GoodsData> Apple_DicGoods = new System.Collections.Generic.Dictionary<string, GoodsData>();
    // The avatar cache was cleared (settings): the head is loaded anew.
    public static bool ifHeadClear;

    public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelEnergy;
    public UILabel m_labelCoins;
    public UILabel m_labelCash;
    public UILabel m_labelTicket;
    public UITexture m_texHead;
    string m_strHead;

    // The info changes with every user-info reply and with what the screens spend, so it is shown anew each frame.
    void Update()
    {
        UserInfo info = UserData.Instance.Info;
        if (info == null)
        {
            return;
        }
        m_labelName.text = info.NickName;
        m_labelLevel.text = "Lv." + info.Level;
        m_labelEnergy.text = info.Energy.ToString();
        m_labelCoins.text = info.Coins.ToString();
        m_labelCash.text = info.Cash.ToString();
        m_labelTicket.text = info.Ticket.ToString();
        if (ifHeadClear || m_strHead != info.Avatar + "_" + info.Sex)
        {
            ifHeadClear = false;
            m_strHead = info.Avatar + "_" + info.Sex;
            ResourceSystem.Load(Common.GetCardHeadPath(info.Avatar, info.Sex), delegate(Object asset)
            {
                m_texHead.mainTexture = asset as Texture;
            });
        }
    }
}
