/*
 * Fills a list of bet-record rows from FieldOfHonorModal.Instance.BetLogs, one row object per log
 * entry by index. InitData first hides every row, then re-enables one row per log and fills its
 * name, points and reward labels. It picks a round-specific layout from the log's Round field. The
 * result is judged against one of the passed JSON lists, and the odds are read from the list one
 * step larger. The winner's head image is loaded asynchronously from bet8 whatever the round.
 */
using UnityEngine;

public class FieldOfHonorRecordView : MonoBehaviour
{

    /// <summary>
    /// Row objects, matched to BetLogs by index; each must have children named TextureSuccess,
    /// TextureHead, SpriteType, SpriteSuccess, LabelName, NoResult and ResultOver, with the labels
    /// under the last two.
    /// </summary>
    public GameObject[] m_GameObjectItem;
    /// <summary>
    /// Textures assigned to a row's TextureSuccess: this one when the logged winner is found in the
    /// result list, m_Texture_Fail when not, and m_Texture_NO when that list is null.
    /// </summary>
    public Texture m_Texture_Success;
    public Texture m_Texture_Fail;
    public Texture m_Texture_NO;

    public UILabel m_Label_Info;

    void Start()
    {

    }



    void Update()
    {

    }

    /// <summary>
    /// Hides every row so that rows past the current BetLogs count stay hidden when InitData is
    /// called again with fewer logs.
    /// </summary>
    void DefaultView()
    {
        for (int i = 0; i < m_GameObjectItem.Length; i++)
        {
            m_GameObjectItem[i].gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// The four JSON lists are compared by each entry's BattleInfo.User.Uid against a log's Winner
    /// field; a null list means that stage has no data yet and switches the row to its no-result
    /// panel.
    /// </summary>
    public void InitData(LitJson.JsonData bet8, LitJson.JsonData bet4, LitJson.JsonData bet2, LitJson.JsonData bet1, string id)
    {
        DefaultView();
        
        // The tips text comes from the language table under a fixed key, with the passed id filled
        // in through Common.FillString.
        m_Label_Info.text = Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorGuessTips"), new string[] { id });

        if (FieldOfHonorModal.Instance.BetLogs != null)
        {
            for (int i = 0; i < FieldOfHonorModal.Instance.BetLogs.Length; i++)
            {
                // Row i is reused for log i, so the row array has to be at least as long as
                // BetLogs.
                m_GameObjectItem[i].gameObject.SetActive(true);
                UITexture TextureSuccess = m_GameObjectItem[i].transform.FindChild("TextureSuccess").GetComponent<UITexture>();
                UITexture TextureHead = m_GameObjectItem[i].transform.FindChild("TextureHead").GetComponent<UITexture>();
                UISprite SpriteType = m_GameObjectItem[i].transform.FindChild("SpriteType").GetComponent<UISprite>();
                UISprite SpriteSuccess = m_GameObjectItem[i].transform.FindChild("SpriteSuccess").GetComponent<UISprite>();
                UILabel LabelName = m_GameObjectItem[i].transform.FindChild("LabelName").GetComponent<UILabel>();

                // NoResult and ResultOver each carry their own reward and guess labels, so both
                // copies are filled below and whichever panel is shown has the values.
                UILabel LabelReward1 = m_GameObjectItem[i].transform.FindChild("NoResult/LabelReward").GetComponent<UILabel>();
                UILabel LabelGuess1 = m_GameObjectItem[i].transform.FindChild("NoResult/LabelGuess").GetComponent<UILabel>();
                UILabel LabelReward2 = m_GameObjectItem[i].transform.FindChild("ResultOver/LabelReward").GetComponent<UILabel>();
                UILabel LabelGuess2 = m_GameObjectItem[i].transform.FindChild("ResultOver/LabelGuess").GetComponent<UILabel>();
                UILabel LabelRate = m_GameObjectItem[i].transform.FindChild("NoResult/LabelRate").GetComponent<UILabel>();

                GameObject ResultOver = m_GameObjectItem[i].transform.FindChild("ResultOver").gameObject;
                GameObject NoResult = m_GameObjectItem[i].transform.FindChild("NoResult").gameObject;
                LabelName.text = FieldOfHonorModal.Instance.BetLogs[i]["WinnerNick"].ToString();
                LabelGuess1.text = FieldOfHonorModal.Instance.BetLogs[i]["LeaguePoint"].ToString();
                LabelReward1.text = FieldOfHonorModal.Instance.BetLogs[i]["Reward"].ToString();
                LabelGuess2.text = FieldOfHonorModal.Instance.BetLogs[i]["LeaguePoint"].ToString();
                LabelReward2.text = FieldOfHonorModal.Instance.BetLogs[i]["Reward"].ToString();
                // int.Parse throws if Round is not integer text, and then later rows are not
                // filled.
                int Round = int.Parse(FieldOfHonorModal.Instance.BetLogs[i]["Round"].ToString());
                string WinUid = FieldOfHonorModal.Instance.BetLogs[i]["Winner"].ToString();
                
                // Both panels are hidden first so that a reused row shows only the panel chosen
                // for its round. If Round is not 1, 2 or 3, both stay hidden.
                NoResult.gameObject.SetActive(false);
                ResultOver.gameObject.SetActive(false);
                //谁赢了谁的界面
                if (Round == 1)
                {
                    SpriteType.spriteName = "title4_7";
                    // Round 1 is judged against bet4. The row starts as a failure and switches to
                    // success only if some bet4 entry has the winner's uid.
                    if (bet4 != null)
                    {
                        ResultOver.gameObject.SetActive(true);

                        SpriteSuccess.spriteName = "title4_5";
                        TextureSuccess.mainTexture = m_Texture_Fail;
                        for (int j = 0; j < bet4.Count; j++)
                        {
                            if (bet4[j]["BattleInfo"]["User"]["Uid"].ToString() == WinUid)
                            {
                                SpriteSuccess.spriteName = "title4_2";
                                TextureSuccess.mainTexture = m_Texture_Success;
                                break;
                            }
                        }
                    }
                    else
                    {
                        SpriteSuccess.spriteName = "title5_2";
                        TextureSuccess.mainTexture = m_Texture_NO;
                        NoResult.gameObject.SetActive(true);
                    }

                    // The rate defaults to "0", so it shows zero when bet8 is null, the winner is
                    // not in it, or the entry has no BetOdds.
                    LabelRate.text = "0";
                    if (bet8 != null)
                    {
                        for (int j = 0; j < bet8.Count; j++)
                        {
                            if (bet8[j]["BattleInfo"]["User"]["Uid"].ToString() == WinUid)
                            {
                                if (bet8[j].Contains("BetOdds"))
                                {
                                    // Odds text is cut to its first four characters, for example
                                    // "1.23456" becomes "1.23", while "2.5" is shown as is.
                                    if (bet8[j]["BetOdds"].ToString().Length > 4)
                                    {
                                        LabelRate.text = bet8[j]["BetOdds"].ToString().Substring(0, 4);
                                    }
                                    else
                                    {
                                        LabelRate.text = bet8[j]["BetOdds"].ToString();
                                    }
                                }
                                else
                                {
                                    LabelRate.text = "0";
                                }
                                
                                // The first entry matching the winner's uid ends the search, so a
                                // duplicate uid later in the list is ignored.
                                break;
                            }
                        }
                    }
                }
                else if (Round == 2)
                {
                    // Round 2 follows the same steps as round 1, one stage on: the result comes
                    // from bet2 and the odds from bet4.
                    SpriteType.spriteName = "title4_1";
                    if (bet2 != null)
                    {
                        ResultOver.gameObject.SetActive(true);

                        SpriteSuccess.spriteName = "title4_5";
                        TextureSuccess.mainTexture = m_Texture_Fail;
                        for (int j = 0; j < bet2.Count; j++)
                        {
                            if (bet2[j]["BattleInfo"]["User"]["Uid"].ToString() == WinUid)
                            {
                                SpriteSuccess.spriteName = "title4_2";
                                TextureSuccess.mainTexture = m_Texture_Success;
                                break;
                            }
                        }
                    }
                    else
                    {
                        SpriteSuccess.spriteName = "title5_2";
                        TextureSuccess.mainTexture = m_Texture_NO;
                        NoResult.gameObject.SetActive(true);
                    }

                    // The rate is reset here too, so a row reused from a round-1 log never keeps
                    // its old odds.
                    LabelRate.text = "0";
                    if (bet4 != null)
                    {
                        for (int j = 0; j < bet4.Count; j++)
                        {
                            if (bet4[j]["BattleInfo"]["User"]["Uid"].ToString() == WinUid)
                            {
                                if (bet4[j].Contains("BetOdds"))
                                {
                                    if (bet4[j]["BetOdds"].ToString().Length > 4)
                                    {
                                        LabelRate.text = bet4[j]["BetOdds"].ToString().Substring(0, 4);
                                    }
                                    else
                                    {
                                        LabelRate.text = bet4[j]["BetOdds"].ToString();
                                    }
                                }
                                else
                                {
                                    LabelRate.text = "0";
                                }
                                
                                break;
                            }
                        }
                    }
                }
                else if (Round == 3)
                {
                    // Round 3 judges the result from bet2's next list, bet1, and takes the odds
                    // from bet2.
                    SpriteType.spriteName = "title4_4";
                    if (bet1 != null)
                    {
                        ResultOver.gameObject.SetActive(true);

                        // Only the first bet1 entry is compared, with no scan, so a winner's uid
                        // in any later entry still counts as a failure.
                        if (bet1[0]["BattleInfo"]["User"]["Uid"].ToString() == WinUid)
                        {
                            SpriteSuccess.spriteName = "title4_2";
                            TextureSuccess.mainTexture = m_Texture_Success;
                        }
                        else
                        {
                            SpriteSuccess.spriteName = "title4_5";
                            TextureSuccess.mainTexture = m_Texture_Fail;
                        }
                    }
                    else
                    {
                        SpriteSuccess.spriteName = "title5_2";
                        TextureSuccess.mainTexture = m_Texture_NO;
                        NoResult.gameObject.SetActive(true);
                    }

                    // Same defaulting and four-character truncation as the other rounds, here over
                    // bet2.
                    LabelRate.text = "0";
                    if (bet2 != null)
                    {
                        for (int j = 0; j < bet2.Count; j++)
                        {
                            if (bet2[j]["BattleInfo"]["User"]["Uid"].ToString() == WinUid)
                            {
                                if (bet2[j].Contains("BetOdds"))
                                {
                                    if (bet2[j]["BetOdds"].ToString().Length > 4)
                                    {
                                        LabelRate.text = bet2[j]["BetOdds"].ToString().Substring(0, 4);
                                    }
                                    else
                                    {
                                        LabelRate.text = bet2[j]["BetOdds"].ToString();
                                    }
                                    
                                }
                                else
                                {
                                    LabelRate.text = "0";
                                }
                                break;
                            }
                        }
                    }
                }

                // The head image is always looked up in bet8, whatever the round; if bet8 is null
                // or lacks the winner's uid, TextureHead keeps whatever it showed before.
                if (bet8 != null)
                {
                    for (int j = 0; j < bet8.Count; j++)
                    {
                        string uid = bet8[j]["BattleInfo"]["User"]["Uid"].ToString();
                        if (WinUid == uid)
                        {
                            // The path is built from the winner's Avatar and Sex. The callback
                            // sets the texture later, and because TextureHead is declared inside
                            // the loop body, each callback writes to its own row.
                            ResourceSystem.Load(Common.GetCardHeadPath(bet8[j]["BattleInfo"]["User"]["Avatar"].ToString(), bet8[j]["BattleInfo"]["User"]["Sex"].ToString()), delegate(Object asset)
                            {
                                TextureHead.mainTexture = asset as Texture;
                            });
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Closes this view by passing its own root game object, not a row, to
    /// UISystem.Instance.Backward.
    /// </summary>
    void onClose()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
