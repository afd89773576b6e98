using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A card's view on the battle field: one of the prefabs "GUI/Battle/Prefabs/WaitingCard",
/// "BattleCard" and "DeadCard". It shows the card's numbers and moves between positions of its
/// row (local space); every callback given by SetCallback runs when the current move ends, or on
/// the next frame when the card is not moving. Nothing is drawn.
/// </summary>
public class FightCard : MonoBehaviour
{
    public TweenNumber m_pobjLabelHP;
    public TweenNumber m_pobjLabelATK;
    public UILabel m_pobjLabelWait;
    public UILabel m_pobjLabelLevel;
    public UITexture m_pobjImage;
    public UISprite m_pobjFrame;
    public GameObject m_pobjActive;
    public float m_fMoveTime = 0.3f;
    public float m_fHitTime = 0.2f;

    static readonly Color m_colorNormal = new Color(1f, 1f, 1f, 1f);
    static readonly Color m_colorMonochrome = new Color(0.5f, 0.5f, 0.5f, 1f);
    static readonly Color m_colorHit = new Color(1f, 0.3f, 0.3f, 1f);

    Fighter.Card m_pobjCard;
    Vector3 m_vecFrom;
    Vector3 m_vecTo;
    bool m_bFromSet = false;
    bool m_bMoving = false;
    float m_fMoveElapsed = 0f;
    bool m_bTemp = false;
    bool m_bMonochrome = false;
    float m_fHitLeft = 0f;
    List<Callback> m_listCallbacks = new List<Callback>();
    Dictionary<int, Effect> m_dictBuffs = new Dictionary<int, Effect>();

    public Transform Trans
    {
        get { return transform; }
    }

    /// <summary>
    /// Where the current (or last) move started. Setting it puts the card there at once.
    /// </summary>
    public Vector3 From
    {
        get { return m_vecFrom; }
        set
        {
            m_vecFrom = value;
            m_bFromSet = true;
            transform.localPosition = value;
        }
    }

    /// <summary>
    /// Moves the card to the position: from From when it was set, otherwise the card appears there
    /// and plays its move time in place.
    /// </summary>
    public Vector3 To
    {
        set
        {
            if (!m_bFromSet)
            {
                transform.localPosition = value;
            }
            BeginMove(value);
        }
    }

    /// <summary>
    /// A temporary view removes itself when its move ends.
    /// </summary>
    public bool IsTemp
    {
        get { return m_bTemp; }
        set { m_bTemp = value; }
    }

    public void Init(Fighter.Card card)
    {
        m_pobjCard = card;
        m_pobjLabelHP.SetMax(card.HP);
        m_pobjLabelHP.SetCurrent(card.currHP);
        m_pobjLabelATK.SetMax(card.ATK);
        m_pobjLabelATK.SetCurrent(card.currATK);
        if (m_pobjLabelLevel != null)
        {
            m_pobjLabelLevel.text = card.Level.ToString();
        }
        CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(card.Prototype);
        if (info != null && m_pobjFrame != null)
        {
            m_pobjFrame.spriteName = CardDataBase.GetCardFrameMiddle(info.Race, card.Evolution > 0);
        }
        ResourceSystem.Load(Common.GetCardHeadPath(card.Prototype), delegate(UnityEngine.Object asset)
        {
            if (m_pobjImage != null)
            {
                m_pobjImage.mainTexture = asset as Texture;
            }
        });
        ShowActive(false);
        ChangeWait();
        ApplyColor();
    }

    public void SetCallback(Callback cb)
    {
        if (cb != null)
        {
            m_listCallbacks.Add(cb);
        }
    }

    public void SpringMove(Vector3 delta)
    {
        BeginMove(transform.localPosition + delta);
    }

    public void SpringMoveTo(Vector3 pos)
    {
        BeginMove(pos);
    }

    public void ChangeWait()
    {
        if (m_pobjCard != null && m_pobjLabelWait != null)
        {
            m_pobjLabelWait.text = m_pobjCard.currWait.ToString();
        }
    }

    public void ChangeCardRace(string race)
    {
        if (m_pobjFrame != null)
        {
            m_pobjFrame.spriteName = CardDataBase.GetCardFrameMiddle(race, m_pobjCard != null && m_pobjCard.Evolution > 0);
        }
    }

    public void SetMonochrome(bool monochrome)
    {
        m_bMonochrome = monochrome;
        ApplyColor();
    }

    /// <summary>
    /// The attack pose: the card stands out (scaled up) until the action resets it.
    /// </summary>
    public void SetInAttack(bool inAttack)
    {
        transform.localScale = inAttack ? new Vector3(1.2f, 1.2f, 1f) : Vector3.one;
    }

    /// <summary>
    /// The attack pose of a card taken from the other side (fromEnemy: which side's list holds
    /// it); the plain pose, as there is no direction to show.
    /// </summary>
    public void SetInAttackFromEmey(bool fromEnemy)
    {
        SetInAttack(true);
    }

