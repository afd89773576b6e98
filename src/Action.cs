/*
 * Plays back one recorded battle action, held as a JSON object with an opcode ("Opp"), an acting
 * uuid, a value and a target list, by animating cards, runes and heroes on the BattleGround
 * attached to the same GameObject. Begin caches the data and sibling components, then dispatches
 * on the opcode to one handler. Most handlers start animations, store how many completions they
 * wait for in m_n32FinishCount, and pass OnFinish as the callback of each one. When that count
 * falls to zero, OnFinish marks the action done, raises guide events for lost HP and schedules
 * ReportFinish for the next tick, which releases the attacking card and tells the
 * BattleRecordPlayer to move on. A handler that needs a card scrolled into the visible part of the
 * battle row first springs the row, then re-runs itself on a later tick once every spring callback
 * has counted down.
 */
using System;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

/// <summary>
/// A component that plays one action at a time: Begin must be called for each action, and the
/// BattleGround and BattleRecordPlayer components must sit on the same GameObject, since Begin
/// looks them up there.
/// </summary>
public class Action: MonoBehaviour
{
	/// <summary>
	/// The numeric value of each code is the "Opp" field of the action data. Codes without a named
	/// member still parse; Begin sends them to Attack, and LateAttack builds effect names from
	/// them.
	/// </summary>
	public enum OpCode
	{
		Op_CardWaiting = 1001,
		Op_CardEnter = 1002,
		Op_CardDie = 1003,
		Op_CardRevive = 1004,
		Op_CardReviveToWaiting = 1005,
		Op_CardReviveToBattle = 1006,
		Op_CardBanish = 1007,
		Op_CardDieDestroy = 1008,
		Op_CardWaitingToEnter = 1009,
		Op_CardWaitingToHand = 1010,
        
		OP_CardToBattleFromDemyDead = 1012,
        
		Op_CardATVary = 1020,//flight attact value vary
		Op_CardReduceWait = 1021,
		Op_HeroHPVary = 1022,
		Op_CardCdVary = 1023,
        Op_CardRaceChange = 1024,
		
		Op_Attack = 1030,
		Op_CardHPVary = 1040,
		
		Op_RuneDisable = 1050,
		Op_TidyCard = 1060,
        
		/// <summary>
		/// Codes 1101 through 1115 all go to AddBuff, which passes the numeric code on as the buff
		/// id when creating or removing a buff.
		/// </summary>
		Op_Trap = 1101,
		OP_ThunderStorm = 1102,
		Op_FrostNova = 1103,
		Op_Toxic = 1104,
		Op_Fear = 1105,
		Op_Rend = 1106,
        OP_Burning = 1107,
		Op_Confuse = 1108,
		Op_1109 = 1109,
		Op_1110 = 1110,
		Op_1111 = 1111,
		Op_1112 = 1112,
		Op_1113 = 1113,
		Op_1114 = 1114,
		Op_1115 = 1115,
	};
	
	/// <summary>
	/// The JSON object for the current action; every property below reads from it on each access,
	/// so it must be set by Begin first.
	/// </summary>
	protected JsonData 				m_pobjActionData;
	protected BattleGround			m_pobjBattleGround;
	protected BattleRecordPlayer	m_pobjRecordPlayer;
    /// <summary>
    /// Cache for Target: null means not yet extracted, or extracted with no string found.
    /// </summary>
    protected List<string>          m_szstrTarget;
    /// <summary>
    /// Number of completions still outstanding. Spring callbacks and OnFinish both decrement this
    /// one shared counter, so a handler must set it before starting work that calls back.
    /// </summary>
    protected int					m_n32FinishCount;
    /// <summary>
    /// The battle card that Attack put into its attacking state; ReportFinish turns that state off
    /// and clears this reference.
    /// </summary>
    protected FightCard             m_pobjAttackCard;
    /// <summary>
    /// Set once the finish count reaches zero; ReportFinish does nothing unless it is true.
    /// </summary>
    bool m_bFinished = false;

    #region ActionData
    /// <summary>
    /// Parses "Opp" as an integer and casts it, so a number with no named member still yields an
    /// OpCode value, which Begin's switch sends to its default branch.
    /// </summary>
    public OpCode OP
    {
        get { return (OpCode)int.Parse(m_pobjActionData["Opp"].ToString()); }
    }
    
	/// <summary>
	/// The same integer as OP, kept numeric for building effect names and buff ids.
	/// </summary>
	public int OPID
	{
		get { return int.Parse(m_pobjActionData["Opp"].ToString()); }
	}
	
    public string UUID
    {
        get { return m_pobjActionData["UUID"].ToString(); }
    }
    
    /// <summary>
    /// When the "Value" entry is null, a fixed fallback number is parsed instead. A non-numeric
    /// string makes int.Parse throw.
    /// </summary>
    public int Value
    {
		get { return int.Parse(m_pobjActionData["Value"] == null ? "-77777777" : m_pobjActionData["Value"].ToString()); }
    }
    
    /// <summary>
    /// Extracted lazily on first read. If the data yields no strings, the cache stays null and the
    /// property returns null, so every caller must test for null before using the list.
    /// </summary>
    public List<string> Target
    {
        get
        {
            if (m_szstrTarget == null)
            {
				ExtractTarget(m_pobjActionData["Target"]);
            }
            return m_szstrTarget;
        }
    }
	
	/// <summary>
	/// Flattens the "Target" value depth-first: a string is appended and an array is walked
	/// recursively, so ["atk_1", ["def_2", 5]] yields atk_1, def_2. Numbers, objects and null are
	/// skipped.
	/// </summary>
	void ExtractTarget(JsonData data)
	{
		if (data != null)
		{
			if (data.IsString)
			{
				if (m_szstrTarget == null)
					m_szstrTarget = new List<string>();
				m_szstrTarget.Add((string)data);
			}
			else if (data.IsArray)
			{
				for (int i = 0; i < data.Count; ++i)
				{
					ExtractTarget(data[i]);	
				}	
			}
		}
	}
	#endregion
    
