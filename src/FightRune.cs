using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rune slot of a fighter (Fighter.m_szobjRunes). A slot stays hidden until a rune is bound to
/// it. TakeEffect plays the rune's activation for m_fEffectTime (frame time) and then calls back;
/// Disable greys the rune out once it can no longer fire.
/// </summary>
public class FightRune : MonoBehaviour
{
    public UITexture m_pobjImage;
    public UILabel m_pobjLabelLevel;
    public float m_fEffectTime = 0.5f;

    static readonly Color m_colorNormal = new Color(1f, 1f, 1f, 1f);
    static readonly Color m_colorDisabled = new Color(0.5f, 0.5f, 0.5f, 1f);

    Fighter.Rune m_pobjRune;
    bool m_bDisabled = false;
    float m_fEffectLeft = 0f;
    List<Callback> m_listDone = new List<Callback>();

    void Awake()
    {
        if (m_pobjRune == null)
        {
            gameObject.SetActive(false);
        }
    }

    public void Init(Fighter.Rune rune)
    {
        m_pobjRune = rune;
        m_bDisabled = false;
        gameObject.SetActive(true);
        if (m_pobjLabelLevel != null)
        {
            m_pobjLabelLevel.text = rune.Level.ToString();
        }
        ResourceSystem.Load(Common.GetRuneIconPath(rune.ProtoType), delegate(UnityEngine.Object asset)
        {
            if (m_pobjImage != null)
            {
                m_pobjImage.mainTexture = asset as Texture;
            }
        });
        ApplyColor();
    }

    public void TakeEffect(Callback done)
    {
        m_fEffectLeft = m_fEffectTime;
        transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        if (done != null)
        {
            m_listDone.Add(done);
        }
    }

    public void Disable()
    {
        m_bDisabled = true;
        ApplyColor();
    }

    void ApplyColor()
    {
        if (m_pobjImage != null)
        {
            m_pobjImage.color = m_bDisabled ? m_colorDisabled : m_colorNormal;
        }
    }

    void Update()
    {
        if (m_listDone.Count == 0)
        {
            return;
        }
        m_fEffectLeft -= Time.deltaTime;
        if (m_fEffectLeft > 0f)
        {
            return;
        }
        transform.localScale = Vector3.one;
        List<Callback> done = new List<Callback>(m_listDone);
        m_listDone.Clear();
        foreach (Callback cb in done)
        {
            cb();
        }
    }
}