    /// <summary>
    /// The card is hit: it flashes for m_fHitTime.
    /// </summary>
    public void SetOnAttack()
    {
        m_fHitLeft = m_fHitTime;
        ApplyColor();
    }

    public void CreateEffect(string effectName, Effect.OnEffectCreate cb)
    {
        Effect.Create(effectName, delegate(Effect effect)
        {
            if (this != null)
            {
                effect.transform.parent = transform;
                effect.transform.localPosition = new Vector3(0, 0, -10);
            }
            cb(effect);
        });
    }

    /// <summary>
    /// Plays the buff's effect ("fx_buff_" + id), which stays on the card as its marker until
    /// RemoveBuff. A buff given again replaces its marker.
    /// </summary>
    public void CreateBuff(int buffId, Effect.OnEffectCreate cb)
    {
        RemoveBuff(buffId);
        Effect.Create("fx_buff_" + buffId, delegate(Effect effect)
        {
            effect.m_bDestroyOnEnd = false;
            if (this != null)
            {
                effect.transform.parent = transform;
                effect.transform.localPosition = new Vector3(0, 0, -10);
                m_dictBuffs[buffId] = effect;
            }
            cb(effect);
        });
    }

    public void RemoveBuff(int buffId)
    {
        Effect effect;
        if (m_dictBuffs.TryGetValue(buffId, out effect))
        {
            m_dictBuffs.Remove(buffId);
            if (effect != null)
            {
                Destroy(effect.gameObject);
            }
        }
    }

    /// <summary>
    /// Broadcast when the attacker's turn to place cards comes: an attacker's waiting card that can
    /// be played shows its highlight.
    /// </summary>
    void FightCardAddActive()
    {
        ShowActive(IsPlayableWaitingCard());
    }

    void FightCardClearActive()
    {
        ShowActive(false);
    }

    /// <summary>
    /// A tap while the battle waits for the player's cards: a playable waiting card is placed in
    /// the battle row, a card placed this way is taken back.
    /// </summary>
    void OnClick()
    {
        if (m_pobjCard == null || m_pobjCard.m_pobjOwner == null)
        {
            return;
        }
        Fighter owner = m_pobjCard.m_pobjOwner;
        if (!owner.m_pobjBattleGround.IsWaitingManualControl)
        {
            return;
        }
        if (IsPlayableWaitingCard() && m_pobjCard.m_pobjBattleCard == null)
        {
            owner.CreateLocalBattleCard(m_pobjCard.UUID, delegate(FightCard card) { });
        }
        else if (this == m_pobjCard.m_pobjBattleCard && m_pobjCard.m_eStatus == Fighter.Card.Status.Waiting)
        {
            owner.RemoveLocalBattleCard(m_pobjCard.UUID, delegate(FightCard card) { });
        }
    }

    bool IsPlayableWaitingCard()
    {
        return m_pobjCard != null && this == m_pobjCard.m_pobjWaitingCard && m_pobjCard.IsActive
            && m_pobjCard.m_pobjOwner != null && m_pobjCard.m_pobjOwner.m_bIsAttacker;
    }

    void ShowActive(bool show)
    {
        if (m_pobjActive != null)
        {
            m_pobjActive.SetActive(show);
        }
    }

    void ApplyColor()
    {
        Color color = m_fHitLeft > 0f ? m_colorHit : (m_bMonochrome ? m_colorMonochrome : m_colorNormal);
        if (m_pobjImage != null)
        {
            m_pobjImage.color = color;
        }
        if (m_pobjFrame != null)
        {
            m_pobjFrame.color = color;
        }
    }

    void BeginMove(Vector3 target)
    {
        m_vecFrom = transform.localPosition;
        m_vecTo = target;
        m_fMoveElapsed = 0f;
        m_bMoving = true;
    }

    void Update()
    {
        if (m_fHitLeft > 0f)
        {
            m_fHitLeft -= Time.deltaTime;
            if (m_fHitLeft <= 0f)
            {
                ApplyColor();
            }
        }
        if (m_bMoving)
        {
            m_fMoveElapsed += Time.deltaTime;
            float t = m_fMoveTime > 0f ? Mathf.Clamp01(m_fMoveElapsed / m_fMoveTime) : 1f;
            transform.localPosition = m_vecFrom + (m_vecTo - m_vecFrom) * t;
            if (t < 1f)
            {
                return;
            }
            m_bMoving = false;
            FireCallbacks();
            if (m_bTemp)
            {
                Destroy(gameObject);
            }
        }
        else if (m_listCallbacks.Count > 0)
        {
            FireCallbacks();
        }
    }

    void FireCallbacks()
    {
        List<Callback> callbacks = new List<Callback>(m_listCallbacks);
        m_listCallbacks.Clear();
        foreach (Callback cb in callbacks)
        {
            cb();
        }
    }
}