    /// <summary>
    /// Resets per-action state and dispatches. The debug log reads OP, OPID, UUID and Value, so
    /// missing "Opp" or "UUID" data throws there, before any handler runs.
    /// </summary>
    public void Begin(JsonData actionData)
    {
        // Clearing the cache makes Target re-extract from the new data instead of returning the
        // previous action's targets.
        m_szstrTarget		= null;
		m_n32FinishCount	= 0;
        m_pobjActionData	= actionData;
		// Fetched on every Begin; the handlers reach both fighters through this component.
		m_pobjBattleGround	= GetComponent<BattleGround>();
		m_pobjRecordPlayer	= GetComponent<BattleRecordPlayer>();
        UnityEngine.Debug.Log(" " + OP.ToString()+ " " + OPID.ToString()+"  "+UUID.ToString()+"   "+Value.ToString());
        // Each case starts asynchronous work that ends in OnFinish; Begin returns before the
        // animations finish.
        switch (OP)
        {
		case OpCode.Op_CardReduceWait:
			ChangeCardWait();
			break;
        case OpCode.Op_CardWaiting:
            CardWaiting();
			break;
        case OpCode.Op_CardEnter:
            CardEnter();
			break;
		case OpCode.Op_TidyCard:
			TidyCard();
			break;
        case OpCode.Op_CardDie:
            CardDie();
			break;
        case OpCode.Op_Attack:
			Attack();
			break;
		case OpCode.Op_RuneDisable:
			RuneDisable();
			break;
		case OpCode.Op_HeroHPVary:
			HeroHPVary();
			break;
		case OpCode.Op_CardHPVary:
			CardHPVary();
			break;
        case OpCode.Op_CardCdVary:
            CardCDVary();
            break;
        case OpCode.Op_CardRaceChange:
            CardRaceChange();
            break;
        case OpCode.Op_CardATVary:
            CardATVary();
            break;
        case OpCode.Op_CardDieDestroy:
            CardDieDestroy();
            break;
        case OpCode.Op_CardRevive:
        case OpCode.Op_CardReviveToWaiting:
        case OpCode.Op_CardReviveToBattle:
            CardRevive();
            break;
        case OpCode.Op_CardBanish:
            CardBanish();
            break;
        case OpCode.Op_CardWaitingToHand:
            CardWaitingToHand();
            break;
        case OpCode.Op_CardWaitingToEnter:
            CardWaitingToEnter();
            break;
        case OpCode.OP_CardToBattleFromDemyDead:
            OnCardToBattleFromDemyDead();
            break;
		case OpCode.Op_Trap:
		case OpCode.OP_ThunderStorm:
		case OpCode.Op_FrostNova:
		case OpCode.Op_Toxic:
		case OpCode.Op_Fear:
		case OpCode.Op_Rend:
        case OpCode.OP_Burning:
        case OpCode.Op_Confuse:
		case OpCode.Op_1109:
		case OpCode.Op_1110:
		case OpCode.Op_1111:
		case OpCode.Op_1112:
		case OpCode.Op_1113:
		case OpCode.Op_1114:
		case OpCode.Op_1115:
			AddBuff();
			break;
        // Unlisted opcodes are played as attacks; LateAttack then picks a skill effect named after
        // the numeric code.
        default:
            Attack();
            break;
        }
    }
    
