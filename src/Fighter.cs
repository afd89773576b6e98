/*
 * Holds one side of a battle: Init reads the side's JSON into cards and runes keyed by UUID, and
 * the other methods move those cards between a waiting row, a battle row and a tomb. Each move
 * builds its FightCard view from a prefab loaded through ResourceSystem.Load, so list changes and
 * the caller's callback happen only when that load completes. Removals mostly leave a null in a
 * list slot, and TidyCard later compacts the lists and springs every view to its grid cell. An
 * attacker can also place cards on the battle row by hand: they sit from m_n32LocalBattleCardIndex
 * to the end of that row until a round confirms them or ClearEnterCard drops them. Init must run
 * before anything else, since it creates every dictionary and list the other methods use.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class Fighter : MonoBehaviour
{
    /// <summary>
    /// Supplies the battle type, the clip range of the battle area and the ActiveManual switch for
    /// hand placement.
    /// </summary>
    public BattleGround m_pobjBattleGround;

    public UILabel      m_pobjLabelNickName;
    public UILabel      m_pobjLabelLevel;
    public TweenNumber  m_pobjLabelHP;
    public UITexture    m_pobjHeadImg;
    public UIGrid       m_pobjWaitingList;
    public UIGrid       m_pobjBattleList;
    /// <summary>
    /// Paired by position with the JSON "Runes" array in Init, so it needs at least as many slots
    /// as the side has runes, or Init throws IndexOutOfRangeException.
    /// </summary>
    public FightRune[]  m_szobjRunes;
    public Transform    m_pobjTomb;
    public Transform    m_pobjHead;
    /// <summary>
    /// Allows hand placement of cards and, in Boss and Thief battles, decides whether this side's
    /// HP is shown.
    /// </summary>
    public bool         m_bIsAttacker;

    /// <summary>
    /// The side's raw JSON, kept so HPMax can read "HP" again later.
    /// </summary>
    protected JsonData m_pobjData;

    protected int m_n32currHp;

    /// <summary>
    /// -1 means no hand-placed cards; otherwise the index in m_listBattleCards of the first
    /// hand-placed card, with every later entry also placed by hand.
    /// </summary>
    protected int m_n32LocalBattleCardIndex = -1;

    public int HP
    {
        set { m_n32currHp = value; }
        get { return m_n32currHp; }
    }

    public int HPMax
    {
        // Parsed from the JSON on every read, so a non-integer "HP" throws FormatException here
        // just as it does in Init.
        get { return int.Parse(m_pobjData["HP"].ToString()); }
    }

    /// <summary>
    /// Keyed by UUID; if two entries share a UUID, the later one replaces the earlier.
    /// </summary>
    public Dictionary<string, Card>    m_dictobjCards;
    public Dictionary<string, Rune>    m_dictobjRunes;

    /// <summary>
    /// Slots may hold null after a card leaves a row, until TidyCard compacts the list; a card's
    /// list index is its cell in the row.
    /// </summary>
    public List<Card> m_listWaitingCards;
    public List<Card> m_listBattleCards;
    public List<Card> m_listDeadCards;

    public Dictionary<string, Card> m_listEmeryCards;

    public bool  hasManualCard
    {
        // True only while the index points into the battle row, e.g. index 3 with five battle
        // cards; -1 or an index past the end gives false.
        get { return m_n32LocalBattleCardIndex >= 0 && m_n32LocalBattleCardIndex < m_listBattleCards.Count; }
    }

    public int ManualBattleCardIndex
    {
        get { return m_n32LocalBattleCardIndex; }
    }

    public string ManualCards
    {
        get {
            string manualCards = string.Empty;
            // Concatenates the UUIDs from the first hand-placed card to the end, each followed by
            // a comma: with battle cards A, B, C and index 1 the result is "B,C,". With index -1
            // the loop stops at once and the result is empty.
            for (int i = m_n32LocalBattleCardIndex; i >= 0 && i < m_listBattleCards.Count; i++)
            {
                manualCards += m_listBattleCards[i].UUID + ",";
            }
            return manualCards;
        }
    }

    /// <summary>
    /// Cell shift for the battle row, kept at zero or below by TidyCard and SpringBattleCard;
    /// NewBattleCard also reads it to place a new card at the end of the shifted row.
    /// </summary>
    protected int   m_n32BattleCardsOffset = 0;
    public int Offset
    {
        get { return m_n32BattleCardsOffset; }
    }

    /// <summary>
    /// Unity sends this when the app pauses or resumes; here it only logs the flag.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        DebugLog.Log("OnApplicationPause = " + pause);
    }
    /// <summary>
    /// Fills labels, HP and head image from the JSON, builds the Card and Rune objects, and starts
    /// every row empty; calling it again replaces all of them.
    /// </summary>
    public void Init(JsonData data)
    {
        m_pobjData = data;

        m_pobjLabelNickName.text    = data["NickName"].ToString();

        var avatar = data["Avatar"].ToString();
        var sex = data["Sex"].ToString();
        // The head texture arrives through a callback, so the image may stay empty for a while
        // after Init returns.
        var path = Common.GetCardHeadPath(avatar, sex);
        ResourceSystem.Load(path, delegate (UnityEngine.Object texture) {
            m_pobjHeadImg.mainTexture = texture as Texture;
        });

        m_pobjLabelLevel.text = data["Level"].ToString();

        // HP starts full: the current value is set equal to the maximum.
        m_pobjLabelHP.SetMax(int.Parse(data["HP"].ToString()));
        m_n32currHp = int.Parse(data["HP"].ToString());

        // In Boss and Thief battles only the attacking side's HP is shown; the other side's label
        // is set to unknown.
        if (m_pobjBattleGround.BattleType == BattleGround.Type.Boss || m_pobjBattleGround.BattleType == BattleGround.Type.Thief)
        {
            if (!m_bIsAttacker)
                m_pobjLabelHP.SetUnknown();
            else
                m_pobjLabelHP.SetCurrent(m_n32currHp);
        }
        else
        {
            m_pobjLabelHP.SetCurrent(m_n32currHp);
        }

        m_dictobjCards = new Dictionary<string, Card>();
        m_dictobjRunes = new Dictionary<string, Rune>();


        for (int i = 0; i < data["Cards"].Count; i++)
        {
            var element = data["Cards"][i];
            string id = element["UUID"].ToString();

            // Each card starts Instock with its current stats copied from the JSON by the Card
            // constructor, and is owned by this fighter.
            Card card = new Card(element);
            card.m_pobjOwner = this;
            m_dictobjCards[id] = card;
        }

        for (int i = 0; i < data["Runes"].Count; i++)
        {
            var element = data["Runes"][i];
            string id = element["UUID"].ToString();

            // The rune at position i binds to view slot i, and the Rune constructor already calls
            // Init on that view; the owner is only set after the constructor returns.
            Rune rune = new Rune(element, m_szobjRunes[i]);
            rune.m_pobjOwner = this;
            m_dictobjRunes[id] = rune;
        }

        // The rows start empty; cards enter them only through the Create methods below.
        m_listWaitingCards = new List<Card>();
        m_listBattleCards = new List<Card>();
        m_listDeadCards = new List<Card>();
        m_listEmeryCards = new Dictionary<string, Card>();
    }

    /// <summary>
    /// Returns null for a null or empty UUID as well as for one that is not in this side's cards,
    /// so callers only need a single null check.
    /// </summary>
    public Card GetCard(string UUID)
    {
        if (string.IsNullOrEmpty(UUID))
            return null;

        Card card = null;
        if (m_dictobjCards.TryGetValue(UUID, out card))
            return card;
        return null;
    }

    public Rune GetRune(string UUID)
    {
        if (string.IsNullOrEmpty(UUID))
            return null;

        Rune rune = null;
        if (m_dictobjRunes.TryGetValue(UUID, out rune))
            return rune;

        return null;
    }

    public int GetBattleCardIndex(Card pobjCard)
    {
        // Matches by reference and returns -1 when the card is not in the row; the callers below
        // use the result directly as an index, so the card must be in the row first.
        return m_listBattleCards.FindIndex(pobjOther => System.Object.ReferenceEquals(pobjCard, pobjOther));
    }

    public int GetWaitingCardIndex(Card pobjCard)
    {
        return m_listWaitingCards.FindIndex(pobjOther => System.Object.ReferenceEquals(pobjCard, pobjOther));
    }

    public int GetDeadCardIndex(Card pobjCard)
    {
        return m_listDeadCards.FindIndex(pobjOther => System.Object.ReferenceEquals(pobjCard, pobjOther));
    }

    public int GetBattleCardMaxShow()
    {
        // Number of whole cells visible in the battle area, e.g. a clip width of 600 and cells of
        // 120 give 5; any remainder is dropped by the cast.
        return (int)(m_pobjBattleGround.m_pobjBattleArea.clipRange.z / m_pobjBattleList.cellWidth);
    }

    public void ChangeWait(int count)
    {
        // Each waiting card's wait changes by count and is clamped at zero in Card.ChangeWait,
        // which also refreshes the card's waiting view.
        foreach (var card in m_listWaitingCards)
        {
            card.ChangeWait(count);
        }
    }

    public delegate void OnFightCardCreate(FightCard card);
    /// <summary>
    /// Instantiates a waiting-row view under the waiting grid and gives it the next free cell as
    /// its target; the caller adds the card to the row afterwards.
    /// </summary>
    public void NewWaitingCard(Card pobjCard, OnFightCardCreate cb)
    {
        ResourceSystem.Load("GUI/Battle/Prefabs/WaitingCard", delegate (UnityEngine.Object prefab) {

            var objCard                     = Instantiate(prefab) as GameObject;
            objCard.transform.parent        = m_pobjWaitingList.transform;
            objCard.transform.localScale    = Vector3.one;
            objCard.name                    = pobjCard.UUID;

            // The cell is the row length at load time, null slots included: with three entries and
            // a cell width of 100 the target is (300, 0, -5).
            var vecPos = m_listWaitingCards.Count * new Vector3(m_pobjWaitingList.cellWidth, 0, 0);
            vecPos.z += -5;

            var pobjFightCard = objCard.GetComponent<FightCard>();
            pobjFightCard.Init(pobjCard);
            // Only the target is set here; FightCard moves the view there.
            pobjFightCard.To = vecPos;

            cb(pobjFightCard);

        });
    }

    /// <summary>
    /// Instantiates a battle-row view at the grid origin and springs it from its starting point to
    /// the next cell of the shifted row.
    /// </summary>
    public void NewBattleCard(Card pobjCard, OnFightCardCreate cb)
    {
        ResourceSystem.Load("GUI/Battle/Prefabs/BattleCard", delegate (UnityEngine.Object prefab) {

            var objCard                     = Instantiate(prefab) as GameObject;
            objCard.transform.parent        = m_pobjBattleList.transform;
            objCard.transform.localPosition = Vector3.zero;
            objCard.transform.localScale    = Vector3.one;
            objCard.name                    = pobjCard.UUID;

            var pobjFightCard = objCard.GetComponent<FightCard>();
            pobjFightCard.Init(pobjCard);

            // The target cell counts the cards already in the row plus the offset: two cards,
            // offset -1 and a cell width of 100 give x = 100.
            var to = new Vector3(m_pobjBattleList.cellWidth*(m_listBattleCards.Count+Offset), 0, -5);
            Vector3 from = Vector3.zero;
            if (pobjCard.m_eStatus == Card.Status.Waiting)
            {
                // A waiting card flies from where its waiting view is, converted from world space
                // into the battle grid's local space.
                from = pobjFightCard.Trans.parent.InverseTransformPoint(pobjCard.m_pobjWaitingCard.Trans.position);
            }
            else if (pobjCard.m_eStatus != Card.Status.Cemetery)
            {
                // A card coming from the tomb starts at the grid origin; any status other than
                // Waiting or Cemetery is logged and also starts there.
                DebugLog.LogError("Error: Create battle card when in status " + pobjCard.m_eStatus);
            }
                
            from.z += -5;

            var delta = to - from;
            pobjFightCard.From = from;
            // The spring is given as a displacement, so the view moves by to - from starting at
            // From.
            pobjFightCard.SpringMove(delta);

            cb(pobjFightCard);

        });
            
    }

    /// <summary>
    /// Puts a card into the waiting row: its stats are reset from the JSON, it is marked Waiting, a
    /// slide sound plays, and it is appended to the row once its view exists; an unknown ID gives
    /// cb(null).
    /// </summary>
    public void CreateWaitingCard(string cardID, OnFightCardCreate cb)
    {
        Card card = GetCard(cardID);
        if (card == null)
        {
            DebugLog.LogWarning("Card " + cardID + " not found");
            cb(null);
            return;
        }
        card.Reset();
        card.m_eStatus = Card.Status.Waiting;

        ResourceSystem.Load("Sound/sfx_cardslide", delegate (UnityEngine.Object asset) {
            NGUITools.PlaySound(asset as AudioClip);
        });

        NewWaitingCard(card, (FightCard pobjFightCard) =>
            {
                card.m_pobjWaitingCard = pobjFightCard;
                m_listWaitingCards.Add(card);
                cb(pobjFightCard);
            });
    }

    /// <summary>
    /// Destroys the card's waiting view and leaves a null in its slot for TidyCard; the card's
    /// status is not changed here.
    /// </summary>
    public void CardWaitingToHand(string cardID)
    {
        Card card = GetCard(cardID);
        if (card == null)
        {
            DebugLog.LogWarning("Card " + cardID + " not found");
            return;
        }
        var index = GetWaitingCardIndex(card);
        m_listWaitingCards[index] = null;
        Destroy(card.m_pobjWaitingCard.gameObject);
        card.m_pobjWaitingCard = null;
    }

    /// <summary>
    /// Moves a card to the battle row; if the card already has a battle view, it was placed by hand
    /// and is only confirmed.
    /// </summary>
    public void CreateBattleCard(string cardID, OnFightCardCreate cb)
    {
        Card card = GetCard(cardID);
        if (card == null)
        {
            DebugLog.LogWarning("Card " + cardID + " not found");
            cb(null);
            return;
        }

        if (card.m_pobjBattleCard == null)
        {
            // A new view is made, the card becomes Fighting and goes to the end of the battle row,
            // and any waiting view is destroyed, leaving a null slot.
            NewBattleCard(card, (FightCard pobjFightCard) =>
                {
                    card.m_pobjBattleCard = pobjFightCard;
                    card.m_eStatus = Card.Status.Fighting;
                    m_listBattleCards.Add(card);

                    if (card.m_pobjWaitingCard != null)
                    {
                        var index = GetWaitingCardIndex(card);
                        m_listWaitingCards[index] = null;
                        Destroy(card.m_pobjWaitingCard.gameObject);
                        card.m_pobjWaitingCard = null;
                    }
                    cb(pobjFightCard);
                });
        }
        else
        {
            // A hand-placed card already sits in the battle row, so only its status and waiting
            // view change.
            card.m_eStatus = Card.Status.Fighting;

            if (card.m_pobjWaitingCard != null)
            {
                var index = GetWaitingCardIndex(card);
                m_listWaitingCards[index] = null;
                Destroy(card.m_pobjWaitingCard.gameObject);
                card.m_pobjWaitingCard = null;
            }

            // Resetting the index ends hand-placed status for every card in the row, not only this
            // one.
            m_n32LocalBattleCardIndex = -1;
            cb(card.m_pobjBattleCard);
        }
    }

    /// <summary>
    /// Same two paths as CreateBattleCard, but the Card object is passed in, so it need not be one
    /// of this fighter's own cards and is never looked up by ID.
    /// </summary>
    public void CreateBattleCardByEmeyTomb(Card card, OnFightCardCreate cb)
    {
        if (card.m_pobjBattleCard == null)
        {
            NewBattleCard(card, (FightCard pobjFightCard) =>
                {
                    card.m_pobjBattleCard = pobjFightCard;
                    card.m_eStatus = Card.Status.Fighting;
                    m_listBattleCards.Add(card);

                    if (card.m_pobjWaitingCard != null)
                    {
                        var index = GetWaitingCardIndex(card);
                        m_listWaitingCards[index] = null;
                        Destroy(card.m_pobjWaitingCard.gameObject);
                        card.m_pobjWaitingCard = null;
                    }
                    cb(pobjFightCard);
                });
        }
        else
        {
            card.m_eStatus = Card.Status.Fighting;

            if (card.m_pobjWaitingCard != null)
            {
                var index = GetWaitingCardIndex(card);
                m_listWaitingCards[index] = null;
                Destroy(card.m_pobjWaitingCard.gameObject);
                card.m_pobjWaitingCard = null;
            }

            m_n32LocalBattleCardIndex = -1;
            cb(card.m_pobjBattleCard);
        }
    }

    /// <summary>
    /// Lets the attacking side place a waiting card with no wait left onto the battle row before
    /// the round is sent; the card keeps its Waiting status and its waiting view.
    /// </summary>
    public void CreateLocalBattleCard(string cardID, OnFightCardCreate cb)
    {
        if (!m_bIsAttacker)
        {
            cb(null);
            return;
        }

        Card card = GetCard(cardID);

        // The checks run before the prefab loads; the card's state at load time is not checked
        // again.
        if (card == null || card.m_eStatus != Card.Status.Waiting || !card.IsActive)
        {
            DebugLog.LogWarning("Card " + cardID + " not in waiting");
            cb(null);
            return;
        }

        NewBattleCard(card, (FightCard pobjFightCard) =>
            {
                card.m_pobjBattleCard = pobjFightCard;
                m_listBattleCards.Add(card);

                // Only the first hand-placed card sets the index and turns hand-placement mode on;
                // later ones lie after it in the row and are covered by the same index.
                if (m_n32LocalBattleCardIndex == -1)
                {
                    m_n32LocalBattleCardIndex = m_listBattleCards.Count - 1;
                    m_pobjBattleGround.ActiveManual(true);
                }

                cb(pobjFightCard);
            });

    }

    /// <summary>
    /// Takes a hand-placed card back: its battle view is destroyed and a temporary waiting view
    /// flies from it to the card's existing waiting view.
    /// </summary>
    public void RemoveLocalBattleCard(string cardID, OnFightCardCreate cb)
    {
        if (!m_bIsAttacker)
        {
            cb(null);
            return;
        }

        Card card = GetCard(cardID);

        // A hand-placed card is still Waiting and has a battle view; a card in any other state is
        // refused with cb(null).
        if (card == null || !card.IsActive || card.m_pobjBattleCard == null || card.m_eStatus != Card.Status.Waiting)
        {
            DebugLog.LogWarning("Card " + cardID + " not inwaiting");
            cb(null);
            return;
        }

        NewWaitingCard(card, (FightCard pobjFightCard) =>
        {
            // The new view is not stored on the card or added to the row; the card keeps its
            // original waiting view, which gives the target position below.
            pobjFightCard.IsTemp = true;
            // The start point is the battle view's world position converted into the waiting
            // grid's local space.
            var from = m_pobjWaitingList.transform.InverseTransformPoint(card.m_pobjBattleCard.Trans.position);
            from.z += -5;
            pobjFightCard.From = from;
            from = card.m_pobjWaitingCard.Trans.localPosition;
            pobjFightCard.To = from;

            Destroy(card.m_pobjBattleCard.gameObject);
            card.m_pobjBattleCard = null;
            // Removes the entry outright rather than leaving a null, so later cards shift down one
            // index.
            m_listBattleCards.Remove(card);

            // With battle cards A, B, C, D, index 3 and D removed, the count drops to 3, which is
            // not above the index, so hand-placement mode ends.
            if (m_n32LocalBattleCardIndex >= m_listBattleCards.Count)
            {
                m_n32LocalBattleCardIndex = -1;
                m_pobjBattleGround.ActiveManual(false);
            }
            cb(pobjFightCard);
        });


    }

    /// <summary>
    /// BattleGround's broadcast on each later round's reply: the cards placed by hand leave the
    /// battle row, so one the round's record does not bring in stays only in the waiting row.
    /// </summary>
    void ClearEnterCard()
    {
        // Each RemoveAt moves the next hand-placed card into the same index, so the loop empties
        // the tail: index 2 with four battle cards removes two and stops when the count reaches 2.
        // The cards' status and waiting views are left as they are.
        while (hasManualCard)
        {
            Card card = m_listBattleCards[m_n32LocalBattleCardIndex];
            Destroy(card.m_pobjBattleCard.gameObject);
            card.m_pobjBattleCard = null;
            m_listBattleCards.RemoveAt(m_n32LocalBattleCardIndex);
        }
        m_n32LocalBattleCardIndex = -1;
    }

    /// <summary>
    /// Destroys the card's battle view and leaves a null in its battle slot for TidyCard; the
    /// card's status is not changed.
    /// </summary>
    public void CardDeadDestory(string cardID)
    {
        Card card = GetCard(cardID);
        if (card == null)
        {
            DebugLog.LogWarning("Card " + cardID + " not found");
            return;
        }
        var index = GetBattleCardIndex(card);
        m_listBattleCards[index] = null;
        Destroy(card.m_pobjBattleCard.gameObject);
        card.m_pobjBattleCard = null;
    }

    /// <summary>
    /// Sends a card to this side's tomb. The card joins the dead list at once, before its view
    /// loads; its new view starts where its battle or waiting view was, that view is destroyed and
    /// its slot nulled, and the card becomes Cemetery.
    /// </summary>
    public void CreateDeadCard(string cardID, OnFightCardCreate cb)
    {
        Card card = GetCard(cardID);
        if (card == null)
        {
            DebugLog.LogWarning("Card " + cardID + " not found");
            cb(null);
            return;
        }
                
        // Only the newest tomb card stays visible; every older tomb view is hidden.
        foreach (var deadCard in m_listDeadCards)
        {
            if (deadCard.m_pobjDeadCard != null)
                deadCard.m_pobjDeadCard.gameObject.SetActive(false);
        }
        m_listDeadCards.Add(card);

        ResourceSystem.Load("GUI/Battle/Prefabs/DeadCard", delegate (UnityEngine.Object prefab) {

            GameObject objCard = Instantiate(prefab) as GameObject;
            objCard.transform.parent = m_pobjTomb;
            objCard.transform.localScale = Vector3.one;
            card.m_pobjDeadCard = objCard.GetComponent<FightCard>();
            card.m_pobjDeadCard.Init(card);
            // The status is checked when the prefab has loaded, not when this method is called.
            if (card.m_eStatus == Card.Status.Fighting)
            {
                card.m_pobjDeadCard.From = m_pobjTomb.InverseTransformPoint(card.m_pobjBattleCard.Trans.position);
                var index = GetBattleCardIndex(card);
                m_listBattleCards[index] = null;
                Destroy(card.m_pobjBattleCard.gameObject);
                card.m_pobjBattleCard = null;
            }
            else if (card.m_eStatus == Card.Status.Waiting)
            {
                card.m_pobjDeadCard.From = m_pobjTomb.InverseTransformPoint(card.m_pobjWaitingCard.Trans.position);
                var index = GetWaitingCardIndex(card);
                m_listWaitingCards[index] = null;
                Destroy(card.m_pobjWaitingCard.gameObject);
            }
            else
            {
                DebugLog.LogError("Error: Create dead card in status " + card.m_eStatus);
            }

            // Every tomb card springs to the tomb's centre, at z = -2.
            Vector3 vecPos = Vector3.zero;
            vecPos.z  = -2;
            card.m_pobjDeadCard.SpringMoveTo(vecPos);
            card.m_eStatus = Card.Status.Cemetery;

            cb(card.m_pobjDeadCard);

        });



    }

    /// <summary>
    /// Same as CreateDeadCard for a Card passed in, except that a card in play is taken out of
    /// battleFight's battle row, while a waiting card is still taken out of this fighter's waiting
    /// row.
    /// </summary>
    public void CreateDeadCardFromOldDead(Card card, Fighter battleFight, OnFightCardCreate cb)
    {
        foreach (var deadCard in m_listDeadCards)
        {
            if (deadCard.m_pobjDeadCard != null)
                deadCard.m_pobjDeadCard.gameObject.SetActive(false);
        }
        m_listDeadCards.Add(card);

        ResourceSystem.Load("GUI/Battle/Prefabs/DeadCard", delegate (UnityEngine.Object prefab) {

            GameObject objCard = Instantiate(prefab) as GameObject;
            objCard.transform.parent = m_pobjTomb;
            objCard.transform.localScale = Vector3.one;
            card.m_pobjDeadCard = objCard.GetComponent<FightCard>();
            card.m_pobjDeadCard.Init(card);
            if (card.m_eStatus == Card.Status.Fighting)
            {
                card.m_pobjDeadCard.From = m_pobjTomb.InverseTransformPoint(card.m_pobjBattleCard.Trans.position);
                var index = battleFight.GetBattleCardIndex(card);
                battleFight.m_listBattleCards[index] = null;
                Destroy(card.m_pobjBattleCard.gameObject);
                card.m_pobjBattleCard = null;
            }
            else if (card.m_eStatus == Card.Status.Waiting)
            {
                card.m_pobjDeadCard.From = m_pobjTomb.InverseTransformPoint(card.m_pobjWaitingCard.Trans.position);
                var index = GetWaitingCardIndex(card);
                m_listWaitingCards[index] = null;
                Destroy(card.m_pobjWaitingCard.gameObject);
            }
            else
            {
                DebugLog.LogError("Error: Create dead card in status " + card.m_eStatus);
            }

            Vector3 vecPos = Vector3.zero;
            vecPos.z  = -2;
            card.m_pobjDeadCard.SpringMoveTo(vecPos);
            card.m_eStatus = Card.Status.Cemetery;

            cb(card.m_pobjDeadCard);

        });



    }

    /// <summary>
    /// Removes a card from the tomb if it is Cemetery and has a tomb view; the card that is then
    /// last in the dead list becomes visible again.
    /// </summary>
    public void RemoveDeadCard(Card card)
    {
        if (card.m_eStatus != Card.Status.Cemetery || card.m_pobjDeadCard == null)
            return;

        m_listDeadCards.Remove(card);
        Destroy(card.m_pobjDeadCard.gameObject);
        card.m_pobjDeadCard = null;
        if (m_listDeadCards.Count > 0)
        {
            // Relies on that last card's tomb view having been created already.
            m_listDeadCards[m_listDeadCards.Count - 1].m_pobjDeadCard.gameObject.SetActive(true);
        }
    }

    public int TidyCard(Callback cb)
    {
        // Tidies with no shift of the battle row.
        return TidyCard(cb, 0);
    }

    /// <summary>
    /// Compacts both rows and springs every view that is not in its cell, giving each moving view
    /// cb. Returns how many views were sent moving, or 1 when none were and cb runs on the next
    /// tick instead.
    /// </summary>
    public int TidyCard(Callback cb, int offset)
    {
        // A positive offset is clamped to 0, so the row can only shift left: offset -1 with a cell
        // width of 100 puts battle card 0 at x = -100.
        if (offset > 0)
            offset = 0;
        m_n32BattleCardsOffset = offset;

        int springCount = 0;
        if (m_listWaitingCards.Count > 0)
        {
            // Nulls are removed from the back so that RemoveAt never shifts an entry the loop has
            // not yet checked.
            for (int i = m_listWaitingCards.Count - 1; i >= 0; i--)
            {
                if (m_listWaitingCards[i] == null)
                {
                    m_listWaitingCards.RemoveAt(i);
                }
            }
            for (int i = 0; i < m_listWaitingCards.Count; i++)
            {
                var vecPos = new Vector3(m_pobjWaitingList.cellWidth * i, 0, 0);
                var delta = vecPos - m_listWaitingCards[i].m_pobjWaitingCard.Trans.localPosition;

                // A view already in its cell gets no callback and is not counted.
                if (delta == Vector3.zero)
                    continue;

                springCount++;
                m_listWaitingCards[i].m_pobjWaitingCard.SetCallback(cb);
                m_listWaitingCards[i].m_pobjWaitingCard.SpringMove(delta);
            }
        }
        if (m_listBattleCards.Count > 0)
        {
            for (int i = m_listBattleCards.Count - 1; i >= 0; i--)
            {
                if (m_listBattleCards[i] == null)
                {
                    m_listBattleCards.RemoveAt(i);
                }
            }
            for (int i = 0; i < m_listBattleCards.Count; i++)
            {
                var vecPos = new Vector3(m_pobjBattleList.cellWidth * (i+ Offset), 0, 0);
                var delta = vecPos - m_listBattleCards[i].m_pobjBattleCard.Trans.localPosition;

                if (delta == Vector3.zero)
                    continue;

                springCount++;
                m_listBattleCards[i].m_pobjBattleCard.SetCallback(cb);
                m_listBattleCards[i].m_pobjBattleCard.SpringMove(delta);
            }
        }

        // The count never returns 0, so a caller waiting for that many callbacks always gets at
        // least one, unless cb is null.
        if (springCount == 0)
        {
            springCount = 1;
            if(cb!=null)
                GameClient.Instance.NextTick(cb);
        }

        return springCount;
    }

    /// <summary>
    /// Shifts the battle row to a new offset without compacting it: null slots are skipped but keep
    /// their index, so with [A, null, C] and offset 0, C goes to twice the cell width.
    /// </summary>
    public int SpringBattleCard(int offset, Callback cb)
    {
        if (offset > 0)
            offset = 0;
        m_n32BattleCardsOffset = offset;

        int springCount = 0;
        if (m_listBattleCards.Count > 0)
        {
            for (int i = 0; i < m_listBattleCards.Count; i++)
            {
                if (m_listBattleCards[i] == null)
                    continue;

                var vecPos = new Vector3(m_pobjBattleList.cellWidth*(i+offset), 0, 0);

                if (m_listBattleCards[i] == null)
                    continue;
                var delta = vecPos - m_listBattleCards[i].m_pobjBattleCard.Trans.localPosition;

                if (delta == Vector3.zero)
                    continue;

                springCount++;
                m_listBattleCards[i].m_pobjBattleCard.SetCallback(cb);
                m_listBattleCards[i].m_pobjBattleCard.SpringMove(delta);
            }
        }
        if (springCount == 0)
        {
            springCount = 1;
            if (cb != null)
                GameClient.Instance.NextTick(cb);
        }
        return springCount;
    }

    public void CreateEffect(string effectName, Effect.OnEffectCreate cb)
    {
        // The effect is placed on the HP label's parent at z = -400, and cb gets it once
        // Effect.Create has built it.
        Effect.Create(effectName, delegate (Effect effect) {
            effect.transform.parent = m_pobjLabelHP.transform.parent;
            effect.transform.localPosition = new Vector3(0, 0, -400);
            cb(effect);
        });
    }

    /// <summary>
    /// Places the named effect at the centre of the tomb.
    /// </summary>
    public void CreateReviveEffect(string effectName, Effect.OnEffectCreate cb)
    {
        DebugLog.Log("xxxxxxxxxxxxxxxxx   + " + effectName);
        Effect.Create(effectName, delegate (Effect effect) {
            effect.transform.parent = m_pobjTomb.transform;
            effect.transform.localPosition = Vector3.zero;
            cb(effect);
        });
    }

    /// <summary>
    /// One card's JSON plus its current stats, its zone and up to one view for each of the waiting
    /// row, the battle row and the tomb.
    /// </summary>
    public class Card
    {
        public enum Status
        {
            /// <summary>
            /// A card stays Instock until CreateWaitingCard moves it to Waiting.
            /// </summary>
            Instock,
            Waiting,
            Fighting,
            Cemetery,
        }

        private JsonData m_pobjData;
        public Status m_eStatus = Status.Instock;
        public FightCard m_pobjWaitingCard;
        public FightCard m_pobjBattleCard;
        public FightCard m_pobjDeadCard;

    	/// <summary>
    	/// The changing stats; Reset copies them back from the JSON values.
    	/// </summary>
    	public int currATK;
    	public int currHP;
    	public int currWait;
    	
        public Fighter m_pobjOwner;

        public Card(JsonData data)
        {
            m_pobjData  = data;
            Reset();
        }

        public string UUID
        {
            get { return m_pobjData["UUID"].ToString(); }
        }

        public string Prototype
        {
            get { return m_pobjData["CardId"].ToString(); }
        }

        public string GUID
        {
            get { return m_pobjData["UserCardId"].ToString(); }
        }

        public int ATK
        {
            get { return int.Parse(m_pobjData["Attack"].ToString()); }
        }

        public int HP
        {
            get { return int.Parse(m_pobjData["HP"].ToString()); }
        }

        public int Wait
        {
            // A JSON null Wait counts as 0.
            get { return (m_pobjData["Wait"] == null) ? 0 : (int.Parse(m_pobjData["Wait"].ToString())); }
        }

        public int Level
        {
            get { return int.Parse(m_pobjData["Level"].ToString()); }
        }

        public bool IsAttacker
        {
            get
            {
                // The side is read from the UUID prefix and swapped when BattleType is 1: "atk…"
                // is an attacker when BattleType is 0 and a defender when it is 1.
                if (UserData.Instance.BattleType == 1)
                    return UUID.StartsWith("def");
                else
                    return UUID.StartsWith("atk");
            }
        }

        public bool IsDefender
        {
            get
            {
                if (UserData.Instance.BattleType == 1)
                    return UUID.StartsWith("atk");
                else
                    return UUID.StartsWith("def");
            }
        }

        public bool IsActive
        {
            // Only a waiting card whose wait has run out can be placed by hand.
            get { return m_eStatus == Status.Waiting && currWait == 0; }
        }

        public int SkillNew
        {
            get { return (m_pobjData["SkillNew"] == null) ? 0 : (int.Parse(m_pobjData["SkillNew"].ToString())); }
        }

        public int Evolution
        {
            get { return (m_pobjData["Evolution"] == null) ? 0 : (int.Parse(m_pobjData["Evolution"].ToString())); }
        }

        public int WashTime
        {
            get {
                // A missing or null WashTime both read as 0.
                if (!m_pobjData.Contains("WashTime"))
                {
                    return 0;
                }

                if (m_pobjData["WashTime"] != null)
                {
                    return (int.Parse(m_pobjData["WashTime"].ToString()));
                }

                return 0;
            }
        }

        public void Reset()
        {
            currHP = HP;
            currATK = ATK;
            currWait = Wait;
        }

        public void ChangeWait(int level)
        {
            // Clamped at zero: wait 2 changed by -3 becomes 0; the card must have a waiting view
            // for the refresh.
            currWait = currWait + level;
            if (currWait < 0)
                currWait = 0;
            m_pobjWaitingCard.ChangeWait();
        }

        public void SetWait(int level)
        {
            // Sets the value without clamping and refreshes the waiting view.
            currWait = level;
            m_pobjWaitingCard.ChangeWait();
        }

        public void ChangeCardRace(string race)
        {
            // Forwards to the battle view, so the card must be on the battle row.
            m_pobjBattleCard.ChangeCardRace(race);
        }
    }

    /// <summary>
    /// One rune's JSON, bound to its FightRune view slot and to the RuneInfo found in RuneDataBase
    /// for its RuneId.
    /// </summary>
    public class Rune
    {
        private JsonData m_pobjData;
        public FightRune m_pobjFightRune;
        public Fighter m_pobjOwner;
        public RuneInfo   m_pobjRuneData;

        public Rune(JsonData data, FightRune fightRune)
        {
            m_pobjData = data;
            m_pobjFightRune = fightRune;
            m_pobjRuneData = Singleton<RuneDataBase>.Instance.GetRuneForID(ProtoType);
            if (m_pobjRuneData == null)
            {
                m_pobjRuneData = Singleton<RuneDataBase>.Instance.GetRuneForID(ProtoType);
            }
            // The view is initialised inside the constructor, before Fighter.Init sets
            // m_pobjOwner.
            m_pobjFightRune.Init(this);
        }

        public string UUID
        {
            get { return m_pobjData["UUID"].ToString(); }
        }

        public string ProtoType
        {
            get { return m_pobjData["RuneId"].ToString(); }
        }

        public string GUID
        {
            get { return m_pobjData["UserRuneId"].ToString(); }
        }

        public int Level
        {
            get { return int.Parse(m_pobjData["Level"].ToString()); }
        }
    }
}
