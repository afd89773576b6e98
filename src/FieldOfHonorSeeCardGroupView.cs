/*
 * Fills a deck panel from the JSON in FieldOfHonorModal.Instance.LeagueNextData, looking up each
 * card and rune in the static card and rune databases. Start calls setEquipCardsRunes. That method
 * first puts every slot in its empty look through SetCardHide, then fills one slot per entry in
 * BattleInfo.Cards and BattleInfo.Runes. It also sums each card's evolution-adjusted cost into
 * AllCost before writing the header from UserData. The OnCardN and OnRuneN tap handlers re-read
 * the same JSON at a fixed index, so they rely on LeagueNextData still holding the deck that was
 * drawn. Card details prefer the player's own card records, found by UserCardId, over the server
 * entry.
 */
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Shows the player's own deck registered for the next league, from
/// FieldOfHonorModal.Instance.LeagueNextData: card and rune slots, the summed deck cost and player
/// details. Tapping a slot opens its details.
/// </summary>
public class FieldOfHonorSeeCardGroupView : MonoBehaviour
{
    /// <summary>
    /// Header widget. setEquipCardsRunes writes the avatar, HP, nickname, cost string, level and
    /// server name into it, and OnLoad writes Attack.
    /// </summary>
    public UICardUserInfo m_UICardUserInfo;
    public UILabel m_CardName;
    public UILabel m_Condition;
    public UILabel m_RoundLabel;
    /// <summary>
    /// Rune slot roots, indexed in the same order as BattleInfo.Runes. Each root needs children at
    /// unlock/_stars/star1 to star5 and unlock/_headTex. A missing child leaves FindChild returning
    /// null, and the chained GetComponent then throws. The array must hold at least as many roots
    /// as the deck has runes.
    /// </summary>
    public GameObject[] m_UIRuneGroupElements;
    /// <summary>
    /// Card slot roots, indexed in the same order as BattleInfo.Cards. Each root needs the
    /// unlock/_stars, _cardTex, _name, _at, _hp, _lv, _background and EvolveBg children plus
    /// staticspr_emptyCard. The array must hold at least as many roots as the deck has cards.
    /// </summary>
    public GameObject[] m_UICardGroupElements;
    /// <summary>
    /// The three evolution frame textures. cu is used for Evolution 1 or 2, ag for 3 or 4, and au
    /// for 5. Evolution 0 uses a sprite frame instead of any of these.
    /// </summary>
    public Texture ag;
    public Texture au;
    public Texture cu;

    /// <summary>
    /// Running total of card costs shown as the left side of the header's cost string. It starts at
    /// 0 and is only ever added to. It reaches the header once, at the end of setEquipCardsRunes,
    /// which Start calls once per component.
    /// </summary>
    int AllCost=0;
	int AllATK = 0;

    void Awake()
    {

    }

    /// <summary>
    /// Start runs once before the component's first frame. LeagueNextData must already hold the
    /// deck at that point, because the panel is drawn only from its contents then.
    /// </summary>
    void Start()
    {
        setEquipCardsRunes();
    }



    /// <summary>
    /// Sets the header's Attack to 1 whatever the deck holds. The load operation argument is not
    /// read.
    /// </summary>
    void OnLoad(UISystem.LoadOperation op)
    {
        m_UICardUserInfo.Attack = 1;
    }

    /// <summary>
    /// Hands this panel's GameObject to UISystem.Backward to leave the view.
    /// </summary>
    void OnGUIExitGardGroup()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnGUIGetCardGroup()
    {

    }

