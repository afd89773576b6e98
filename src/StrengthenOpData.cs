/*
 * Plain holder for choices made in the strengthen and sell screens: the selected card and rune,
 * lists of instance ids used as materials, and two sets of sort and filter settings. Screens share
 * one instance and read or write its lists directly, so a change made in a picker is seen by the
 * screen that opened it. Init resets every setting to its default and empties the lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StrengthenOpData
{

    public string m_strSelectCard;
    /// <summary>
    /// Material card instance ids; may hold several instances of the same card type.
    /// </summary>
    public List<string> m_strCardMaterial = new List<string>();
    public List<string> m_strCardNeedMaterial = new List<string>();

    public bool m_strCardAI;
    public bool m_strRuneAI;

    public int m_IntCount = 0;

    public string m_strSelectRune;
    public List<string> m_strRuneMaterial = new List<string>();

    public Common.UICardSortType m_eCardSortType;
    public Common.UIStar m_eCardStar;
    public Common.UICardRace m_eCardRace;

    /// <summary>
    /// A second, independent set of the same sort and filter settings, reset to the same defaults
    /// in Init.
    /// </summary>
    public Common.UICardSortType m_eCardMetralSortType;
    public Common.UIStar m_eCardMetralStar;
    public Common.UICardRace m_eCardMetralRace;

    public Common.UIRuneSortType m_eRuneSortType;
    public Common.UIStar m_eRuneStar;
    public Common.UIRuneProperty m_eRuneProperty;

    public Common.UIRuneSortType m_eRuneMetralSortType;
    public Common.UIStar m_eRuneMetralStar;
    public Common.UIRuneProperty m_eRuneMetralProperty;

    /// <summary>
    /// Defaults are newest-acquired ordering, all stars, all races or properties, both flags off
    /// and count 0; then card, rune and create data are cleared.
    /// </summary>
    public void Init()
    {
        m_eCardSortType = Common.UICardSortType.OrderByGetTime;
        m_eCardStar = Common.UIStar.AllStar;
        m_eCardRace = Common.UICardRace.AllRace;
        m_eCardMetralSortType = Common.UICardSortType.OrderByGetTime;
        m_eCardMetralStar = Common.UIStar.AllStar;
        m_eCardMetralRace = Common.UICardRace.AllRace;

        m_eRuneSortType = Common.UIRuneSortType.OrderByGetTime;
        m_eRuneStar = Common.UIStar.AllStar;
        m_eRuneProperty = Common.UIRuneProperty.AllProperty;

        m_eRuneMetralSortType = Common.UIRuneSortType.OrderByGetTime;
        m_eRuneMetralStar = Common.UIStar.AllStar;
        m_eRuneMetralProperty = Common.UIRuneProperty.AllProperty;

        m_strCardAI = m_strRuneAI = false;
        m_IntCount = 0;


        ClearCardData();
        ClearRuneData();
        ClearCreateData();
    }

    public bool FindNeedMaterialCard(string id)
    {
        return m_strCardNeedMaterial.Contains(id);
    }

    public bool FindCard(string id)
    {
        return m_strCardMaterial.Contains(id);
    }

    public bool FindRune(string id)
    {
        return m_strRuneMaterial.Contains(id);
    }

    public void ClearCardData()
    {

        // ClearCardData also empties the needed-material list, while ClearRuneData resets only
        // rune fields.
        m_strSelectCard = null;

        if (m_strCardMaterial.Count > 0)
        {
            m_strCardMaterial.Clear();
        }

        ClearNeedMaterialCardData();
    }

    public void ClearCreateData()
    {
    }


    public void ClearNeedMaterialCardData()
    {
        if (m_strCardNeedMaterial.Count > 0)
        {
            m_strCardNeedMaterial.Clear();
        }
    }

    public void ClearRuneData()
    {


        m_strSelectRune = null;

        if (m_strRuneMaterial.Count > 0)
        {
            m_strRuneMaterial.Clear();
        }
    }
}
