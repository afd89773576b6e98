/*
 * Shows one matchup between an upper and a lower player and lets the viewer place a guess on
 * either side. Init fills each side's name, level, head texture and rune and card slots from two
 * JSON entries. It then reads FieldOfHonorModal's bet logs to choose, per side, between the guess
 * button and the already-guessed reward panel, and fills the shortened odds labels. A guess button
 * opens m_smallView with that side's odds and uid. OnRefresh1 is handed to m_smallView; it
 * refetches league info, after which OnGetInfoBack rebuilds the shared bet logs and SetRateNum
 * marks the guessed side and refreshes the odds. The OnUp and OnDown rune and card handlers reread
 * the JSON kept in UpCardAndRuneData and DownCardAndRuneData to open a detail popup for one slot.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// Scene components are assigned to the public fields. Each side has a parallel Up and Down set of
/// widgets that the code handles the same way.
/// </summary>
public class FieldOfHonorGuessDetailView : MonoBehaviour
{
    /// <summary>
    /// Guess entry panel. OnGuessUp and OnGuessDown fill it with odds text and a uid, and
    /// SetRateNum later reads its Uid to learn which side the refresh concerns.
    /// </summary>
    public FieldOfHonorGuessDetailSmallView m_smallView;

    /// <summary>
    /// Upper player widgets. The guess button and m_Sprite_RateBigUp show only while showBtnUp is
    /// true; the rate, will-get and has-guess widgets show only while it is false, as switched by
    /// OnGuessOverUp.
    /// </summary>
    public UIButton m_UpBtnGuess;
    public UITexture m_Texture_HeadUp;
    public UILabel m_Label_NameUp;
    public UILabel m_Label_LevelUp;
    public UILabel m_Label_RateUp;
    public UILabel m_Label_WillGetUp;
    public UILabel m_Label_HasGuessUp;
    public UISprite m_Sprite_HasGuessSignUp;
    public UISprite m_Sprite_HasGuessUp;
    public UISprite m_Sprite_WillGetUp;
    public UISprite m_Sprite_RateUp;
    public UISprite m_Sprite_RateBigUp;

    /// <summary>
    /// Slots are filled by index from the JSON Runes and Cards arrays, so the JSON may list no more
    /// entries than these arrays hold. Each slot is searched for children named starts/1 to
    /// starts/5 and Texture; card slots are also searched for Sprite1 and Spritenum0 to Spritenum2.
    /// </summary>
    public GameObject[] m_CardListUp;
    public GameObject[] m_RuneListUp;

    /// <summary>
    /// Same widget set for the lower player, driven by showBtnDown and OnGuessOverDown.
    /// </summary>
    public UIButton m_DownBtnGuess;
    public UITexture m_Texture_HeadDown;
    public UILabel m_Label_NameDown;
    public UILabel m_Label_LevelDown;
    public UILabel m_Label_RateDown;
    public UILabel m_Label_WillGetDown;
    public UILabel m_Label_HasGuessDown;
    public UISprite m_Sprite_HasGuessDown;
    public UISprite m_Sprite_WillGetDown;
    public UISprite m_Sprite_RateDown;
    public UISprite m_Sprite_RateBigDown;
    public UISprite m_Sprite_HasGuessSignDown;

    public GameObject[] m_CardListDown;
    public GameObject[] m_RuneListDown;
    /// <summary>
    /// True when no pending bet log matches the side, meaning the guess button should show. Set in
    /// Init and cleared in SetRateNum when the refreshed side matches.
    /// </summary>
    bool showBtnUp;
    bool showBtnDown;
    /// <summary>
    /// Uids of the two shown players, set in TestUp and TestDown. Every bet-log lookup,
    /// button-state decision and odds match compares against these.
    /// </summary>
    string _upUid;
    string _downUid;
    /// <summary>
    /// 1 after OnRefresh1 and 2 after OnRefresh. SetRateNum marks a side as guessed only when it is
    /// 1.
    /// </summary>
    int freshType = 1;

    /// <summary>
    /// Each side's BattleInfo JSON, kept so the slot click handlers can read Runes and Cards again
    /// by index.
    /// </summary>
    JsonData UpCardAndRuneData;
    JsonData DownCardAndRuneData;

    /// <summary>
    /// Per-round arrays from LeagueNow.RoundResult, filled in OnGetInfoBack up to the number of
    /// rounds received. A field past that count keeps whatever it held before.
    /// </summary>
    JsonData Head8Data;
    JsonData Head4Data;
    JsonData Head2Data;
    JsonData Head1Data;
    // Use this for initialization
    void Start()
    {
        // Passes OnRefresh1 to the small view so it can call back into this view, which refetches
        // info with freshType 1.
        m_smallView.SetBack(OnRefresh1);
    }

    /// <summary>
    /// Puts the view into a blank state before Init fills it. Both guess buttons, every slot and
    /// every guessed-state widget are hidden, the small view is closed and FieldOfHonorModal's main
    /// view is hidden.
    /// </summary>
    void DefaultView()
    {
        m_UpBtnGuess.gameObject.SetActive(false);
        m_DownBtnGuess.gameObject.SetActive(false);

        m_Sprite_RateBigDown.gameObject.SetActive(false);
        m_Sprite_RateBigUp.gameObject.SetActive(false);

        // Every slot starts hidden, and the InitCardOrRune methods reactivate only as many as the
        // JSON lists. For example, 3 runes show slots 0 to 2 and leave slot 3 hidden.
        for (int i = 0; i < m_RuneListDown.Length; i++)
        {
            m_RuneListDown[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_CardListDown.Length; i++)
        {
            m_CardListDown[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_RuneListUp.Length; i++)
        {
            m_RuneListUp[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_CardListUp.Length; i++)
        {
            m_CardListUp[i].gameObject.SetActive(false);
        }

        m_Label_WillGetUp.gameObject.SetActive(false);
        m_Label_WillGetDown.gameObject.SetActive(false);
        m_Label_HasGuessUp.gameObject.SetActive(false);
        m_Label_HasGuessDown.gameObject.SetActive(false);
        m_Sprite_HasGuessSignUp.gameObject.SetActive(false);
        m_Sprite_HasGuessSignDown.gameObject.SetActive(false);

        // When the language is English, moves the four will-get and has-guess sprites to x = -70
        // and keeps their y and z. Other languages keep the scene layout.
        if (Singleton<LanguageSystem>.Instance.CurrentLanguage.ToLower() == "en")
        {
            m_Sprite_WillGetDown.transform.localPosition = new Vector3(-70, m_Sprite_WillGetDown.transform.localPosition.y, m_Sprite_WillGetDown.transform.localPosition.z);
            m_Sprite_WillGetUp.transform.localPosition = new Vector3(-70, m_Sprite_WillGetUp.transform.localPosition.y, m_Sprite_WillGetUp.transform.localPosition.z);
            m_Sprite_HasGuessDown.transform.localPosition = new Vector3(-70, m_Sprite_HasGuessDown.transform.localPosition.y, m_Sprite_HasGuessDown.transform.localPosition.z);
            m_Sprite_HasGuessUp.transform.localPosition = new Vector3(-70, m_Sprite_HasGuessUp.transform.localPosition.y, m_Sprite_HasGuessUp.transform.localPosition.z);
        }
       
        // The sprites are hidden after being moved, so the new position applies whenever
        // OnGuessOverUp or OnGuessOverDown shows them.
        m_Sprite_HasGuessDown.gameObject.SetActive(false);
        m_Sprite_HasGuessUp.gameObject.SetActive(false);
        m_Sprite_RateDown.gameObject.SetActive(false);
        m_Sprite_RateUp.gameObject.SetActive(false);
        m_Sprite_WillGetDown.gameObject.SetActive(false);
        m_Sprite_WillGetUp.gameObject.SetActive(false);
        // OnGuessUp and OnGuessDown turn the small view on again.
        m_smallView.gameObject.SetActive(false);
        // OnBack turns this view on again.
        FieldOfHonorModal.Instance.mainView.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Fills the view for one matchup. Each of up and down carries BetOdds and BattleInfo;
    /// BattleInfo.User supplies NickName, Level, Uid, Avatar and Sex, and BattleInfo may hold Runes
    /// and Cards.
    /// </summary>
    public void Init(JsonData up, JsonData down)
    {
        DefaultView();
        
        // TestUp and TestDown must run before HasThisGuess because they set _upUid and _downUid,
        // which the bet-log search compares against.
        TestUp(up["BattleInfo"]["User"],up["BattleInfo"]);
        TestDown(down["BattleInfo"]["User"], down["BattleInfo"]);

        // A side with a pending matching bet log shows its reward and points labels instead of the
        // guess button.
        if (HasThisGuess(true))
        {
            showBtnUp = false;
            HasThisGuessInfo(true);
        }
        else
        {
            showBtnUp = true;
        }
        // Odds are cut to their first four characters. "1.2345" shows as "1.23", while "2.5" stays
        // whole.
        if (up["BetOdds"].ToString().Length > 4)
        {
            m_Label_RateUp.text = up["BetOdds"].ToString().Substring(0, 4);
        }
        else
        {
            m_Label_RateUp.text = up["BetOdds"].ToString();
        }

        // Applies showBtnUp to the upper widgets, so it must follow the branch that sets it.
        OnGuessOverUp();

        // Lower side, same rule as the upper side above.
        if (HasThisGuess(false))
        {
            showBtnDown = false;
            HasThisGuessInfo(false);
        }
        else
        {
            showBtnDown = true;
        }
        if (down["BetOdds"].ToString().Length > 4)
        {
            m_Label_RateDown.text = down["BetOdds"].ToString().Substring(0, 4);
        }
        else
        {
            m_Label_RateDown.text = down["BetOdds"].ToString();
        }
        // Applies showBtnDown after it has been set just above.
        OnGuessOverDown();

        // Runs last so it can change button backgrounds after the buttons have been shown.
        OnHasGuessLog();
    }


    /// <summary>
    /// Acts only when FieldOfHonorModal.CurrentBetLogs holds exactly one entry. Each side whose uid
    /// differs from that entry's Winner gets the "btn2_10" background, which OnGuessUp and
    /// OnGuessDown treat as a blocked button. If the Winner is the upper uid, only the lower button
    /// changes; if it matches neither uid, both change. With zero or several entries nothing
    /// changes.
    /// </summary>
    void OnHasGuessLog()
    {
        if (FieldOfHonorModal.Instance.CurrentBetLogs.Count == 1)
        {
            if (FieldOfHonorModal.Instance.CurrentBetLogs[0]["Winner"].ToString()==_upUid)
            {
            }
            else
            {
                // The button's Background child sprite name is the only state the guess click
                // handlers check.
                UISprite spritee = m_UpBtnGuess.transform.FindChild("Background").GetComponent<UISprite>();
                spritee.spriteName = "btn2_10";
            }
            if (FieldOfHonorModal.Instance.CurrentBetLogs[0]["Winner"].ToString() == _downUid)
            {
            }
            else
            {
                UISprite spritee = m_DownBtnGuess.transform.FindChild("Background").GetComponent<UISprite>();
                spritee.spriteName = "btn2_10";
            }
        }
    }

    /// <summary>
    /// Fills the upper header from the User object: the name, "Lv." plus the level, and the uid.
    /// The head texture is assigned in the ResourceSystem.Load callback rather than here. u1 is the
    /// whole BattleInfo, passed on to fill the rune and card slots.
    /// </summary>
    void TestUp(JsonData u,JsonData u1)
    {
        m_Label_NameUp.text = u["NickName"].ToString();
        m_Label_LevelUp.text = "Lv." + u["Level"].ToString();
        _upUid = u["Uid"].ToString();

        // The head path is built from Avatar and Sex.
        ResourceSystem.Load(Common.GetCardHeadPath(u["Avatar"].ToString(), u["Sex"].ToString()), delegate (UnityEngine.Object asset)
        {
            m_Texture_HeadUp.mainTexture = asset as Texture;
        });

        InitCardOrRuneUp(u1);
    }

    /// <summary>
    /// Reports whether FieldOfHonorModal.BetLogs holds an entry whose Winner equals the chosen
    /// side's uid and that has no LogTime key. Returns false when BetLogs is null or empty. BetLogs
    /// is the combined current-plus-history array built in OnGetInfoBack, and only entries without
    /// LogTime count here.
    /// </summary>
    bool HasThisGuess(bool up)
    {
        string id;
        if (up)
        {
            id = _upUid;
        }
        else
        {
            id = _downUid;
        }

        if (FieldOfHonorModal.Instance.BetLogs != null)
        {
            for (int i = 0; i < FieldOfHonorModal.Instance.BetLogs.Length; i++)
            {
                // Both conditions must hold. A matching Winner alone is not enough when the entry
                // carries LogTime.
                if (FieldOfHonorModal.Instance.BetLogs[i]["Winner"].ToString() == id&& !FieldOfHonorModal.Instance.BetLogs[i].Contains("LogTime"))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same matching rule as HasThisGuess. For the first match it copies Reward into the
    /// side's will-get label and LeaguePoint into its has-guess label, then returns. With no match,
    /// both labels stay as they were.
    /// </summary>
    void HasThisGuessInfo(bool up)
    {
        string id;
        if (up)
        {
            id = _upUid;
        }
        else
        {
            id = _downUid;
        }

        if (FieldOfHonorModal.Instance.BetLogs != null)
        {
            for (int i = 0; i < FieldOfHonorModal.Instance.BetLogs.Length; i++)
            {
                if (!FieldOfHonorModal.Instance.BetLogs[i].Contains("LogTime")&& FieldOfHonorModal.Instance.BetLogs[i]["Winner"].ToString() == id)
                {
                    if (up)
                    {
                        m_Label_WillGetUp.text = FieldOfHonorModal.Instance.BetLogs[i]["Reward"].ToString();
                        m_Label_HasGuessUp.text = FieldOfHonorModal.Instance.BetLogs[i]["LeaguePoint"].ToString();
                    }
                    else
                    {
                        m_Label_WillGetDown.text = FieldOfHonorModal.Instance.BetLogs[i]["Reward"].ToString();
                        m_Label_HasGuessDown.text = FieldOfHonorModal.Instance.BetLogs[i]["LeaguePoint"].ToString();
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Stores the BattleInfo for the click handlers, then turns on one slot per rune and one per
    /// card. Each rune shows a star row; each card also gets an evolution border and level digits.
    /// A missing Runes or Cards key leaves those slots hidden from DefaultView.
    /// </summary>
    void InitCardOrRuneUp(JsonData u)
    {
        UpCardAndRuneData = u;

        Debug.Log(u.ToJson());
        if (u.Contains("Runes"))
        {
            for (int i = 0; i < u["Runes"].Count; i++)
            {
                // Index i goes straight into m_RuneListUp, so the rune count in the JSON must not
                // exceed the slot count.
                m_RuneListUp[i].gameObject.SetActive(true);

                UISprite sprite1 = m_RuneListUp[i].transform.FindChild("starts/1").GetComponent<UISprite>();
                UISprite sprite2 = m_RuneListUp[i].transform.FindChild("starts/2").GetComponent<UISprite>();
                UISprite sprite3 = m_RuneListUp[i].transform.FindChild("starts/3").GetComponent<UISprite>();
                UISprite sprite4 = m_RuneListUp[i].transform.FindChild("starts/4").GetComponent<UISprite>();
                UISprite sprite5 = m_RuneListUp[i].transform.FindChild("starts/5").GetComponent<UISprite>();

                UITexture texture = m_RuneListUp[i].transform.FindChild("Texture").GetComponent<UITexture>();

                // All five stars are cleared first, so the chain below only has to turn on the
                // first Star of them.
                sprite1.gameObject.SetActive(false);
                sprite2.gameObject.SetActive(false);
                sprite3.gameObject.SetActive(false);
                sprite4.gameObject.SetActive(false);
                sprite5.gameObject.SetActive(false);

                // The star count comes from RuneDataBase, looked up by RuneId, not from the JSON
                // entry itself.
                RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(u["Runes"][i]["RuneId"].ToString());

                // The rune image arrives through the load callback, which captures this slot's own
                // texture variable.
                ResourceSystem.Load(Common.GetRuneImgPath(info.RuneId), delegate (UnityEngine.Object asset)
                {
                    texture.mainTexture = asset as Texture;
                });


                // Turns on sprites 1 through Star. Star 3 lights sprites 1, 2 and 3 and leaves 4
                // and 5 off; a Star outside 1 to 5 leaves the row empty.
                if (info.Star == 1)
                {
                    sprite1.gameObject.SetActive(true);
                }
                else if (info.Star == 2)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                }
                else if (info.Star == 3)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                }
                else if (info.Star == 4)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                    sprite4.gameObject.SetActive(true);
                }
                else if (info.Star == 5)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                    sprite4.gameObject.SetActive(true);
                    sprite5.gameObject.SetActive(true);
                }

            }
        }

        if (u.Contains("Cards"))
        {
            for (int i = 0; i < u["Cards"].Count; i++)
            {
                // Index i goes straight into m_CardListUp, so the card count in the JSON must not
                // exceed the slot count.
                m_CardListUp[i].gameObject.SetActive(true);

                UISprite sprite1 = m_CardListUp[i].transform.FindChild("starts/1").GetComponent<UISprite>();
                UISprite sprite2 = m_CardListUp[i].transform.FindChild("starts/2").GetComponent<UISprite>();
                UISprite sprite3 = m_CardListUp[i].transform.FindChild("starts/3").GetComponent<UISprite>();
                UISprite sprite4 = m_CardListUp[i].transform.FindChild("starts/4").GetComponent<UISprite>();
                UISprite sprite5 = m_CardListUp[i].transform.FindChild("starts/5").GetComponent<UISprite>();

                UITexture texture = m_CardListUp[i].transform.FindChild("Texture").GetComponent<UITexture>();

                UISprite BorderSprite = m_CardListUp[i].transform.FindChild("Sprite1").GetComponent<UISprite>();

                sprite1.gameObject.SetActive(false);
                sprite2.gameObject.SetActive(false);
                sprite3.gameObject.SetActive(false);
                sprite4.gameObject.SetActive(false);
                sprite5.gameObject.SetActive(false);

                // Star count and image path come from CardDataBase by CardId.
                CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(u["Cards"][i]["CardId"].ToString());

                ResourceSystem.Load(Common.GetCardHeadPath(info.CardId), delegate (UnityEngine.Object asset)
                {
                    texture.mainTexture = asset as Texture;
                });

                // Evolution defaults to 0 when the key is absent or null, which selects the
                // "kuang" border below.
                int Evolution = 0;

                if (u["Cards"][i].Contains("Evolution") && u["Cards"][i]["Evolution"] != null)
                {
                    Evolution = int.Parse(u["Cards"][i]["Evolution"].ToString());
                }

                BorderSprite.gameObject.SetActive(false);
                // Border by Evolution: 5 uses "q2_1", 3 or 4 uses "q2_3", 1 or 2 uses "q2_2", and
                // anything else, including 0, uses "kuang". Every branch leaves the border active.
                if (Evolution == 5)
                {
                    BorderSprite.gameObject.SetActive(true);
                    BorderSprite.spriteName = "q2_1";
                }
                else if (Evolution == 3 || Evolution == 4)
                {
                    BorderSprite.gameObject.SetActive(true);
                    BorderSprite.spriteName = "q2_3";
                }
                else if (Evolution == 1 || Evolution == 2)
                {
                    BorderSprite.gameObject.SetActive(true);
                    BorderSprite.spriteName = "q2_2";
                }
                else
                {
                    BorderSprite.gameObject.SetActive(true);
                    BorderSprite.spriteName = "kuang";
                }

                // Level is required and is shown with digit sprites named "num_" plus one digit
                // character.
                int level = int.Parse(u["Cards"][i]["Level"].ToString());
                UISprite CardLevelSprite = m_CardListUp[i].transform.FindChild("Spritenum0").GetComponent<UISprite>();
                UISprite CardLevelSprite10 = m_CardListUp[i].transform.FindChild("Spritenum1").GetComponent<UISprite>();
                UISprite CardLevelSprite1 = m_CardListUp[i].transform.FindChild("Spritenum2").GetComponent<UISprite>();

                // All three digit sprites are hidden first, so only the set chosen below is
                // visible.
                CardLevelSprite.gameObject.SetActive(false);
                CardLevelSprite10.gameObject.SetActive(false);
                CardLevelSprite1.gameObject.SetActive(false);

                // A level of 10 or more puts its first two characters into Spritenum1 and
                // Spritenum2, so 15 gives "num_1" and "num_5". A lower level uses Spritenum0
                // alone, so 7 gives "num_7".
                if (level >= 10)
                {
                    CardLevelSprite10.gameObject.SetActive(true);
                    CardLevelSprite1.gameObject.SetActive(true);

                    string le = level.ToString();

                    CardLevelSprite10.spriteName = "num_" + le[0].ToString();
                    CardLevelSprite1.spriteName = "num_" + le[1].ToString();
                }
                else
                {
                    CardLevelSprite.gameObject.SetActive(true);
                    CardLevelSprite.spriteName = "num_" + level.ToString();
                }

                // Same star rule as the runes: sprites 1 through Star, none when Star is outside 1
                // to 5.
                if (info.Star == 1)
                {
                    sprite1.gameObject.SetActive(true);
                }
                else if (info.Star == 2)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                }
                else if (info.Star == 3)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                }
                else if (info.Star == 4)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                    sprite4.gameObject.SetActive(true);
                }
                else if (info.Star == 5)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                    sprite4.gameObject.SetActive(true);
                    sprite5.gameObject.SetActive(true);
                }

            }
        }
    }

    /// <summary>
    /// Lower-side counterpart of InitCardOrRuneUp, working on m_RuneListDown and m_CardListDown and
    /// storing DownCardAndRuneData. The star, border and level rules are the same, so a change to
    /// one method usually belongs in both.
    /// </summary>
    void InitCardOrRunDown(JsonData d)
    {
        DownCardAndRuneData = d;
        if (d.Contains("Runes"))
        {
            for (int i = 0; i < d["Runes"].Count; i++)
            {
                // The JSON rune count must not exceed m_RuneListDown's length.
                m_RuneListDown[i].gameObject.SetActive(true);

                UISprite sprite1 = m_RuneListDown[i].transform.FindChild("starts/1").GetComponent<UISprite>();
                UISprite sprite2 = m_RuneListDown[i].transform.FindChild("starts/2").GetComponent<UISprite>();
                UISprite sprite3 = m_RuneListDown[i].transform.FindChild("starts/3").GetComponent<UISprite>();
                UISprite sprite4 = m_RuneListDown[i].transform.FindChild("starts/4").GetComponent<UISprite>();
                UISprite sprite5 = m_RuneListDown[i].transform.FindChild("starts/5").GetComponent<UISprite>();

                UITexture texture = m_RuneListDown[i].transform.FindChild("Texture").GetComponent<UITexture>();

                sprite1.gameObject.SetActive(false);
                sprite2.gameObject.SetActive(false);
                sprite3.gameObject.SetActive(false);
                sprite4.gameObject.SetActive(false);
                sprite5.gameObject.SetActive(false);

                // Star count comes from RuneDataBase by RuneId.
                RuneInfo info = Singleton<RuneDataBase>.Instance.GetRuneForID(d["Runes"][i]["RuneId"].ToString());

                ResourceSystem.Load(Common.GetRuneImgPath(info.RuneId), delegate (UnityEngine.Object asset)
                {
                    texture.mainTexture = asset as Texture;
                });


                // Lights sprites 1 through Star, or none outside 1 to 5.
                if (info.Star == 1)
                {
                    sprite1.gameObject.SetActive(true);
                }
                else if (info.Star == 2)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                }
                else if (info.Star == 3)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                }
                else if (info.Star == 4)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                    sprite4.gameObject.SetActive(true);
                }
                else if (info.Star == 5)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                    sprite4.gameObject.SetActive(true);
                    sprite5.gameObject.SetActive(true);
                }

            }
        }

        if (d.Contains("Cards"))
        {
            for (int i = 0; i < d["Cards"].Count; i++)
            {
                // The JSON card count must not exceed m_CardListDown's length.
                m_CardListDown[i].gameObject.SetActive(true);

                UISprite sprite1 = m_CardListDown[i].transform.FindChild("starts/1").GetComponent<UISprite>();
                UISprite sprite2 = m_CardListDown[i].transform.FindChild("starts/2").GetComponent<UISprite>();
                UISprite sprite3 = m_CardListDown[i].transform.FindChild("starts/3").GetComponent<UISprite>();
                UISprite sprite4 = m_CardListDown[i].transform.FindChild("starts/4").GetComponent<UISprite>();
                UISprite sprite5 = m_CardListDown[i].transform.FindChild("starts/5").GetComponent<UISprite>();

                UITexture texture = m_CardListDown[i].transform.FindChild("Texture").GetComponent<UITexture>();

                UISprite BorderSprite = m_CardListDown[i].transform.FindChild("Sprite1").GetComponent<UISprite>();

                sprite1.gameObject.SetActive(false);
                sprite2.gameObject.SetActive(false);
                sprite3.gameObject.SetActive(false);
                sprite4.gameObject.SetActive(false);
                sprite5.gameObject.SetActive(false);

                CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(d["Cards"][i]["CardId"].ToString());

                ResourceSystem.Load(Common.GetCardHeadPath(info.CardId), delegate (UnityEngine.Object asset)
                {
                    texture.mainTexture = asset as Texture;
                });

                // Evolution defaults to 0 when absent or null.
                int Evolution = 0;

                if (d["Cards"][i].Contains("Evolution") && d["Cards"][i]["Evolution"] != null)
                {
                    Evolution = int.Parse(d["Cards"][i]["Evolution"].ToString());
                }

                BorderSprite.gameObject.SetActive(false);
                // Same mapping as the upper side: 5 to "q2_1", 3 or 4 to "q2_3", 1 or 2 to "q2_2",
                // anything else to "kuang".
                if (Evolution == 5)
                {
                    BorderSprite.gameObject.SetActive(true);
                    BorderSprite.spriteName = "q2_1";
                }
                else if (Evolution == 3 || Evolution == 4)
                {
                    BorderSprite.gameObject.SetActive(true);
                    BorderSprite.spriteName = "q2_3";
                }
                else if (Evolution == 1 || Evolution == 2)
                {
                    BorderSprite.gameObject.SetActive(true);
                    BorderSprite.spriteName = "q2_2";
                }
                else
                {
                    BorderSprite.gameObject.SetActive(true);
                    BorderSprite.spriteName = "kuang";
                }

                int level = int.Parse(d["Cards"][i]["Level"].ToString());
                UISprite CardLevelSprite = m_CardListDown[i].transform.FindChild("Spritenum0").GetComponent<UISprite>();
                UISprite CardLevelSprite10 = m_CardListDown[i].transform.FindChild("Spritenum1").GetComponent<UISprite>();
                UISprite CardLevelSprite1 = m_CardListDown[i].transform.FindChild("Spritenum2").GetComponent<UISprite>();

                CardLevelSprite.gameObject.SetActive(false);
                CardLevelSprite10.gameObject.SetActive(false);
                CardLevelSprite1.gameObject.SetActive(false);

                // A level of 10 or more uses its first two characters, so 23 gives "num_2" and
                // "num_3". A lower level uses Spritenum0 alone.
                if (level >= 10)
                {
                    CardLevelSprite10.gameObject.SetActive(true);
                    CardLevelSprite1.gameObject.SetActive(true);

                    string le = level.ToString();

                    CardLevelSprite10.spriteName = "num_" + le[0].ToString();
                    CardLevelSprite1.spriteName = "num_" + le[1].ToString();
                }
                else
                {
                    CardLevelSprite.gameObject.SetActive(true);
                    CardLevelSprite.spriteName = "num_" + level.ToString();
                }

                // Star row lights sprites 1 through Star.
                if (info.Star == 1)
                {
                    sprite1.gameObject.SetActive(true);
                }
                else if (info.Star == 2)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                }
                else if (info.Star == 3)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                }
                else if (info.Star == 4)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                    sprite4.gameObject.SetActive(true);
                }
                else if (info.Star == 5)
                {
                    sprite1.gameObject.SetActive(true);
                    sprite2.gameObject.SetActive(true);
                    sprite3.gameObject.SetActive(true);
                    sprite4.gameObject.SetActive(true);
                    sprite5.gameObject.SetActive(true);
                }

            }
        }

    }

    /// <summary>
    /// Lower-side header fill with the same fields as TestUp. It also calls OnGuessOverDown with
    /// whatever showBtnDown holds at that moment; Init calls OnGuessOverDown again after setting
    /// showBtnDown, and that later call decides what stays visible.
    /// </summary>
    void TestDown(JsonData d, JsonData d1)
    {
        m_Label_NameDown.text = d["NickName"].ToString();
        m_Label_LevelDown.text = "Lv." + d["Level"].ToString();
        _downUid = d["Uid"].ToString();
        ResourceSystem.Load(Common.GetCardHeadPath(d["Avatar"].ToString(), d["Sex"].ToString()), delegate (UnityEngine.Object asset)
        {
            m_Texture_HeadDown.mainTexture = asset as Texture;
        });

        OnGuessOverDown();

        InitCardOrRunDown(d1);
    }

    /// <summary>
    /// Switches the upper side between two states. When showBtnUp is true, the guess button and big
    /// rate sprite show and the rate, will-get and has-guess widgets hide; when false, the reverse.
    /// m_Label_RateUp itself is not touched.
    /// </summary>
    void OnGuessOverUp()
    {
        m_UpBtnGuess.gameObject.SetActive(showBtnUp);
        m_Sprite_RateBigUp.gameObject.SetActive(showBtnUp);
        m_Sprite_RateUp.gameObject.SetActive(!showBtnUp);
        m_Sprite_WillGetUp.gameObject.SetActive(!showBtnUp);
        m_Sprite_HasGuessUp.gameObject.SetActive(!showBtnUp);
        m_Sprite_HasGuessSignUp.gameObject.SetActive(!showBtnUp);
        m_Label_HasGuessUp.gameObject.SetActive(!showBtnUp);
        m_Label_WillGetUp.gameObject.SetActive(!showBtnUp);
    }
    /// <summary>
    /// Lower-side counterpart of OnGuessOverUp, driven by showBtnDown.
    /// </summary>
    void OnGuessOverDown()
    {
        m_DownBtnGuess.gameObject.SetActive(showBtnDown);
        m_Sprite_RateBigDown.gameObject.SetActive(showBtnDown);
        m_Sprite_RateDown.gameObject.SetActive(!showBtnDown);
        m_Sprite_WillGetDown.gameObject.SetActive(!showBtnDown);
        m_Sprite_HasGuessDown.gameObject.SetActive(!showBtnDown);
        m_Sprite_HasGuessSignDown.gameObject.SetActive(!showBtnDown);
        m_Label_HasGuessDown.gameObject.SetActive(!showBtnDown);
        m_Label_WillGetDown.gameObject.SetActive(!showBtnDown);
    }

    void Update()
    { 
    }

    /// <summary>
    /// Callback path from the small view. Sets freshType to 1 so SetRateNum will mark the matching
    /// side as guessed, shows loading on this object and requests FIELDOFHONOR_GETINFO with no
    /// parameters.
    /// </summary>
    void OnRefresh1()
    {
        freshType = 1;
        UISystem.Instance.ShowLoading(gameObject);

        HttpClient.Instance.Request(Url.FIELDOFHONOR_GETINFO, null, OnGetInfoBack);
    }
    /// <summary>
    /// Same request with freshType 2, so the reply only refreshes bet logs and odds without
    /// switching either side to its guessed state.
    /// </summary>
    void OnRefresh()
    {

        freshType = 2;
        UISystem.Instance.ShowLoading(gameObject);

        HttpClient.Instance.Request(Url.FIELDOFHONOR_GETINFO, null, OnGetInfoBack);
    }

    /// <summary>
    /// Clears loading before checking Success, so the indicator goes away on failure too; a failed
    /// response changes nothing else.
    /// </summary>
    void OnGetInfoBack(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        if (res.Success)
        {
            // Stores LeagueNow and the raw BetLogs on FieldOfHonorModal, then builds BetLogs as
            // one array with current logs first and history after. For example, 2 logs and 3
            // history entries give 5 items, with history at indexes 2 to 4.
            FieldOfHonorModal.Instance.LeagueCurrendData = res.Data["LeagueNow"];
            JsonData[] alldata = new JsonData[res.Data["BetLogs"].Count + res.Data["BetHistory"].Count];
            FieldOfHonorModal.Instance.CurrentBetLogs = res.Data["BetLogs"];
            for (int i = 0; i < res.Data["BetLogs"].Count; i++)
            {
                alldata[i] = res.Data["BetLogs"][i];
            }
            for (int i = 0; i < res.Data["BetHistory"].Count; i++)
            {
                alldata[res.Data["BetLogs"].Count + i] = res.Data["BetHistory"][i];
            }
            // Runs after CurrentBetLogs has been replaced, because OnHasGuessLog reads it.
            OnHasGuessLog();
            FieldOfHonorModal.Instance.BetLogs = alldata;


            JsonData datas = res.Data["LeagueNow"];


            // RoundResult must hold at least one round. The last received round goes to
            // SetRateNum: 1 round uses index 0, 2 rounds index 1, 3 rounds index 2 and 4 rounds
            // index 3. With more than 4 rounds, SetRateNum is not called.
            Head8Data = datas["RoundResult"][0];

            if (datas["RoundResult"].Count == 1)
            {
                SetRateNum(Head8Data);
            }
            else if (datas["RoundResult"].Count == 2)
            {
                Head4Data = datas["RoundResult"][1];
                SetRateNum(Head4Data);
            }
            else if (datas["RoundResult"].Count == 3)
            {
                Head4Data = datas["RoundResult"][1];
                Head2Data = datas["RoundResult"][2];
                SetRateNum(Head2Data);
            }
            else if (datas["RoundResult"].Count == 4)
            {
                Head4Data = datas["RoundResult"][1];
                Head2Data = datas["RoundResult"][2];
                Head1Data = datas["RoundResult"][3];
                SetRateNum(Head1Data);
            }
        }
    }

    /// <summary>
    /// Takes one round's array of matchup entries. With freshType 1 it finds the first entry whose
    /// user Uid equals m_smallView.Uid. If that uid is the upper one, it fills the upper reward
    /// labels and switches the upper side to its guessed state; otherwise it does the same for the
    /// lower side.
    /// </summary>
    void SetRateNum(JsonData da)
    {
        if (freshType == 1)
        {
            for (int i = 0; i < da.Count; i++)
            {
                if (da[i]["BattleInfo"]["User"]["Uid"].ToString() == m_smallView.Uid)
                {
                    if (m_smallView.Uid == _upUid)
                    {
                        HasThisGuessInfo(true);
                        showBtnUp = false;
                        OnGuessOverUp();
                    }
                    else
                    {
                        HasThisGuessInfo(false);
                        showBtnDown = false;
                        OnGuessOverDown();
                    }
                    break;
                }
            }
        }
        // For either freshType, each entry whose uid is one of the two shown players updates that
        // side's odds label, with the same four-character cut as Init. Entries for other players
        // are skipped.
        for (int i = 0; i < da.Count; i++)
        {
            if (da[i]["BattleInfo"]["User"]["Uid"].ToString() == _upUid)
            {
                if (da[i]["BetOdds"].ToString().Length > 4)
                {
                    m_Label_RateUp.text = da[i]["BetOdds"].ToString().Substring(0, 4);
                }
                else
                {
                    m_Label_RateUp.text = da[i]["BetOdds"].ToString();
                }
            }
            else if (da[i]["BattleInfo"]["User"]["Uid"].ToString() == _downUid)
            {
                if (da[i]["BetOdds"].ToString().Length > 4)
                {
                    m_Label_RateDown.text = da[i]["BetOdds"].ToString().Substring(0, 4);
                }
                else
                {
                    m_Label_RateDown.text = da[i]["BetOdds"].ToString();
                }
            }
        }
    }

    /// <summary>
    /// Leaves through UISystem.Backward and turns the main view back on, undoing the hide in
    /// DefaultView.
    /// </summary>
    void OnBack()
    {
        UISystem.Instance.Backward(this.gameObject);
        FieldOfHonorModal.Instance.mainView.gameObject.SetActive(true);
    }

    /// <summary>
    /// A "btn2_10" background, set by OnHasGuessLog, makes the click do nothing. Otherwise the
    /// small view opens with the upper side's displayed, already shortened odds text and its uid.
    /// </summary>
    void OnGuessUp()
    {
        if (m_UpBtnGuess.transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_10")
        {
            return;
        }

        m_smallView.gameObject.SetActive(true);
        m_smallView.Init(m_Label_RateUp.text, _upUid);
    }
    /// <summary>
    /// Same as OnGuessUp for the lower button, using the lower odds label and _downUid.
    /// </summary>
    void OnGuessDown()
    {
        if (m_DownBtnGuess.transform.FindChild("Background").GetComponent<UISprite>().spriteName == "btn2_10")
        {
            return;
        }
        m_smallView.gameObject.SetActive(true);
        m_smallView.Init(m_Label_RateDown.text, _downUid);
    }

    /// <summary>
    /// Click handler for upper rune slot 0. Level and RuneId are required, and RuneId goes through
    /// int.Parse and back to text, so "007" becomes "7" and a non-numeric id throws. The remaining
    /// CreateBaseRuneID arguments are fixed.
    /// </summary>
    void OnUpRune1()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Runes"][0]["Level"].ToString());


        TiptopCardDetails.CreateBaseRuneID(int.Parse(data["Runes"][0]["RuneId"].ToString()).ToString(), level, 0, null, null, null, true);
        
    }

    /// <summary>
    /// Same as OnUpRune1 for upper rune index 1.
    /// </summary>
    void OnUpRune2()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Runes"][1]["Level"].ToString());


        TiptopCardDetails.CreateBaseRuneID(int.Parse(data["Runes"][1]["RuneId"].ToString()).ToString(), level, 0, null, null, null, true);

    }
    /// <summary>
    /// Same as OnUpRune1 for upper rune index 2.
    /// </summary>
    void OnUpRune3()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Runes"][2]["Level"].ToString());


        TiptopCardDetails.CreateBaseRuneID(int.Parse(data["Runes"][2]["RuneId"].ToString()).ToString(), level, 0, null, null, null, true);

    }
    /// <summary>
    /// Same as OnUpRune1 for upper rune index 3, so at least four runes must be stored for this to
    /// succeed.
    /// </summary>
    void OnUpRune4()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Runes"][3]["Level"].ToString());


        TiptopCardDetails.CreateBaseRuneID(int.Parse(data["Runes"][3]["RuneId"].ToString()).ToString(), level, 0, null, null, null, true);

    }



    /// <summary>
    /// Click handler for upper card slot 0; OnUpCard2 to OnUpCard10 repeat it for indexes 1 to 9.
    /// Level and CardId are required. Evolution, SkillNew and WashTime default to 0 when their key
    /// is missing or null.
    /// </summary>
    void OnUpCard1()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][0]["Level"].ToString());

        // The id is parsed to int and turned back to text for the call, so it must be numeric.
        int id = int.Parse(data["Cards"][0]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][0].Contains("Evolution") && data["Cards"][0]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][0]["Evolution"].ToString());
        }
        int SkillNew = 0;

        // A missing or null SkillNew is passed as 0.
        if (data["Cards"][0].Contains("SkillNew") && data["Cards"][0]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][0]["SkillNew"].ToString());
        }
        int WashTime = 0;

        // A missing or null WashTime is passed as 0.
        if (data["Cards"][0].Contains("WashTime") && data["Cards"][0]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][0]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Upper card index 1, same reads and defaults as OnUpCard1.
    /// </summary>
    void OnUpCard2()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][1]["Level"].ToString());

        int id = int.Parse(data["Cards"][1]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][1].Contains("Evolution") && data["Cards"][1]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][1]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][1].Contains("SkillNew") && data["Cards"][1]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][1]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][1].Contains("WashTime") && data["Cards"][1]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][1]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Upper card index 2, same as OnUpCard1.
    /// </summary>
    void OnUpCard3()
    {
        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][2]["Level"].ToString());

        int id = int.Parse(data["Cards"][2]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][2].Contains("Evolution") && data["Cards"][2]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][2]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][2].Contains("SkillNew") && data["Cards"][2]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][2]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][2].Contains("WashTime") && data["Cards"][2]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][2]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Upper card index 3, same as OnUpCard1.
    /// </summary>
    void OnUpCard4()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][3]["Level"].ToString());

        int id = int.Parse(data["Cards"][3]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][3].Contains("Evolution") && data["Cards"][3]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][3]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][3].Contains("SkillNew") && data["Cards"][3]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][3]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][3].Contains("WashTime") && data["Cards"][3]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][3]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Upper card index 4, same as OnUpCard1.
    /// </summary>
    void OnUpCard5()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][4]["Level"].ToString());

        int id = int.Parse(data["Cards"][4]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][4].Contains("Evolution") && data["Cards"][4]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][4]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][4].Contains("SkillNew") && data["Cards"][4]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][4]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][4].Contains("WashTime") && data["Cards"][4]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][4]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Upper card index 5, same as OnUpCard1.
    /// </summary>
    void OnUpCard6()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][5]["Level"].ToString());

        int id = int.Parse(data["Cards"][5]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][5].Contains("Evolution") && data["Cards"][5]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][5]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][5].Contains("SkillNew") && data["Cards"][5]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][5]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][5].Contains("WashTime") && data["Cards"][5]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][5]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }
    /// <summary>
    /// Upper card index 6, same as OnUpCard1.
    /// </summary>
    void OnUpCard7()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][6]["Level"].ToString());

        int id = int.Parse(data["Cards"][6]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][6].Contains("Evolution") && data["Cards"][6]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][6]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][6].Contains("SkillNew") && data["Cards"][6]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][6]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][6].Contains("WashTime") && data["Cards"][6]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][6]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }
    /// <summary>
    /// Upper card index 7, same as OnUpCard1.
    /// </summary>
    void OnUpCard8()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][7]["Level"].ToString());

        int id = int.Parse(data["Cards"][7]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][7].Contains("Evolution") && data["Cards"][7]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][7]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][7].Contains("SkillNew") && data["Cards"][7]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][7]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][7].Contains("WashTime") && data["Cards"][7]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][7]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Upper card index 8, same as OnUpCard1.
    /// </summary>
    void OnUpCard9()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][8]["Level"].ToString());

        int id = int.Parse(data["Cards"][8]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][8].Contains("Evolution") && data["Cards"][8]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][8]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][8].Contains("SkillNew") && data["Cards"][8]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][8]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][8].Contains("WashTime") && data["Cards"][8]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][8]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Upper card index 9. The stored Cards array must have at least ten entries.
    /// </summary>
    void OnUpCard10()
    {

        JsonData data = UpCardAndRuneData;

        int level = int.Parse(data["Cards"][9]["Level"].ToString());

        int id = int.Parse(data["Cards"][9]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][9].Contains("Evolution") && data["Cards"][9]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][9]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][9].Contains("SkillNew") && data["Cards"][9]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][9]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][9].Contains("WashTime") && data["Cards"][9]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][9]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }




    /// <summary>
    /// Click handler for lower rune slot 0, reading DownCardAndRuneData as OnUpRune1 reads the
    /// upper data. RuneId goes through int.Parse and back to text before the call.
    /// </summary>
    void OnDownRune1()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Runes"][0]["Level"].ToString());


        TiptopCardDetails.CreateBaseRuneID(int.Parse(data["Runes"][0]["RuneId"].ToString()).ToString(), level, 0, null, null, null, true);

    }

    /// <summary>
    /// Lower rune index 1.
    /// </summary>
    void OnDownRune2()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Runes"][1]["Level"].ToString());


        TiptopCardDetails.CreateBaseRuneID(int.Parse(data["Runes"][1]["RuneId"].ToString()).ToString(), level, 0, null, null, null, true);

    }
    /// <summary>
    /// Lower rune index 2.
    /// </summary>
    void OnDownRune3()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Runes"][2]["Level"].ToString());


        TiptopCardDetails.CreateBaseRuneID(int.Parse(data["Runes"][2]["RuneId"].ToString()).ToString(), level, 0, null, null, null, true);

    }
    /// <summary>
    /// Lower rune index 3.
    /// </summary>
    void OnDownRune4()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Runes"][3]["Level"].ToString());


        TiptopCardDetails.CreateBaseRuneID(int.Parse(data["Runes"][3]["RuneId"].ToString()).ToString(), level, 0, null, null, null, true);

    }



    /// <summary>
    /// Click handler for lower card slot 0; OnDownCard2 to OnDownCard10 cover indexes 1 to 9. Same
    /// rules as the upper handlers: Level and CardId are required, and Evolution, SkillNew and
    /// WashTime fall back to 0.
    /// </summary>
    void OnDownCard1()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][0]["Level"].ToString());

        int id = int.Parse(data["Cards"][0]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][0].Contains("Evolution") && data["Cards"][0]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][0]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][0].Contains("SkillNew") && data["Cards"][0]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][0]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][0].Contains("WashTime") && data["Cards"][0]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][0]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Lower card index 1, same as OnDownCard1.
    /// </summary>
    void OnDownCard2()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][1]["Level"].ToString());

        int id = int.Parse(data["Cards"][1]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][1].Contains("Evolution") && data["Cards"][1]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][1]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][1].Contains("SkillNew") && data["Cards"][1]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][1]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][1].Contains("WashTime") && data["Cards"][1]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][1]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Lower card index 2, same as OnDownCard1.
    /// </summary>
    void OnDownCard3()
    {
        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][2]["Level"].ToString());

        int id = int.Parse(data["Cards"][2]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][2].Contains("Evolution") && data["Cards"][2]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][2]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][2].Contains("SkillNew") && data["Cards"][2]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][2]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][2].Contains("WashTime") && data["Cards"][2]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][2]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Lower card index 3, same as OnDownCard1.
    /// </summary>
    void OnDownCard4()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][3]["Level"].ToString());

        int id = int.Parse(data["Cards"][3]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][3].Contains("Evolution") && data["Cards"][3]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][3]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][3].Contains("SkillNew") && data["Cards"][3]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][3]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][3].Contains("WashTime") && data["Cards"][3]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][3]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Lower card index 4, same as OnDownCard1.
    /// </summary>
    void OnDownCard5()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][4]["Level"].ToString());

        int id = int.Parse(data["Cards"][4]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][4].Contains("Evolution") && data["Cards"][4]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][4]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][4].Contains("SkillNew") && data["Cards"][4]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][4]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][4].Contains("WashTime") && data["Cards"][4]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][4]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Lower card index 5, same as OnDownCard1.
    /// </summary>
    void OnDownCard6()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][5]["Level"].ToString());

        int id = int.Parse(data["Cards"][5]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][5].Contains("Evolution") && data["Cards"][5]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][5]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][5].Contains("SkillNew") && data["Cards"][5]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][5]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][5].Contains("WashTime") && data["Cards"][5]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][5]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }
    /// <summary>
    /// Lower card index 6, same as OnDownCard1.
    /// </summary>
    void OnDownCard7()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][6]["Level"].ToString());

        int id = int.Parse(data["Cards"][6]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][6].Contains("Evolution") && data["Cards"][6]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][6]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][6].Contains("SkillNew") && data["Cards"][6]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][6]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][6].Contains("WashTime") && data["Cards"][6]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][6]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }
    /// <summary>
    /// Lower card index 7, same as OnDownCard1.
    /// </summary>
    void OnDownCard8()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][7]["Level"].ToString());

        int id = int.Parse(data["Cards"][7]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][7].Contains("Evolution") && data["Cards"][7]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][7]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][7].Contains("SkillNew") && data["Cards"][7]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][7]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][7].Contains("WashTime") && data["Cards"][7]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][7]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Lower card index 8, same as OnDownCard1.
    /// </summary>
    void OnDownCard9()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][8]["Level"].ToString());

        int id = int.Parse(data["Cards"][8]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][8].Contains("Evolution") && data["Cards"][8]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][8]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][8].Contains("SkillNew") && data["Cards"][8]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][8]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][8].Contains("WashTime") && data["Cards"][8]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][8]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

    /// <summary>
    /// Lower card index 9, the last slot these handlers reach.
    /// </summary>
    void OnDownCard10()
    {

        JsonData data = DownCardAndRuneData;

        int level = int.Parse(data["Cards"][9]["Level"].ToString());

        int id = int.Parse(data["Cards"][9]["CardId"].ToString());
        int Evolution = 0;

        if (data["Cards"][9].Contains("Evolution") && data["Cards"][9]["Evolution"] != null)
        {
            Evolution = int.Parse(data["Cards"][9]["Evolution"].ToString());
        }
        int SkillNew = 0;

        if (data["Cards"][9].Contains("SkillNew") && data["Cards"][9]["SkillNew"] != null)
        {
            SkillNew = int.Parse(data["Cards"][9]["SkillNew"].ToString());
        }
        int WashTime = 0;

        if (data["Cards"][9].Contains("WashTime") && data["Cards"][9]["WashTime"] != null)
        {
            WashTime = int.Parse(data["Cards"][9]["WashTime"].ToString());
        }

        TiptopCardDetails.CreateBaseCardID(id.ToString(), level, 0, Evolution, SkillNew, WashTime, null, null, null, true);

    }

}