    /// <summary>
    /// Puts every slot in its empty look before any data is drawn. Card slots are switched on but
    /// show only the empty-card sprite. Rune slots lose their stars and icon but keep whatever
    /// active state they had. Slots with no matching deck entry stay this way after
    /// setEquipCardsRunes.
    /// </summary>
    void SetCardHide()
    {
        for (int i = 0; i < m_UICardGroupElements.Length; i++)
        {
            
            // Card slots are activated even when no card fills them, so the empty-card sprite
            // shows for every slot in m_UICardGroupElements.
            m_UICardGroupElements[i].gameObject.SetActive(true);
            // The five star sprites are looked up by fixed child path. The same paths are used
            // again in setEquipCardsRunes, so renaming a prefab child breaks both methods.
            UISprite impactStar_01 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star1").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_02 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star2").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_03 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star3").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_04 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star4").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_05 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star5").GetComponent<UISprite>() as UISprite;
            impactStar_01.gameObject.SetActive(false);
            impactStar_02.gameObject.SetActive(false);
            impactStar_03.gameObject.SetActive(false);
            impactStar_04.gameObject.SetActive(false);
            impactStar_05.gameObject.SetActive(false);


            // Picture, name, attack, HP and level labels, and both frame variants, are hidden. The
            // fill loop switches the first five back on for filled slots, and shows one frame
            // chosen by evolution.
            UITexture impactCardTex = m_UICardGroupElements[i].transform.FindChild("unlock/_cardTex").GetComponent<UITexture>() as UITexture;
            impactCardTex.gameObject.SetActive(false);
            UILabel impactName = m_UICardGroupElements[i].transform.FindChild("unlock/_name").GetComponent<UILabel>() as UILabel;
            impactName.gameObject.SetActive(false);
            UILabel impactAt = m_UICardGroupElements[i].transform.FindChild("unlock/_at").GetComponent<UILabel>() as UILabel;
            impactAt.gameObject.SetActive(false);
            UILabel impactHp = m_UICardGroupElements[i].transform.FindChild("unlock/_hp").GetComponent<UILabel>() as UILabel;
            impactHp.gameObject.SetActive(false);
            UILabel impactLv = m_UICardGroupElements[i].transform.FindChild("unlock/_lv").GetComponent<UILabel>() as UILabel;
            impactLv.gameObject.SetActive(false);
            UISprite Background = m_UICardGroupElements[i].transform.FindChild("unlock/_background").GetComponent<UISprite>() as UISprite;
            Background.gameObject.SetActive(false);
            UITexture EvolveBg = m_UICardGroupElements[i].transform.FindChild("unlock/EvolveBg").GetComponent<UITexture>() as UITexture;
            EvolveBg.gameObject.SetActive(false);

