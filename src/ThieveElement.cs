/*
 * One selectable row in the thief list. ThieveList calls setThief with a Thief and a selection
 * flag. The row stores the thief ID, fills type, level, HP, round count, discoverer, last attacker
 * and avatar, and shows one of three runaway labels. A click sends OnClickThieve with the ID up
 * the hierarchy and highlights this row. The list then broadcasts OnCancelSelect with the previous
 * ID, which resets only the row holding that ID.
 */
using UnityEngine;

public class ThieveElement : MonoBehaviour
{
    public StringIDLabel m_strIDThieveType;
    public StringIDLabel m_strIDRunaway_1;
    public StringIDLabel m_strIDRunaway_2;
    public StringIDLabel m_strIDRunaway_3;
    public StringIDLabel m_labelLevel;

    public UILabel m_labelAttack;
    public UILabel m_labelAttackNum;
    public StringIDLabel m_labelDiscoverer;
    public UILabel m_labelLastAttack;

    public UITexture m_texHeaderPic;

    public TimeCountdown m_labelRunawayTime;

    public UISprite m_sprBackground;

    /// <summary>
    /// ID of the thief shown, set by setThief; OnClick sends it and OnCancelSelect compares against
    /// it.
    /// </summary>
    string m_n32ID;

    void Awake()
    {
        UISprite[] sprites = transform.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].MakePixelPerfect();
        }
        UIPanel panel = transform.GetComponent<UIPanel>();
        if (panel != null)
        {
            Object.Destroy(panel);
        }
    }

    public void setThief(Thief thief, bool isSelect)
    {
        m_n32ID = thief.ID;

        if(thief.Type == 1) // 神秘组织
        {
            m_strIDThieveType.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("mysticThief");
        }
        else // 精英盗贼
        {
            // Every Type other than 1 takes this branch, and the name is prefixed with the NGUI
            // color tag [8D4BBB].
            m_strIDThieveType.text = "[8D4BBB]" + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("eliteThief");
        }
        // The level text shows TypeID.
        m_labelLevel.text = "LEVEL." + thief.TypeID;

        // Only the current HP number is tinted, because "[-]" closes the color before the slash. A
        // ratio strictly between 0.2 and 0.5 turns it yellow, for example 30/100 = 0.3, and 0.2 or
        // below turns it red, for example 20/100. Anything else, such as 60/100 or an HPMax of 0
        // or less, stays plain.
        if (thief.HPMax > 0 && ((float)thief.HP / (float)thief.HPMax) < 0.5 && ((float)thief.HP / (float)thief.HPMax) > 0.2f )
        {
            m_labelAttack.text = "[ffff00]" + thief.HP + "[-]/" + thief.HPMax;
        }
        else if (thief.HPMax > 0 && ((float)thief.HP / (float)thief.HPMax) <= 0.2f)
        {
            m_labelAttack.text = "[ff0000]" + thief.HP + "[-]/" + thief.HPMax;
        }
        else
        {
            m_labelAttack.text = thief.HP + "/" + thief.HPMax;
        }
        m_labelAttackNum.text = thief.Round.ToString();
        m_labelDiscoverer.text = thief.NickName;
        


        m_labelLastAttack.text = thief.LastAttackerName;

        ResourceSystem.Load(Common.GetCardHeadPath(thief.Avatar, thief.Sex), (asset) =>
        {
            m_texHeaderPic.mainTexture = asset as Texture;
        });

        // Status 2 shows only the second runaway label. Otherwise a FleeTime of 0 or less shows
        // only the third label, and a positive FleeTime starts the countdown beside the first
        // label.
        if (thief.Status == 2) // 盗贼已被抢
        {
            m_labelRunawayTime.gameObject.SetActive(false);
            m_strIDRunaway_1.gameObject.SetActive(false);
            m_strIDRunaway_2.gameObject.SetActive(true);
            m_strIDRunaway_3.gameObject.SetActive(false);
        }
        else
        {
            if (thief.FleeTime <= 0)
            {
                m_labelRunawayTime.gameObject.SetActive(false);
                m_strIDRunaway_1.gameObject.SetActive(false);
                m_strIDRunaway_2.gameObject.SetActive(false);
                m_strIDRunaway_3.gameObject.SetActive(true);
            }
            else
            {
                m_labelRunawayTime.gameObject.SetActive(true);
                m_strIDRunaway_1.gameObject.SetActive(true);
                m_labelRunawayTime.setTime(thief.FleeTime);
                m_strIDRunaway_2.gameObject.SetActive(false);
                m_strIDRunaway_3.gameObject.SetActive(false);
            }
        }

        // "thieveListback1" marks the selected row and "bar1" marks the others; OnClick and
        // OnCancelSelect use the same pair.
        if(isSelect)
        {
            m_sprBackground.spriteName = "thieveListback1";
        }
        else
        {
            m_sprBackground.spriteName = "bar1";
        }
    }

    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);
        if (pause)
        {
        }
    }

    void OnClick()
    {
        // RequireReceiver makes Unity log an error if no ancestor handles OnClickThieve. The
        // highlight on the next line is set here, so the list only has to clear the old row.
        SendMessageUpwards("OnClickThieve",m_n32ID, SendMessageOptions.RequireReceiver);
        m_sprBackground.spriteName = "thieveListback1";
    }

    /// <summary>
    /// The broadcast reaches every row, and the ID match makes only the previously selected row
    /// revert.
    /// </summary>
    void OnCancelSelect(string id)
    {
        if(id.Equals(m_n32ID))
        {
            m_sprBackground.spriteName = "bar1";
        }
    }



}