    /// <summary>
    /// Called once per completed animation or callback. The count is clamped at zero, so a handler
    /// that never raised it, or raised it to 1, can call this once to finish at once: from 0 it
    /// goes to -1 and is reset.
    /// </summary>
    void OnFinish()
    {
        --m_n32FinishCount;
		if (m_n32FinishCount <= 0)
		{
			m_n32FinishCount = 0;
            m_bFinished = true;
            // ReportFinish is deferred to the next tick, so it does not run inside the callback
            // that brought the count to zero.
            GameClient.Instance.NextTick(ReportFinish);

			// Target[0] is read only when a target list exists. A hero HP or card HP action that
			// finishes with no targets raises no guide event.
			if (OP == OpCode.Op_HeroHPVary && Target != null && Target[0] == "def")
			{
				Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.DenfenderHPLost, m_pobjBattleGround.Wrapper);	
			}
			if (OP == OpCode.Op_CardHPVary && Target != null && Target[0].StartsWith("def_"))
			{
				Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.DenfenderHPLost, m_pobjBattleGround.Wrapper);	
			}
			if (OP == OpCode.Op_CardHPVary && Target != null && Target[0].StartsWith("atk_"))
			{
				Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.AttackerCardHPLost, m_pobjBattleGround.Wrapper);	
			}
		}
    }

    /// <summary>
    /// Runs once the action has finished: it releases the card Attack marked as attacking, then
    /// asks the record player for the next action.
    /// </summary>
    void ReportFinish()
    {
        if (m_bFinished)
        {
            if (m_pobjAttackCard != null)
            {
                m_pobjAttackCard.SetInAttack(false);
                m_pobjAttackCard = null;
            }
            m_pobjRecordPlayer.OnActionFinish();
        }
    }
    
	/// <summary>
	/// Without targets, Value is applied to both fighters as a whole and a "FightCardAddActive"
	/// broadcast is sent. With targets, the side of each uuid is chosen by its "atk" prefix. The
	/// work is synchronous, so the action finishes immediately.
	/// </summary>
	void ChangeCardWait()
	{
		if (Target == null)
		{
			m_pobjBattleGround.m_pobjAttacker.ChangeWait(Value);
			m_pobjBattleGround.m_pobjDefender.ChangeWait(Value);
            UISystem.Instance.BroadcastMessage("FightCardAddActive");
		}
		else
		{
			for (int i = 0; i < Target.Count; ++i)
			{
				if (Target[i].StartsWith("atk"))
				{
					m_pobjBattleGround.m_pobjAttacker.GetCard(Target[i]).ChangeWait(Value);
				}
				else
				{
					m_pobjBattleGround.m_pobjDefender.GetCard(Target[i]).ChangeWait(Value);
				}	
			}
		}
		m_n32FinishCount = 1;
		OnFinish();
	}
	
	/// <summary>
	/// The prefix of UUID selects the side and the UI broadcast. The action completes when the
	/// created waiting card invokes its callback, or at once if creation fails.
	/// </summary>
	void CardWaiting()
    {
        Fighter pobjFighter = null;
        if (UUID.StartsWith("atk"))
        {
            UISystem.Instance.BroadcastMessage("FightCardAddActive");
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else
        {
            UISystem.Instance.BroadcastMessage("FightCardClearActive");
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
        m_n32FinishCount = 1;
        // The count of 1 covers the single completion of the new card; on failure OnFinish is
        // called directly to balance it.
        pobjFighter.CreateWaitingCard(UUID, delegate(FightCard card)
            {
                if (card == null)
                {
                    DebugLog.LogError("Error: Create waiting card failed!");
                    OnFinish();
                    return;
                }

                card.SetCallback(OnFinish);
            });
    }
    
	/// <summary>
	/// Places UUID's card in the battle row. If the row is already full and the card has no battle
	/// card yet, the row is first scrolled so the new card lands in the last visible slot.
	/// </summary>
	void CardEnter()
    {
        Fighter pobjFighter = null;
        if (UUID.StartsWith("atk"))
        {
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else
        {
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
        Fighter.Card pobjCard = pobjFighter.GetCard(UUID);
		int nOffset = 0;
		// Example: GetBattleCardMaxShow() returns 5 and 6 cards are in the row, so nOffset = -(6 +
		// 1 - 5) = -2, and the new card at index 6 shows at slot 6 - 2 = 4, the last visible one.
		if (pobjCard.m_pobjBattleCard == null && pobjFighter.m_listBattleCards.Count >= pobjFighter.GetBattleCardMaxShow())
		{
			nOffset = -(pobjFighter.m_listBattleCards.Count + 1 - pobjFighter.GetBattleCardMaxShow());
		}
        // When the fighter's Offset differs from the target offset, the spring's callbacks count
        // down the shared counter and CardEnter runs again on the next tick. It only proceeds to
        // creation once Offset matches; a row below its limit targets offset 0.
        if (nOffset != pobjFighter.Offset)
        {
            m_n32FinishCount = pobjFighter.SpringBattleCard(nOffset, delegate(){ --m_n32FinishCount; 
                    if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(CardEnter);
                });
            return;
        }
        // If the card already had a battle card before this call, the creation callback finishes
        // right away instead of waiting on the card's own callback.
        bool hasReady = false;
        if (pobjCard.m_pobjBattleCard != null)
        {
            hasReady = true;
        }
        m_n32FinishCount = 1;
        pobjFighter.CreateBattleCard(UUID, delegate(FightCard card)
            {
                if (card == null)
                {
                    DebugLog.LogError("Error: Create battle card failed!");
                    OnFinish();
                    return;
                }
                if (hasReady)
                {
                    OnFinish();
                    return;
                }
                card.SetCallback(OnFinish);
            });
    }
	
	/// <summary>
	/// Value 1 tidies the attacker, 2 the defender, 3 both; the count sums the callbacks each
	/// TidyCard call reports. Any other Value, or a total of zero, finishes immediately.
	/// </summary>
	void TidyCard()
	{
		m_n32FinishCount = 0;
		if (Value == 1 || Value == 3)
		{
			m_n32FinishCount += m_pobjBattleGround.m_pobjAttacker.TidyCard(OnFinish);
		}
		if (Value == 2 || Value == 3)
		{
			m_n32FinishCount += m_pobjBattleGround.m_pobjDefender.TidyCard(OnFinish);
		}
		if (m_n32FinishCount <= 0)
		{
			OnFinish();	
		}
	}
	
    /// <summary>
    /// A card registered in a fighter's m_listEmeryCards is resolved to that fighter before the
    /// "atk" prefix is checked, for both the side and the card lookup.
    /// </summary>
    void CardDie()
    {
        Fighter pobjFighter = null;
		if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(UUID))
        {
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
		else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(UUID))
        {
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
        else if (UUID.StartsWith("atk"))
        {
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else
        {
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
		Fighter.Card pobjCard;
		if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(UUID))
        {
			pobjCard = m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards[UUID];
        }
		else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(UUID))
        {
			pobjCard = m_pobjBattleGround.m_pobjDefender.m_listEmeryCards[UUID];
        }
        else
        {
			pobjCard = pobjFighter.GetCard(UUID);
        }
        // Only a fighting card beyond index 0 that lies outside the visible window (idx + Offset
        // not in 0 to maxShow-1) is scrolled first. Other statuses besides Waiting only log a
        // warning and still go on to create the dead card.
        if (pobjCard.m_eStatus == Fighter.Card.Status.Fighting)
        {
            int idx = pobjFighter.GetBattleCardIndex(pobjCard);
            if (idx > 0)
            {
                if (idx + pobjFighter.Offset >= pobjFighter.GetBattleCardMaxShow() || idx + pobjFighter.Offset < 0)
                {
                    // n puts the card in the last visible slot: with maxShow 5 and idx 7, n = -(7
                    // + 1 - 5) = -3 and 7 - 3 = 4. CardDie re-runs after the spring, with the
                    // check repeated.
                    int n = -(idx + 1 - pobjFighter.GetBattleCardMaxShow());
                    m_n32FinishCount = pobjFighter.SpringBattleCard(n, delegate(){ --m_n32FinishCount; 
                            if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(CardDie);
                        });
                    return;
                }
            }
        }
		else if ((pobjCard.m_eStatus == Fighter.Card.Status.Waiting))
		{
			
		}
        else
        {
            DebugLog.LogWarning("Error: Card die in status " + pobjCard.m_eStatus.ToString());
        }

        // One completion is expected, from the dead card's callback or from the failure path.
        m_n32FinishCount = 1;
		// A card held in the attacker's enemy list gets its dead card created on the defender, and
		// a card held by the defender gets its dead card created on the attacker. The holding
		// fighter is passed along in both cases.
		if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(UUID))
        {
			m_pobjBattleGround.m_pobjDefender.CreateDeadCardFromOldDead(m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards[UUID], m_pobjBattleGround.m_pobjAttacker, delegate(FightCard card)
			    {
			        if (card == null)
			        {
			            DebugLog.LogError("Error: Create battle card failed!");
			            OnFinish();
			            return;
			        }
			        card.SetMonochrome(true);
			        card.SetCallback(OnFinish);
			    });
        }
		else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(UUID))
        {
			m_pobjBattleGround.m_pobjAttacker.CreateDeadCardFromOldDead(m_pobjBattleGround.m_pobjDefender.m_listEmeryCards[UUID], m_pobjBattleGround.m_pobjDefender, delegate(FightCard card)
		    {
		        if (card == null)
		        {
		            DebugLog.LogError("Error: Create battle card failed!");
		            OnFinish();
		            return;
		        }
		        card.SetMonochrome(true);
		        card.SetCallback(OnFinish);
		    });
        }
		else
		{
	        pobjFighter.CreateDeadCard(UUID, delegate(FightCard card)
	        {
	            if (card == null)
	            {
	                DebugLog.LogError("Error: Create battle card failed!");
	                OnFinish();
	                return;
	            }
	            card.SetMonochrome(true);
	            card.SetCallback(OnFinish);
	        });
        }
    }
    
    /// <summary>
    /// Like CardDie, this scrolls a fighting card into view first, but it picks the side only by
    /// prefix and removes the card through CardDeadDestory synchronously, with no dead-card
    /// animation.
    /// </summary>
    void CardDieDestroy()
    {	
        Fighter pobjFighter = null;
        if (UUID.StartsWith("atk"))
        {
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else
        {
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
        Fighter.Card pobjCard = pobjFighter.GetCard(UUID);
        if (pobjCard.m_eStatus == Fighter.Card.Status.Fighting)
        {
            int idx = pobjFighter.GetBattleCardIndex(pobjCard);
            if (idx > 0)
            {
                if (idx + pobjFighter.Offset >= pobjFighter.GetBattleCardMaxShow() || idx + pobjFighter.Offset < 0)
                {
                    int n = -(idx + 1 - pobjFighter.GetBattleCardMaxShow());
                    m_n32FinishCount = pobjFighter.SpringBattleCard(n, delegate(){ --m_n32FinishCount; 
                            if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(CardDieDestroy);
                        });
                    return;
                }
            }
        }
        else if ((pobjCard.m_eStatus == Fighter.Card.Status.Waiting))
        {

        }
        else
        {
            DebugLog.LogWarning("Error: Card die in status " + pobjCard.m_eStatus.ToString());
        }
        m_n32FinishCount = 1;
		// The removal is synchronous, so OnFinish follows directly with the count set to 1.
		pobjFighter.CardDeadDestory(UUID);
        OnFinish();
    }
    
    /// <summary>
    /// Prepares the acting card or rune, then plays the hit effects in LateAttack. Scrolling
    /// re-enters Attack, so the side and card lookups are repeated after each spring.
    /// </summary>
    void Attack()
    {
        Fighter pobjFighter = null;
        if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(UUID))
        {
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(UUID))
        {
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
        else if (UUID.StartsWith("atk"))
        {
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else
        {
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
        // Any uuid containing "rune" is treated as a rune. LateAttack runs as the rune effect's
        // callback and resets the counter itself.
        if (UUID.Contains("rune"))
        {
            Fighter.Rune rune = pobjFighter.GetRune(UUID);
            if (rune == null)
            {
                DebugLog.LogError("Error: Rune " + UUID + " not found");
                OnFinish();
                return;
            }
            // The count of 1 is overwritten by LateAttack, which sets the count to 0 and recounts.
            m_n32FinishCount = 1;
            rune.m_pobjFightRune.TakeEffect(LateAttack);
            return;
        }
        Fighter.Card pobjAttack;
        if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(UUID))
        {
            pobjAttack = m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards[UUID];
        }
        else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(UUID))
        {
            pobjAttack = m_pobjBattleGround.m_pobjDefender.m_listEmeryCards[UUID];
        }
        else
        {
            pobjAttack = pobjFighter.GetCard(UUID);
        }
        if (pobjAttack == null)
        {
            DebugLog.LogError("Error: Card " + UUID + " not found");
            OnFinish();
            return;
        }
        // Unlike CardDie, the scroll check here applies at index 0 too.
        if (pobjAttack.m_eStatus == Fighter.Card.Status.Fighting)
        {
            int idx = pobjFighter.GetBattleCardIndex(pobjAttack);
            // An attacker outside the visible window is sprung into the last visible slot (same
            // formula as in CardDie), and Attack runs again afterwards.
            if (idx + pobjFighter.Offset >= pobjFighter.GetBattleCardMaxShow() || idx + pobjFighter.Offset < 0)
            {
                int n = -(idx + 1 - pobjFighter.GetBattleCardMaxShow());
                m_n32FinishCount = pobjFighter.SpringBattleCard(n, delegate(){ --m_n32FinishCount; 
                        if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(Attack);
                    });
                return;
            }
			// Cards held in an enemy list use SetInAttackFromEmey, with false for cards held by
			// the attacker and true for cards held by the defender; own cards use
			// SetInAttack(true).
			if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(UUID))
			{
				pobjAttack.m_pobjBattleCard.SetInAttackFromEmey(false);
			}
			else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(UUID))
			{
				pobjAttack.m_pobjBattleCard.SetInAttackFromEmey(true);
			}
			else
			{
				pobjAttack.m_pobjBattleCard.SetInAttack(true);
			}
            // Remembered so ReportFinish can clear the attacking state after the action ends.
            m_pobjAttackCard = pobjAttack.m_pobjBattleCard;
        }
        else if (pobjAttack.m_eStatus == Fighter.Card.Status.Cemetery)
        {
            DebugLog.Log(" Card " + UUID + " fight from cemetery");
        }
        else
        {
            DebugLog.Log("eeeeeeeeeeeeeeeeeeeeeeeeeeee         11111111111111111111111");
            DebugLog.LogWarning("Error: Card " + UUID + " fight int status " + pobjAttack.m_eStatus.ToString());
            OnFinish();
            return;
        }
		// A card attacking from the cemetery skips the in-attack marking and goes straight to the
		// hit effects.
		LateAttack();

    }
    
    /// <summary>
    /// Resolves the acting side and card again, chooses an effect name, and plays it on every
    /// target. m_n32FinishCount counts the effects it waits for.
    /// </summary>
    void LateAttack()
    {
		Fighter pobjFighter;
		Fighter pobjMyFighter = null;
		if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(UUID))
        {
			pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
		else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(UUID))
        {
			pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
		else if (UUID.StartsWith("atk"))
        {
			pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else
        {
			pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
		// Kept apart because pobjFighter is reassigned per target in the loop below, while the
		// single-target alignment needs the actor's own side.
		pobjMyFighter = pobjFighter;
		
		Fighter.Card pobjCard;
		string szEffect = "fx_attack_weapon";
		if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(UUID))
        {
			pobjCard = m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards[UUID];
        }
		else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(UUID))
        {
			pobjCard = m_pobjBattleGround.m_pobjDefender.m_listEmeryCards[UUID];
        }
        else
        {
			pobjCard = pobjFighter.GetCard(UUID);
        }
        // For Op_Attack the effect is "fx_attack_claw", since the second assignment overrides the
        // first.
        if (OP == OpCode.Op_Attack)
        {
			CardInfo data = Singleton<CardDataBase>.Instance.GetCardForID(pobjCard.Prototype);
            szEffect = "fx_attack_weapon";
			szEffect = "fx_attack_claw";
        }
        else if (OPID == 2 || OPID == 8 || OPID == 21)
        {
			szEffect = "fx_skill_" + OPID + "_red";
        }
        else
        {
			szEffect = "fx_skill_" + OPID;
        }
        // Each effect started below adds one; the total must be known before effects can finish,
        // otherwise OnFinish could see zero too early.
        m_n32FinishCount = 0;
		if (Target != null && Target.Count > 0)
		{
			foreach (string target in Target)
			{
				if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(target))
		        {
		            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
		        }
				else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(target))
		        {
		            pobjFighter = m_pobjBattleGround.m_pobjDefender;
		        }
		        else if (target.StartsWith("atk"))
		        {
		            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
		        }
		        else
		        {
		            pobjFighter = m_pobjBattleGround.m_pobjDefender;
		        }
				// A bare "atk" or "def" target means the hero, so the effect is created on the
				// fighter itself.
				if (target == "atk" || target == "def")
				{
					++m_n32FinishCount;
                    pobjFighter.CreateEffect(szEffect, delegate(Effect effect)
                        {
                            effect.SetCallback(OnFinish);
                        });
				}
				else
				{
					Fighter.Card pobjTarget = pobjFighter.GetCard(target);
					if (pobjTarget == null)
					{
						DebugLog.LogError("Error: Card " + target + " be attacked not found");
						continue;
					}
					if (pobjTarget.m_eStatus == Fighter.Card.Status.Fighting)
					{
						int index = pobjFighter.GetBattleCardIndex(pobjTarget);
						// Only a single target is scrolled; with several targets, each card that
						// is off-screen simply gets no effect.
						if (Target.Count == 1)
						{
							int curPos = index + pobjFighter.Offset;
							int newPos = -1;
							bool doSpring = false;
							// For a plain attack on the opposite side, the target's visible slot
							// should match the attacker's visible slot. A same-side Op_Attack
							// target leaves doSpring false.
							if (OP == OpCode.Op_Attack)
							{
                                if (!((UUID.StartsWith("def") && target.StartsWith("def")) ||
                                    (UUID.StartsWith("atk") && target.StartsWith("atk"))))
                                {
								    newPos = pobjMyFighter.GetBattleCardIndex(pobjCard) + (int)pobjMyFighter.Offset;
                                    if (curPos != newPos) doSpring = true;
                                }
							}
							else
							{
								// For skills, the target is only scrolled when off-screen, and
								// then into the last visible slot.
								newPos = pobjFighter.GetBattleCardMaxShow() - 1;
                                if (curPos > newPos || curPos < 0) doSpring = true;
							}

							if (doSpring)
							{
								// A target at index 0 that would need scrolling is not sprung; the
								// action finishes at once without any hit effect.
								if (index != 0)
								{
									// n is chosen so that index + n = newPos. Example: the
									// attacker shows at slot 2 and the target is at index 5 with
									// Offset -1 (slot 4), so n = 2 - 5 = -3.
									int n = newPos - index;
									m_n32FinishCount = pobjFighter.SpringBattleCard(n, delegate(){ --m_n32FinishCount; 
						            if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(LateAttack);
						        });
									return;
								}
								else
								{
									m_n32FinishCount = 1;
									OnFinish();
									return;
								}
							}
						}
						// An effect is played only on a card inside the visible window. The
						// trigger fires the card's hit reaction, and completion comes from the
						// effect callback.
						if (index + pobjFighter.Offset < pobjFighter.GetBattleCardMaxShow() && index + pobjFighter.Offset >= 0)
						{
                            ++m_n32FinishCount;
                            pobjTarget.m_pobjBattleCard.CreateEffect(szEffect, delegate(Effect effect)
                            {
                                if (effect == null)
                                {
                                    OnFinish();
                                    return;
                                }
                                effect.SetCallback(OnFinish);
                                effect.SetTrigger(delegate()
                                {
                                    pobjTarget.m_pobjBattleCard.SetOnAttack();
                                });
                            });
						}
					}
					else if (pobjTarget.m_eStatus == Fighter.Card.Status.Cemetery)
					{
						// A cemetery target gets a revive-style effect on its fighter only while
						// its dead card object is active in the hierarchy; otherwise nothing is
						// counted.
						if (pobjTarget.m_pobjDeadCard.gameObject.activeInHierarchy)
						{
							++m_n32FinishCount;
							pobjFighter.CreateReviveEffect(szEffect, delegate(Effect effect)
                            { 
                                effect.SetCallback(OnFinish); 
                            });
						}
					}
					else if (pobjTarget.m_eStatus == Fighter.Card.Status.Waiting)
					{
						++m_n32FinishCount;
						pobjTarget.m_pobjWaitingCard.CreateEffect(szEffect, delegate(Effect effect)
                        {
                            effect.SetCallback(OnFinish);
                        });
					}
					else
					{
						DebugLog.LogWarning("Error: Card " + target + " is attacked in status " + pobjTarget.m_eStatus.ToString());
					}
				}
			}
		}
        // When no effect was started (no targets, all skipped or off-screen), the action still
        // finishes through one balanced OnFinish call.
        if (m_n32FinishCount == 0)
        {
            m_n32FinishCount = 1;
            OnFinish();
        }
	}
    
	/// <summary>
	/// Adds (Value 1) or removes (any other Value) the buff whose id is OPID on each target that is
	/// fighting. With no target list, UUID itself is the card.
	/// </summary>
	void AddBuff()
    {
		Fighter pobjFighter = null;
		m_n32FinishCount = 0;
		if (Target != null && Target.Count > 0)
		{
			foreach (string target in Target)
			{
				if (target.StartsWith("atk"))
				{
					pobjFighter = m_pobjBattleGround.m_pobjAttacker;
				}
				else
				{
					pobjFighter = m_pobjBattleGround.m_pobjDefender;
				}
	            Fighter.Card pobjCard = pobjFighter.GetCard(target);
	            if (pobjCard == null || pobjCard.m_eStatus != Fighter.Card.Status.Fighting)
	            {
	                if (pobjCard == null)
	                {
	                    DebugLog.LogError("Error: Add debuff to card not found");
	                    continue;
	                }
	                else
	                {
	                    DebugLog.LogWarning("Error: Add debuff to card not in fighting but in" + pobjCard.m_eStatus);
	                    continue;
	                }
	            }
	            // Only a single target is scrolled into view. A card with no battle-row index (-1)
	            // ends the action at once.
	            if (Target.Count == 1)
	            {
	                int index = pobjFighter.GetBattleCardIndex(pobjCard);
	                if (index == -1)
	                {
	                    m_n32FinishCount = 1;
						OnFinish();
	                    return;
	                }
	                if (index + pobjFighter.Offset >= pobjFighter.GetBattleCardMaxShow() || index + pobjFighter.Offset < 0)
	                {
	                    int n = -(index + 1 - pobjFighter.GetBattleCardMaxShow());
	                    m_n32FinishCount = pobjFighter.SpringBattleCard(n, delegate(){ --m_n32FinishCount; 
	                        if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(AddBuff);});
	                    return;
	                }
	            }
                // Creating a buff waits on its effect. Removing one is synchronous and adds
                // nothing to the count.
                if (Value == 1)
                {
                    ++m_n32FinishCount;
					pobjCard.m_pobjBattleCard.CreateBuff(OPID, delegate(Effect effect) { effect.SetCallback(OnFinish); });
                }
                else
                {
                    pobjCard.m_pobjBattleCard.RemoveBuff(OPID);
                }
			}
		}
		else
		{
			// The no-target path checks status and visibility the same way, except that it has no
			// index -1 case.
			if (UUID.StartsWith("atk"))
			{
				pobjFighter = m_pobjBattleGround.m_pobjAttacker;
			}
			else
			{
				pobjFighter = m_pobjBattleGround.m_pobjDefender;
			}
			Fighter.Card pobjCard = pobjFighter.GetCard(UUID);
			if (pobjCard == null || pobjCard.m_eStatus != Fighter.Card.Status.Fighting)
			{
				if (pobjCard == null)
				{
                    DebugLog.LogError("Error: Add debuff to card not found");	
				}
				else
				{
                    DebugLog.LogWarning("Error: Add debuff to card not in fighting but in" + pobjCard.m_eStatus);	
				}
                m_n32FinishCount = 1;
                OnFinish();
                return;
			}
			int index = pobjFighter.GetBattleCardIndex(pobjCard);
			if (index + pobjFighter.Offset >= pobjFighter.GetBattleCardMaxShow() || index + pobjFighter.Offset < 0)
			{
				int n = -(index + 1 - pobjFighter.GetBattleCardMaxShow());
				m_n32FinishCount = pobjFighter.SpringBattleCard(n, delegate(){ --m_n32FinishCount; 
				        if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(AddBuff);});
				return;
			}
            if (Value == 1)
            {
                ++m_n32FinishCount;
				pobjCard.m_pobjBattleCard.CreateBuff(OPID, delegate(Effect effect) { effect.SetCallback(OnFinish); });
            }
            else
            {
                pobjCard.m_pobjBattleCard.RemoveBuff(OPID);
            }
		}
		// Covers removals and skipped targets, which leave nothing pending.
		if (m_n32FinishCount == 0)
		{
			m_n32FinishCount = 1;
			OnFinish();
		}
	}

	/// <summary>
	/// Applies Value to each target through SetWait, choosing the side by prefix. With no targets
	/// nothing changes, and the action finishes synchronously either way.
	/// </summary>
	public void CardCDVary()
	{
		if (Target == null)
        {
            
        }
        else
        {
            for (int i = 0; i < Target.Count; ++i)
            {
                if (Target[i].StartsWith("atk"))
                {
                    m_pobjBattleGround.m_pobjAttacker.GetCard(Target[i]).SetWait(Value);
                }
                else
                {
                    m_pobjBattleGround.m_pobjDefender.GetCard(Target[i]).SetWait(Value);
                }
            }
        }
        m_n32FinishCount = 1;
        OnFinish();
	}
	
	/// <summary>
	/// Adds Value to the current HP of each fighting target and tweens its HP label. The action
	/// completes when every label tween reports back; the floating number effects are not counted.
	/// </summary>
	void CardHPVary()
	{
		Fighter pobjFighter = null;
		m_n32FinishCount = 0;
		if (Target != null && Target.Count > 0)
		{
			foreach (string target in Target)
			{
				if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(target))
                {
                    pobjFighter = m_pobjBattleGround.m_pobjAttacker;
                }
				else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(target))
                {
                    pobjFighter = m_pobjBattleGround.m_pobjDefender;
                }
                else if (target.StartsWith("atk"))
				{
					pobjFighter = m_pobjBattleGround.m_pobjAttacker;
				}
				else
				{
					pobjFighter = m_pobjBattleGround.m_pobjDefender;
				}
				Fighter.Card pobjCard;
				if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(target))
                {
                    pobjCard = m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards[target];
                }
				else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(target))
                {
                    pobjCard = m_pobjBattleGround.m_pobjDefender.m_listEmeryCards[target];
                }
                else
                {
                    pobjCard = pobjFighter.GetCard(target);
                }
    			if (pobjCard == null || pobjCard.m_eStatus != Fighter.Card.Status.Fighting)
    			{
    				if (pobjCard == null)
    				{
                        DebugLog.LogError("Error: Card HP vary not found");
                        continue;
    				}
    				else
    				{
    					DebugLog.LogWarning("Error: Card HP vary in status " + pobjCard.m_eStatus);
                        continue;
    				}
    			}
    			// The scroll check comes before currHP is changed, so a re-run after the spring
    			// applies Value only once.
    			if (Target.Count == 1)
    			{
    				int idx = pobjFighter.GetBattleCardIndex(pobjCard);
    				if (idx + pobjFighter.Offset >= pobjFighter.GetBattleCardMaxShow() || idx + pobjFighter.Offset < 0)
    				{
    					int n = -(idx + 1 - pobjFighter.GetBattleCardMaxShow());
    					m_n32FinishCount = pobjFighter.SpringBattleCard(n, delegate(){ --m_n32FinishCount; 
    						if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(CardHPVary);});
    					return;
    				}
    			}
                if (Value != 0)
                {
                    // Example: currHP 10 and Value -3 gives 7; the label steps to 7 over 0.3 s and
                    // a damage float shows -3. Card HP is not clamped here, unlike hero HP.
                    pobjCard.currHP += Value;
                        
                    ++m_n32FinishCount;
                    
					pobjCard.m_pobjBattleCard.m_pobjLabelHP.StepTo(pobjCard.currHP, 0.3f, OnFinish);
					if (Value > 0)
					{
						pobjCard.m_pobjBattleCard.CreateEffect("fx_floatnumber_heal", (Effect effect) => {
	                        effect.SendMessage("SetNumber", Value);
	                    });
					}
					else
					{
						pobjCard.m_pobjBattleCard.CreateEffect("fx_floatnumber_damage", (Effect effect) => {
	                        effect.SendMessage("SetNumber", Value);
	                    });
					}
                }
			}
		}
		if (m_n32FinishCount == 0)
		{
			m_n32FinishCount = 1;
			OnFinish();
		}

	}

	/// <summary>
	/// Sets each target's race from Value as a string. The count stays 0, so the single OnFinish
	/// call brings it to -1, which is reset, and the action finishes.
	/// </summary>
	void CardRaceChange()
	{
		Fighter pobjFighter = null;
		m_n32FinishCount = 0;
		if (Target != null && Target.Count > 0)
		{
			foreach (string target in Target)
			{
				if (target.StartsWith("atk"))
				{
					pobjFighter = m_pobjBattleGround.m_pobjAttacker;
				}
				else
				{
					pobjFighter = m_pobjBattleGround.m_pobjDefender;
				}
                Fighter.Card pobjCard = pobjFighter.GetCard(target);

                pobjCard.ChangeCardRace(Value.ToString());
			}
		}
        OnFinish();

	}

	/// <summary>
	/// Adds Value to the HP of the hero of each target's side, clamped at 0. Each target counts one
	/// label tween, so a two-target action waits for two.
	/// </summary>
	void HeroHPVary()
	{
		Fighter pobjFighter = null;
		m_n32FinishCount = 0;
		if (Target != null && Target.Count > 0)
		{
			foreach (string target in Target)
			{
				if (target.StartsWith("atk"))
				{
					pobjFighter = m_pobjBattleGround.m_pobjAttacker;
				}
				else
				{
					pobjFighter = m_pobjBattleGround.m_pobjDefender;
				}
				if (Value != 0)
				{
					pobjFighter.HP += Value;
                        ++m_n32FinishCount;
                        // Example: HP 5 and Value -8 gives -3, which is clamped to 0. The floating
                        // number still shows -8.
                        if (pobjFighter.HP < 0) pobjFighter.HP = 0;
                        pobjFighter.m_pobjLabelHP.StepTo(pobjFighter.HP, 0.3f, OnFinish);
						if (Value > 0)
						{
							pobjFighter.CreateEffect("fx_floatnumber_heal", (Effect effect) => {
		                        effect.SendMessage("SetNumber", Value);
		                    });
						}
						else
						{
							pobjFighter.CreateEffect("fx_floatnumber_damage", (Effect effect) => {
		                        effect.SendMessage("SetNumber", Value);
		                    });
						}
                    
				}
			}
		}
		if (m_n32FinishCount == 0)
		{
			m_n32FinishCount = 1;
			OnFinish();
		}
	}

    /// <summary>
    /// Like CardHPVary but for attack, with the "fx_floatnumber_ATup" float whatever the sign of
    /// Value. The card comes from GetCard on the chosen fighter, not from its enemy list.
    /// </summary>
    void CardATVary()
    {
        Fighter pobjFighter = null;
        m_n32FinishCount = 0;
        if (Target != null && Target.Count > 0)
        {
            foreach (string target in Target)
            {
                if (m_pobjBattleGround.m_pobjAttacker.m_listEmeryCards.ContainsKey(target))
                {
                    pobjFighter = m_pobjBattleGround.m_pobjAttacker;
                }
                else if (m_pobjBattleGround.m_pobjDefender.m_listEmeryCards.ContainsKey(target))
                {
                    pobjFighter = m_pobjBattleGround.m_pobjDefender;
                }
                else if (target.StartsWith("atk"))
                {
                    pobjFighter = m_pobjBattleGround.m_pobjAttacker;
                }
                else
                {
                    pobjFighter = m_pobjBattleGround.m_pobjDefender;
                }
                Fighter.Card pobjCard = pobjFighter.GetCard(target);
                if (pobjCard == null || pobjCard.m_eStatus != Fighter.Card.Status.Fighting)
                {
                    if (pobjCard != null)
                    {
                        DebugLog.LogError("Error: Card AT vary in status " + pobjCard.m_eStatus);
                        continue;
                    }
                    else
                    {
                        DebugLog.LogError("Error: Card AT vary not found");
                    }
                    continue;
                }
                if (Target.Count == 1)
                {
                    int idx = pobjFighter.GetBattleCardIndex(pobjCard);
                    if (idx + pobjFighter.Offset >= pobjFighter.GetBattleCardMaxShow() || idx + pobjFighter.Offset < 0)
                    {
                        int n = -(idx + 1 - pobjFighter.GetBattleCardMaxShow());
                        m_n32FinishCount = pobjFighter.SpringBattleCard(n, delegate(){ --m_n32FinishCount; 
                            if (m_n32FinishCount <= 0) GameClient.Instance.NextTick(CardATVary);});
                        return;
                    }
                }
                if (Value != 0)
                {
                    pobjCard.currATK += Value;

                    ++m_n32FinishCount;

                    pobjCard.m_pobjBattleCard.m_pobjLabelATK.StepTo(pobjCard.currATK, 0.3f, OnFinish);
					// The float number is not counted; only the ATK label tween drives completion.
					pobjCard.m_pobjBattleCard.CreateEffect("fx_floatnumber_ATup", (Effect effect) => {
                        effect.SendMessage("SetNumber", Value);
                    });
                }
            }
        }
        if (m_n32FinishCount == 0)
        {
            m_n32FinishCount = 1;
            OnFinish();
        }
    }

	/// <summary>
	/// Disables the rune named by UUID on the side its prefix selects and finishes at once.
	/// </summary>
	void RuneDisable()
	{
		Fighter pobjFighter = null;
        if (UUID.StartsWith("atk"))
        {
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else
        {
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
        pobjFighter.GetRune(UUID).m_pobjFightRune.Disable();
        m_n32FinishCount = 1;
        OnFinish();
	}
	
	/// <summary>
	/// Each listed uuid is revived. The status check and the card that is moved both use the
	/// listed uuid. The destination depends on the op: hand,
	/// waiting row or battle row.
	/// </summary>
	void CardRevive()
	{
		// Each card that qualifies adds one to the count, and its completion comes from the new
		// card's callback after the spring move.
		m_n32FinishCount = 0;
        Fighter pobjFighter = null;
        foreach (string uuid in Target)
        {
            if (uuid.StartsWith("atk"))
            {
                pobjFighter = m_pobjBattleGround.m_pobjAttacker;
            }
            else
            {
                pobjFighter = m_pobjBattleGround.m_pobjDefender;
            }
            Fighter.Card pobjCard = pobjFighter.GetCard(uuid);
			if (pobjCard == null || pobjCard.m_eStatus != Fighter.Card.Status.Cemetery)
			{
				if (pobjCard == null)
				{
                    UnityEngine.Debug.Log("Card revive not found");
                    continue;
				}
				else
				{
                    DebugLog.LogWarning("Card revive in status " + pobjCard.m_eStatus);
                    continue;
				}
			}
            pobjCard = pobjFighter.GetCard(uuid);
            
            pobjCard.Reset();
            pobjFighter.RemoveDeadCard(pobjCard);
            
            // The status becomes Instock, and a temporary waiting card is sprung from the tomb
            // position back to the spot it was created at.
            if (OP == OpCode.Op_CardRevive)  // revive to hand
            {
                pobjCard.m_eStatus = Fighter.Card.Status.Instock;
                ++m_n32FinishCount;
                pobjFighter.NewWaitingCard(pobjCard, delegate(FightCard card) 
                	{
						card.IsTemp = true; 
                        // The tomb's world position is converted into the card parent's local
                        // space and moved 5 units along z, then used as the start of the spring.
                        Vector3 to = card.From;
                        Vector3 from = card.gameObject.transform.parent.InverseTransformPoint(pobjFighter.m_pobjTomb.position);
                        from.z -= 5;
                        card.From = from;
                        
                        card.SetCallback(OnFinish);
                        card.SpringMoveTo(to);
                	});
            }
            else if (OP == OpCode.Op_CardReviveToWaiting)  // revive to Waiting
            {
                ++m_n32FinishCount;
                pobjFighter.CreateWaitingCard(pobjCard.UUID, delegate(FightCard card)
                    {
						Vector3 from = card.gameObject.transform.parent.InverseTransformPoint(pobjFighter.m_pobjTomb.position);
						from.z -= 5;
                        card.From = from;
                        card.SetCallback(OnFinish);
                        // The last slot of the waiting row: with 3 waiting cards and cellWidth
                        // 100, x = (3 - 1) * 100 = 200.
                        card.SpringMoveTo(new Vector3((pobjFighter.m_listWaitingCards.Count - 1) * pobjFighter.m_pobjWaitingList.cellWidth, 0, -5f));
                    });
            }
            else  // revrive to Battle
            {
                ++m_n32FinishCount;
                pobjFighter.CreateBattleCard(pobjCard.UUID, delegate(FightCard card)
                    {
						Vector3 from = card.gameObject.transform.parent.InverseTransformPoint(pobjFighter.m_pobjTomb.position);
						from.z -= 5;
                        card.From = from;
                        card.SetCallback(OnFinish);
                        // The last battle slot adjusted by the row offset: with 4 cards, Offset -1
                        // and cellWidth 120, x = (4 - 1 - 1) * 120 = 240.
                        card.SpringMoveTo(new Vector3((pobjFighter.m_listBattleCards.Count - 1 + pobjFighter.Offset) * pobjFighter.m_pobjBattleList.cellWidth, 0, -5));
                    });
            }
           
        }
		// No card qualified, so OnFinish brings the count from 0 to -1, resets it, and finishes.
		if (m_n32FinishCount == 0)
		{
			OnFinish();
		}
	}
	
	/// <summary>
	/// Sends a fighting card back to stock: its battle-row slot is emptied and a temporary waiting
	/// card flies from the old battle card to its own start position.
	/// </summary>
	void CardBanish()
	{
		m_n32FinishCount = 0;
		Fighter pobjFighter = null;
		if (UUID.StartsWith("atk"))
		{
			pobjFighter = m_pobjBattleGround.m_pobjAttacker;
		}
		else
		{
			pobjFighter = m_pobjBattleGround.m_pobjDefender;
		}
		Fighter.Card pobjCard = pobjFighter.GetCard(UUID);
		if (pobjCard == null || pobjCard.m_eStatus != Fighter.Card.Status.Fighting)
		{
			if (pobjCard == null)
			{
                UnityEngine.Debug.Log("Card banish not found");
			}
			else
			{
                DebugLog.LogWarning("Card banish in status " + pobjCard.m_eStatus);
			}
			OnFinish();
			return;
		}
        int index = pobjFighter.GetBattleCardIndex(pobjCard);
        // The slot is set to null instead of removed, so the indexes of the other battle cards
        // stay the same.
        pobjFighter.m_listBattleCards[index] = null;
        pobjCard.m_eStatus = Fighter.Card.Status.Instock;
            ++m_n32FinishCount;
            pobjFighter.NewWaitingCard(pobjCard, delegate(FightCard card) 
            	{
					card.IsTemp = true; 
                    Vector3 to = card.From;
                    to.z -= 5;
                    // The start position is read from the old battle card before that object is
                    // destroyed two lines later.
                    Vector3 from = card.gameObject.transform.parent.InverseTransformPoint(pobjCard.m_pobjBattleCard.Trans.position);
                    from.z -= 5;
                    card.From = from;
                    
					// The old battle card's GameObject is destroyed and the reference cleared only
					// after its position has been taken.
					UnityEngine.Object.Destroy(pobjCard.m_pobjBattleCard.gameObject);
					pobjCard.m_pobjBattleCard = null;
                    card.SetCallback(OnFinish);
                    card.SpringMoveTo(to);
            	});
	}
	
	/// <summary>
	/// Moves the card from waiting to hand synchronously, then finishes. The count stays 0, so
	/// OnFinish resets it from -1.
	/// </summary>
	void CardWaitingToHand()
	{
		Fighter pobjFighter = null;
		if (UUID.StartsWith("atk"))
		{
			pobjFighter = m_pobjBattleGround.m_pobjAttacker;
		}
		else
		{
			pobjFighter = m_pobjBattleGround.m_pobjDefender;
		}
        Fighter.Card pobjCard = pobjFighter.GetCard(UUID);
        pobjFighter.CardWaitingToHand(pobjCard.UUID);
        OnFinish();
	}
	
	/// <summary>
	/// Resets the card and creates its battle card, which springs from the hero head position to
	/// the last visible battle slot. The action finishes through the card's callback.
	/// </summary>
	void CardWaitingToEnter()
    {
        Fighter pobjFighter = null;
        if (UUID.StartsWith("atk"))
        {
            pobjFighter = m_pobjBattleGround.m_pobjAttacker;
        }
        else
        {
            pobjFighter = m_pobjBattleGround.m_pobjDefender;
        }
        Fighter.Card pobjCard = pobjFighter.GetCard(UUID);
        pobjCard.Reset();
        
        pobjFighter.CreateBattleCard(pobjCard.UUID, delegate(FightCard card)
			{
				// The head position is converted into the card parent's local space and moved 5
				// units along z, like the tomb start used when reviving.
				Vector3 from = card.gameObject.transform.parent.InverseTransformPoint(pobjFighter.m_pobjHead.position);
				from.z -= 5;
                card.From = from;
                card.SetCallback(OnFinish);
                card.SpringMoveTo(new Vector3((pobjFighter.m_listBattleCards.Count - 1 + pobjFighter.Offset) * pobjFighter.m_pobjBattleList.cellWidth, 0, -5));
			});
    }
	
	/// <summary>
	/// A card from one fighter's tomb enters the opposite fighter's battle row: an "atk" uuid comes
	/// from the attacker's tomb and joins the defender.
	/// </summary>
	void OnCardToBattleFromDemyDead()
	{
		Fighter pobjFighter;
        Fighter pobjTomb;
		if (UUID.StartsWith("atk"))
		{
			pobjFighter = m_pobjBattleGround.m_pobjDefender;
			pobjTomb = m_pobjBattleGround.m_pobjAttacker;
		}
		else
		{
			pobjFighter = m_pobjBattleGround.m_pobjAttacker;
			pobjTomb = m_pobjBattleGround.m_pobjDefender;
		}
		//get emeryTomb card
        Fighter.Card card = pobjTomb.GetCard(UUID);
        
        // Registering the card in the receiving fighter's m_listEmeryCards lets CardDie, Attack,
        // LateAttack and CardHPVary resolve this uuid to that fighter from now on. The guard stops
        // a repeated uuid from being added twice.
        if(!pobjFighter.m_listEmeryCards.ContainsKey(UUID))
            pobjFighter.m_listEmeryCards.Add(UUID,card);
        

		//set status out of tomb
        card.Reset();
        // The card is removed from its original tomb before its battle card is created, so it is
        // no longer listed as dead there.
        pobjTomb.RemoveDeadCard(card);
		// enter enemy
		pobjFighter.CreateBattleCardByEmeyTomb(card, delegate(FightCard fcard)
		    {
				Vector3 from = fcard.gameObject.transform.parent.InverseTransformPoint(pobjTomb.m_pobjTomb.position);
				from.z -= 5;
                fcard.From = from;
                fcard.SetCallback(OnFinish);
                fcard.SpringMoveTo(new Vector3((pobjFighter.m_listBattleCards.Count - 1 + pobjFighter.Offset) * pobjFighter.m_pobjBattleList.cellWidth, 0, -5));
		    });
	}
}