            // The empty-card sprite is switched on here, and setEquipCardsRunes never switches it
            // off. It therefore stays active in filled slots as well, alongside the card's own
            // parts.
            UISprite impactEmptyCard = m_UICardGroupElements[i].transform.FindChild("staticspr_emptyCard").GetComponent<UISprite>() as UISprite;
            impactEmptyCard.gameObject.SetActive(true);
            

        }

        // Unlike the card loop, this loop does not call SetActive on the rune slot root itself.
        // Only the rune fill loop activates rune slots, and only those that have an entry.
        for (int i = 0; i < m_UIRuneGroupElements.Length; i++)
        {
            UISprite impactStar_01 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star1").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_02 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star2").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_03 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star3").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_04 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star4").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_05 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star5").GetComponent<UISprite>() as UISprite;
            UITexture impactHeadTex = m_UIRuneGroupElements[i].transform.FindChild("unlock/_headTex").GetComponent<UITexture>() as UITexture;
            impactStar_01.gameObject.SetActive(false);
            impactStar_02.gameObject.SetActive(false);
            impactStar_03.gameObject.SetActive(false);
            impactStar_04.gameObject.SetActive(false);
            impactStar_05.gameObject.SetActive(false);
            impactHeadTex.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Draws the deck in three stages: reset all slots, fill card slots while summing cost, fill
    /// rune slots, then write the header. Any entry that lacks a required key or holds a
    /// non-numeric value throws partway through. Slots already drawn at that point keep their new
    /// state, and the header is not written.
    /// </summary>
    void setEquipCardsRunes()
    {
        // The reset must come first. Otherwise slots past the deck's card or rune count would keep
        // whatever the prefab showed.
        SetCardHide();
        // The JSON must hold BattleInfo.Cards and BattleInfo.Runes arrays. Reading a missing key
        // through the LitJson indexer throws.
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        Debug.Log(obj.ToJson());

        // Card entry i goes to m_UICardGroupElements[i] with no bounds check. A deck with more
        // cards than slots throws IndexOutOfRangeException on the first surplus entry.
        for (int i = 0; i < obj["BattleInfo"]["Cards"].Count; i++)
        {
           
            m_UICardGroupElements[i].gameObject.SetActive(true);
            UISprite impactStar_01 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star1").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_02 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star2").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_03 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star3").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_04 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star4").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_05 = m_UICardGroupElements[i].transform.FindChild("unlock/_stars/star5").GetComponent<UISprite>() as UISprite;
            
            UITexture impactCardTex = m_UICardGroupElements[i].transform.FindChild("unlock/_cardTex").GetComponent<UITexture>() as UITexture;
            UILabel impactName = m_UICardGroupElements[i].transform.FindChild("unlock/_name").GetComponent<UILabel>() as UILabel;
            UILabel impactAt = m_UICardGroupElements[i].transform.FindChild("unlock/_at").GetComponent<UILabel>() as UILabel;
            UILabel impactHp = m_UICardGroupElements[i].transform.FindChild("unlock/_hp").GetComponent<UILabel>() as UILabel;
            UILabel impactLv = m_UICardGroupElements[i].transform.FindChild("unlock/_lv").GetComponent<UILabel>() as UILabel;
            UISprite Background = m_UICardGroupElements[i].transform.FindChild("unlock/_background").GetComponent<UISprite>() as UISprite;
            UITexture EvolveBg = m_UICardGroupElements[i].transform.FindChild("unlock/EvolveBg").GetComponent<UITexture>() as UITexture;
            // Only these five parts are switched on unconditionally. The frame sprite and the
            // evolution frame are switched on later, by the Evolution branch.
            impactCardTex.gameObject.SetActive(true);
            impactName.gameObject.SetActive(true);
            impactAt.gameObject.SetActive(true);
            impactHp.gameObject.SetActive(true);
            impactLv.gameObject.SetActive(true);
            

            // Stars are cleared first so that a Star value outside 1 to 5 leaves the slot with no
            // stars shown.
            impactStar_01.gameObject.SetActive(false);
            impactStar_02.gameObject.SetActive(false);
            impactStar_03.gameObject.SetActive(false);
            impactStar_04.gameObject.SetActive(false);
            impactStar_05.gameObject.SetActive(false);
            // cost is set only by the Evolution branches. An Evolution value outside 0 to 5 leaves
            // it at 0, so that card adds nothing to AllCost.
            int cost = 0;

            // Values are parsed from their ToString form, so a JSON number or a numeric string
            // both work. Any other text throws FormatException.
            int svr_level = int.Parse(obj["BattleInfo"]["Cards"][i]["Level"].ToString());
            int svr_cardid = int.Parse(obj["BattleInfo"]["Cards"][i]["CardId"].ToString());
            // The static card record supplies the name, base cost, race, star count and per-level
            // attack and HP arrays. The level comes from the server entry.
            CardInfo pver_Card = Singleton<CardDataBase>.Instance.GetCardForID(svr_cardid.ToString());

            #region Skill
            // Unlike the OnCardN handlers, these three reads have no Contains check. Every card
            // entry must therefore carry Evolution, WashTime and SkillNew, or drawing stops here
            // with an exception.
            int Evolution = int.Parse(obj["BattleInfo"]["Cards"][i]["Evolution"].ToString());

            int WashTime = int.Parse(obj["BattleInfo"]["Cards"][i]["WashTime"].ToString());

            int SkillNew = int.Parse(obj["BattleInfo"]["Cards"][i]["SkillNew"].ToString());

            #endregion
            #region Icon
            // The callback writes to impactCardTex, which is declared inside the loop body. Each
            // iteration's closure therefore captures its own slot's texture, whenever the callback
            // runs. An asset that is not a Texture is cast to null.
            ResourceSystem.Load(Common.GetCardImgPath(pver_Card.CardId), delegate(UnityEngine.Object asset) 
            {
                impactCardTex.mainTexture = asset as Texture;
            });

            
       
            #endregion

            #region Level

            impactLv.text = svr_level.ToString();

            #endregion


            #region Name

            // The language code is lower-cased before comparing, so "EN" and "en" both match.
            // Names are shown for every language except en and ru, which get an empty label.
            if (Singleton<LanguageSystem>.Instance.CurrentLanguage.ToLower() != "en")
            {
                if (Singleton<LanguageSystem>.Instance.CurrentLanguage.ToLower() != "ru")
                {
                    impactName.text = pver_Card.CardName; 
                }
                else
                {
                    impactName.text = string.Empty;
                }
            }
            else
            {
                impactName.text = string.Empty;
            }

            #endregion

            // svr_level is used directly as an array index. Level 10 reads AttackArray[10], the
            // eleventh element, so both arrays need at least level + 1 entries.
            impactAt.text = "AT:" + pver_Card.AttackArray[svr_level];
            impactHp.text = "HP:" + pver_Card.HpArray[svr_level];
            // Both frames are hidden first, so that at most one is visible after the Evolution
            // branch runs. With an Evolution outside 0 to 5, neither frame shows.
            Background.gameObject.SetActive(false);
            EvolveBg.gameObject.SetActive(false);
            #region CardAether

            // Evolution picks the frame and the cost surcharge. 0 uses the race-and-level sprite
            // at base cost; 1 or 2 uses cu at +1; 3 or 4 uses ag at +2; 5 uses au at +3. For
            // example, a base Cost of 12 at Evolution 4 counts as 14.
            if (Evolution==0)
            {

                Background.gameObject.SetActive(true);
                cost = pver_Card.Cost;
                // The small frame sprite name is built by CardDataBase from the card's race and
                // the server level. It is used only for unevolved cards.
                Background.spriteName = CardDataBase.GetCardFrameSmall(pver_Card.Race, svr_level);

            }
            else if(Evolution == 1 || Evolution == 2)
            {
                EvolveBg.gameObject.SetActive(true);
                EvolveBg.mainTexture = cu;
                cost = pver_Card.Cost + 1;

            }
            else if (Evolution == 3 || Evolution == 4)
            {
                EvolveBg.gameObject.SetActive(true);
                EvolveBg.mainTexture = ag;
                cost = pver_Card.Cost + 2;
            }
            else if (Evolution == 5)
            {
                EvolveBg.gameObject.SetActive(true);
                EvolveBg.mainTexture = au;
                cost = pver_Card.Cost + 3;
            }
            #endregion

            #region Star

            // Star 1 shows no star sprites. Star N from 2 to 5 shows star1 through starN, so Star
            // 3 lights three sprites. Any other value keeps all five hidden, because of the reset
            // above.
            if (pver_Card.Star == 1)
            {
                impactStar_01.gameObject.SetActive(false);
                impactStar_02.gameObject.SetActive(false);
                impactStar_03.gameObject.SetActive(false);
                impactStar_04.gameObject.SetActive(false);
                impactStar_05.gameObject.SetActive(false);
            }
            else if (pver_Card.Star == 2)
            {
                impactStar_01.gameObject.SetActive(true);
                impactStar_02.gameObject.SetActive(true);
                impactStar_03.gameObject.SetActive(false);
                impactStar_04.gameObject.SetActive(false);
                impactStar_05.gameObject.SetActive(false);
            }
            else if (pver_Card.Star == 3)
            {
                impactStar_01.gameObject.SetActive(true);
                impactStar_02.gameObject.SetActive(true);
                impactStar_03.gameObject.SetActive(true);
                impactStar_04.gameObject.SetActive(false);
                impactStar_05.gameObject.SetActive(false);
            }
            else if (pver_Card.Star == 4)
            {
                impactStar_01.gameObject.SetActive(true);
                impactStar_02.gameObject.SetActive(true);
                impactStar_03.gameObject.SetActive(true);
                impactStar_04.gameObject.SetActive(true);
                impactStar_05.gameObject.SetActive(false);
            }
            else if (pver_Card.Star == 5)
            {
                impactStar_01.gameObject.SetActive(true);
                impactStar_02.gameObject.SetActive(true);
                impactStar_03.gameObject.SetActive(true);
                impactStar_04.gameObject.SetActive(true);
                impactStar_05.gameObject.SetActive(true);
            }
            #endregion

            // Adds this card's evolution-adjusted cost to the total. For example, cards costing
            // 10, 14 and 13 leave AllCost at 37 when no earlier value was held.
            AllCost = AllCost + cost;
        }

        // Rune entry i goes to m_UIRuneGroupElements[i] with no bounds check, so the rune count
        // must not exceed the number of rune slots.
        for (int i = 0; i < obj["BattleInfo"]["Runes"].Count; i++)
        {
            // This is the only place a rune slot is activated, so rune slots past the deck's rune
            // count keep their scene state.
            m_UIRuneGroupElements[i].gameObject.SetActive(true);
            UISprite impactStar_01 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star1").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_02 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star2").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_03 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star3").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_04 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star4").GetComponent<UISprite>() as UISprite;
            UISprite impactStar_05 = m_UIRuneGroupElements[i].transform.FindChild("unlock/_stars/star5").GetComponent<UISprite>() as UISprite;
            
            UITexture impactHeadTex = m_UIRuneGroupElements[i].transform.FindChild("unlock/_headTex").GetComponent<UITexture>() as UITexture;
            impactStar_01.gameObject.SetActive(false);
            impactStar_02.gameObject.SetActive(false);
            impactStar_03.gameObject.SetActive(false);
            impactStar_04.gameObject.SetActive(false);
            impactStar_05.gameObject.SetActive(false);
            impactHeadTex.gameObject.SetActive(true);
            // Only RuneId is read for drawing. The rune's picture and star count come from
            // RuneDataBase, not from the entry.
            int SvrRuneId = int.Parse(obj["BattleInfo"]["Runes"][i]["RuneId"].ToString());
            RuneInfo pver_Card = Singleton<RuneDataBase>.Instance.GetRuneForID(SvrRuneId.ToString());

            #region Icon
            // The icon callback captures this iteration's impactHeadTex, so each loaded icon lands
            // in its own rune slot.
            ResourceSystem.Load(Common.GetRuneIconPath(pver_Card.RuneId), delegate(UnityEngine.Object asset)
            {
                impactHeadTex.mainTexture = asset as Texture;
            });



            #endregion

            #region 星级

            // Uses the same star rule as cards: 1 shows none, N from 2 to 5 shows the first N, and
            // anything else shows none.
            if (pver_Card.Star == 1)
            {
                impactStar_01.gameObject.SetActive(false);
                impactStar_02.gameObject.SetActive(false);
                impactStar_03.gameObject.SetActive(false);
                impactStar_04.gameObject.SetActive(false);
                impactStar_05.gameObject.SetActive(false);
            }
            else if (pver_Card.Star == 2)
            {
                impactStar_01.gameObject.SetActive(true);
                impactStar_02.gameObject.SetActive(true);
                impactStar_03.gameObject.SetActive(false);
                impactStar_04.gameObject.SetActive(false);
                impactStar_05.gameObject.SetActive(false);
            }
            else if (pver_Card.Star == 3)
            {
                impactStar_01.gameObject.SetActive(true);
                impactStar_02.gameObject.SetActive(true);
                impactStar_03.gameObject.SetActive(true);
                impactStar_04.gameObject.SetActive(false);
                impactStar_05.gameObject.SetActive(false);
            }
            else if (pver_Card.Star == 4)
            {
                impactStar_01.gameObject.SetActive(true);
                impactStar_02.gameObject.SetActive(true);
                impactStar_03.gameObject.SetActive(true);
                impactStar_04.gameObject.SetActive(true);
                impactStar_05.gameObject.SetActive(false);
            }
            else if (pver_Card.Star == 5)
            {
                impactStar_01.gameObject.SetActive(true);
                impactStar_02.gameObject.SetActive(true);
                impactStar_03.gameObject.SetActive(true);
                impactStar_04.gameObject.SetActive(true);
                impactStar_05.gameObject.SetActive(true);
            }
            #endregion
        }
        
        // The header describes the locally logged-in player from UserData, not anything in
        // LeagueNextData, apart from the cost total summed above.
        m_UICardUserInfo.HeadTexID(UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex);
        m_UICardUserInfo.Hp = UserData.Instance.Info.HP;
        m_UICardUserInfo.HeroName = UserData.Instance.Info.NickName;
        // The cost string is the summed deck cost over LeaderShip. For example, AllCost 45 with
        // LeaderShip 60 shows "45/60".
        m_UICardUserInfo.Cost = AllCost + "/" + UserData.Instance.Info.LeaderShip;
        m_UICardUserInfo.Level = UserData.Instance.Info.Level;
		// PlayerPrefs key PassPort must hold a JSON object whose GS_NAME is a JSON string. The
		// explicit string cast throws for any other JSON type.
		JsonData iServerInfo = LitJson.JsonMapper.ToObject(PlayerPrefs.GetString("PassPort"));
        m_UICardUserInfo.ServerName = (string)iServerInfo["GS_NAME"];

    }



    /// <summary>
    /// Rune tap handlers open rune details for entry 0 to 3 of BattleInfo.Runes. Level must still
    /// parse, or the handler throws before the details open. The UserRuneId is parsed and
    /// re-stringified, so a stored "007" is passed on as "7".
    /// </summary>
    void OnRune1()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int RuneLevel = int.Parse(obj["BattleInfo"]["Runes"][0]["Level"].ToString());
        TiptopCardDetails.CreateRuneID(int.Parse(obj["BattleInfo"]["Runes"][0]["UserRuneId"].ToString()).ToString(),null,null,null);

    }
    /// <summary>
    /// Same as OnRune1 for rune entry 1. It needs at least two runes in the deck.
    /// </summary>
    void OnRune2()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int RuneLevel = int.Parse(obj["BattleInfo"]["Runes"][1]["Level"].ToString());
        TiptopCardDetails.CreateRuneID(int.Parse(obj["BattleInfo"]["Runes"][1]["UserRuneId"].ToString()).ToString(), null, null, null);
    }
    /// <summary>
    /// Same as OnRune1 for rune entry 2. It needs at least three runes in the deck.
    /// </summary>
    void OnRune3()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int RuneLevel = int.Parse(obj["BattleInfo"]["Runes"][2]["Level"].ToString());
        TiptopCardDetails.CreateRuneID(int.Parse(obj["BattleInfo"]["Runes"][2]["UserRuneId"].ToString()).ToString(), null, null, null);
    }
    /// <summary>
    /// Same as OnRune1 for rune entry 3. It needs at least four runes in the deck.
    /// </summary>
    void OnRune4()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int RuneLevel = int.Parse(obj["BattleInfo"]["Runes"][3]["Level"].ToString());
        TiptopCardDetails.CreateRuneID(int.Parse(obj["BattleInfo"]["Runes"][3]["UserRuneId"].ToString()).ToString(), null, null, null);
    }
    
    /// <summary>
    /// Opens the card details for card entry 0. Evolution, SkillNew and WashTime are optional and
    /// default to 0, while Level and UserCardId must be present and numeric. The card is then
    /// looked up in the player's own records before falling back to the server entry.
    /// </summary>
    void OnCard1()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        // Contains guards against a missing key. The null test also treats a key holding JSON null
        // as absent, so both cases leave the default 0.
        if (obj["BattleInfo"]["Cards"][0].Contains("Evolution") && obj["BattleInfo"]["Cards"][0]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][0]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][0].Contains("SkillNew") && obj["BattleInfo"]["Cards"][0]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][0]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][0].Contains("WashTime") && obj["BattleInfo"]["Cards"][0]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][0]["WashTime"].ToString());
        }
        // Despite its name, RuneLevel holds this card entry's Level. It is used only by the
        // fallback call below.
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][0]["Level"].ToString());
        // UserCardId identifies the player's own copy of the card, while CardId identifies the
        // static card. Only UserCardId is used for the local lookups.
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][0]["UserCardId"].ToString());
        
        UserCardInfo _uci = null;
        // CardGroup is searched first and Cards second. Either collection may be null and is then
        // skipped, so with both null the server entry is used.
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
      
      
        // Level and Exp come from the local UserCardInfo when one matches, else the server entry's
        // CardId and Level are used with no Exp. Evolution, SkillNew and WashTime come from the server entry.
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            // The fallback passes the server entry's CardId string unchanged, together with the
            // entry's Level and an experience of 0.
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][0]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 1. It needs at least two cards in BattleInfo.Cards.
    /// </summary>
    void OnCard2()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][1].Contains("Evolution") && obj["BattleInfo"]["Cards"][1]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][1]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][1].Contains("SkillNew") && obj["BattleInfo"]["Cards"][1]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][1]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][1].Contains("WashTime") && obj["BattleInfo"]["Cards"][1]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][1]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][1]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][1]["UserCardId"].ToString());
        // The lookup order is the same as in OnCard1: CardGroup first, then Cards, then the server
        // entry.
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
      
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][1]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 2. It needs at least three cards in the deck.
    /// </summary>
    void OnCard3()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][2].Contains("Evolution") && obj["BattleInfo"]["Cards"][2]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][2]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][2].Contains("SkillNew") && obj["BattleInfo"]["Cards"][2]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][2]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][2].Contains("WashTime") && obj["BattleInfo"]["Cards"][2]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][2]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][2]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][2]["UserCardId"].ToString());
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
      
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][2]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 3. It needs at least four cards in the deck.
    /// </summary>
    void OnCard4()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][3].Contains("Evolution") && obj["BattleInfo"]["Cards"][3]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][3]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][3].Contains("SkillNew") && obj["BattleInfo"]["Cards"][3]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][3]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][3].Contains("WashTime") && obj["BattleInfo"]["Cards"][3]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][3]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][3]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][3]["UserCardId"].ToString());
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
      
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][3]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 4. It needs at least five cards in the deck.
    /// </summary>
    void OnCard5()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][4].Contains("Evolution") && obj["BattleInfo"]["Cards"][4]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][4]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][4].Contains("SkillNew") && obj["BattleInfo"]["Cards"][4]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][4]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][4].Contains("WashTime") && obj["BattleInfo"]["Cards"][4]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][4]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][4]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][4]["UserCardId"].ToString());
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
      
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][4]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 5. It needs at least six cards in the deck.
    /// </summary>
    void OnCard6()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][5].Contains("Evolution") && obj["BattleInfo"]["Cards"][5]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][5]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][5].Contains("SkillNew") && obj["BattleInfo"]["Cards"][5]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][5]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][5].Contains("WashTime") && obj["BattleInfo"]["Cards"][5]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][5]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][5]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][5]["UserCardId"].ToString());
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
      
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][5]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 6. It needs at least seven cards in the deck.
    /// </summary>
    void OnCard7()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][6].Contains("Evolution") && obj["BattleInfo"]["Cards"][6]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][6]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][6].Contains("SkillNew") && obj["BattleInfo"]["Cards"][6]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][6]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][6].Contains("WashTime") && obj["BattleInfo"]["Cards"][6]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][6]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][6]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][6]["UserCardId"].ToString());
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
       
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][6]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 7. It needs at least eight cards in the deck.
    /// </summary>
    void OnCard8()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][7].Contains("Evolution") && obj["BattleInfo"]["Cards"][7]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][7]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][7].Contains("SkillNew") && obj["BattleInfo"]["Cards"][7]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][7]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][7].Contains("WashTime") && obj["BattleInfo"]["Cards"][7]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][7]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][7]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][7]["UserCardId"].ToString());
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
       
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][7]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 8. It needs at least nine cards in the deck.
    /// </summary>
    void OnCard9()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][8].Contains("Evolution") && obj["BattleInfo"]["Cards"][8]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][8]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][8].Contains("SkillNew") && obj["BattleInfo"]["Cards"][8]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][8]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][8].Contains("WashTime") && obj["BattleInfo"]["Cards"][8]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][8]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][8]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][8]["UserCardId"].ToString());
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
      
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][8]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
    /// <summary>
    /// Same as OnCard1 for card entry 9, the highest index any handler reads. It needs at least ten
    /// cards in BattleInfo.Cards.
    /// </summary>
    void OnCard10()
    {
        JsonData obj = FieldOfHonorModal.Instance.LeagueNextData;
        int Evolution = 0;
        if (obj["BattleInfo"]["Cards"][9].Contains("Evolution") && obj["BattleInfo"]["Cards"][9]["Evolution"] != null)
        {
            Evolution = int.Parse(obj["BattleInfo"]["Cards"][9]["Evolution"].ToString());
        }
        int SkillNew = 0;
        if (obj["BattleInfo"]["Cards"][9].Contains("SkillNew") && obj["BattleInfo"]["Cards"][9]["SkillNew"] != null)
        {
            SkillNew = int.Parse(obj["BattleInfo"]["Cards"][9]["SkillNew"].ToString());
        }
        int WashTime = 0;
        if (obj["BattleInfo"]["Cards"][9].Contains("WashTime") && obj["BattleInfo"]["Cards"][9]["WashTime"] != null)
        {
            WashTime = int.Parse(obj["BattleInfo"]["Cards"][9]["WashTime"].ToString());
        }
        int RuneLevel = int.Parse(obj["BattleInfo"]["Cards"][9]["Level"].ToString());
        int CardID = int.Parse(obj["BattleInfo"]["Cards"][9]["UserCardId"].ToString());
        UserCardInfo _uci = null;
        if (UserData.Instance.CardGroup != null)
        {
            _uci = UserData.Instance.CardGroup.GetUserCardInfo(CardID.ToString());
        }
        if (_uci == null && UserData.Instance.Cards != null)
        {
            _uci = UserData.Instance.Cards.GetUserCardInfo(CardID.ToString());
        }
      
        if (_uci != null)
        {
            TiptopCardDetails.CreateBaseCardID(_uci.CardId, _uci.Level, _uci.Exp, Evolution, SkillNew, WashTime, null, null, null, true);
        }
        else
        {
            // As in every OnCardN handler, this fallback runs only when neither CardGroup nor
            // Cards holds a record for the entry's UserCardId.
            TiptopCardDetails.CreateBaseCardID(obj["BattleInfo"]["Cards"][9]["CardId"].ToString(), RuneLevel, 0, Evolution, SkillNew, WashTime, null, null, null, true);
        }
    }
}
