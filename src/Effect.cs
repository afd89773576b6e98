using UnityEngine;

/// <summary>
/// One visual effect: an attack or skill hit, a float number, a buff marker, a map marker. Create
/// instantiates the prefab "Effects/" + name; a name without a prefab gets a bare object, so a
/// missing effect still runs its time and reports. Nothing is drawn: the effect calls its trigger
/// at m_fTriggerTime (the moment of impact) and its callback at m_fDuration, in frame time, and
/// then removes itself unless its owner keeps it.
/// </summary>
public class Effect : MonoBehaviour
{
    public delegate void OnEffectCreate(Effect effect);

    const string m_cstrPathPrefix = "Effects/";

    public float m_fDuration = 0.6f;
    public float m_fTriggerTime = 0.3f;
    /// <summary>
    /// A looping effect runs until its owner destroys it: it never ends and never calls back.
    /// </summary>
    public bool m_bLoop = false;
    /// <summary>
    /// Cleared by owners that keep the effect once it has played (buff markers).
    /// </summary>
    public bool m_bDestroyOnEnd = true;
    public UILabel m_pobjLabelNumber;

    Callback m_pfuncCallback;
    Callback m_pfuncTrigger;
    float m_fElapsed = 0f;
    bool m_bTriggered = false;
    bool m_bEnded = false;

    /// <summary>
    /// cb runs once the effect object exists; it is never handed null.
    /// </summary>
    public static void Create(string effectName, OnEffectCreate cb)
    {
        ResourceSystem.Load(m_cstrPathPrefix + effectName, delegate(UnityEngine.Object asset)
        {
            GameObject obj = null;
            if (asset is GameObject)
            {
                obj = UnityEngine.Object.Instantiate(asset) as GameObject;
            }
            if (obj == null)
            {
                obj = new GameObject();
            }
            obj.name = effectName;
            Effect effect = obj.GetComponent<Effect>();
            if (effect == null)
            {
                effect = obj.AddComponent<Effect>();
            }
            if (cb != null)
            {
                cb(effect);
            }
        });
    }

    /// <summary>
    /// Called at the end of the effect. Set after the end (a kept effect), it runs on the next
    /// frame.
    /// </summary>
    public void SetCallback(Callback cb)
    {
        if (m_bEnded)
        {
            GameClient.Instance.NextTick(cb);
            return;
        }
        m_pfuncCallback = cb;
    }

    public void SetTrigger(Callback cb)
    {
        m_pfuncTrigger = cb;
    }

    /// <summary>
    /// The float number effects show the change with its sign, e.g. "+120" or "-80".
    /// </summary>
    void SetNumber(int number)
    {
        if (m_pobjLabelNumber != null)
        {
            m_pobjLabelNumber.text = number > 0 ? "+" + number : number.ToString();
        }
    }

    void Update()
    {
        if (m_bEnded)
        {
            return;
        }
        m_fElapsed += Time.deltaTime;
        if (!m_bTriggered && (m_fElapsed >= m_fTriggerTime || (!m_bLoop && m_fElapsed >= m_fDuration)))
        {
            m_bTriggered = true;
            if (m_pfuncTrigger != null)
            {
                m_pfuncTrigger();
            }
        }
        if (m_bLoop || m_fElapsed < m_fDuration)
        {
            return;
        }
        m_bEnded = true;
        if (m_pfuncCallback != null)
        {
            Callback cb = m_pfuncCallback;
            m_pfuncCallback = null;
            cb();
        }
        if (m_bDestroyOnEnd)
        {
            Destroy(gameObject);
        }
    }
}
