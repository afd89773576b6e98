/*
 * Drives one point on the war map. showInfo binds the point to its map entry, taking the id from
 * its object name, then fills the labels, picks the background sprite and adds or removes the fire
 * and pk effects. clickHandle reads that entry and opens one overlay named ActionMenu: a blocked
 * marker, a four-option menu or a three-option menu. The choice depends on who owns the point and
 * whether it links to a point of the player's force. Because every overlay shares that name,
 * opening one destroys another found in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class WarPoint : MonoBehaviour
{
    public UISprite m_pobjBg;
    protected Effect m_pobjFireEffect;
    protected Effect m_pobjPkEffect;
    protected TweenPosition m_pobjTweener;
    public GameObject m_pobjFourMenuPrefab;
    public GameObject m_pobjThreeMenuPrefab;
    /// <summary>
    /// This point's open overlay; while it is set, clicks are ignored. Unity reports a destroyed
    /// object as null, so once the blocked marker destroys itself after 5 seconds the point
    /// responds again.
    /// </summary>
    private GameObject m_pobjMenu;
    public UILabel m_pobjGiftNum;
    public UILabel m_pobjName;
    /// <summary>
    /// Set by showInfo. clickHandle reads force_id and link from it, so showInfo must succeed
    /// first.
    /// </summary>
    private JsonData mapObj;
    private int mapId;

    private void clickHandle(GameObject gameObj)
    {
        if (m_pobjMenu == null)
        {
            // GameObject.Find returns the first active object named ActionMenu in the scene, which
            // closes another point's open overlay.
            UnityEngine.Object.Destroy(GameObject.Find("ActionMenu"));
            // A force-5 point without a pk effect requests the blocked marker, then still goes
            // through the checks below.
            if ((int.Parse(this.mapObj["force_id"].ToString()) == 5) && (m_pobjPkEffect == null))
            {
                this.CreatBan();
            }
            // Stops here if the marker was already assigned by the time the load call returned.
            if (m_pobjMenu)
            {
                return;
            }
            // If any linked point belongs to the player's force, a force-5 point gets the
            // four-option menu and any other point the three-option menu. Otherwise the player's
            // own point gets the three-option menu and every other point gets the blocked marker.
            if (this.isCanActiveAtk(this.mapObj["link"].ToString()))
            {
                if (int.Parse(this.mapObj["force_id"].ToString()) == 5)
                {
                    this.creatFourMenu();
                }
                else
                {
                    this.creatThreeMenu();
                }
            }
            else if (int.Parse(this.mapObj["force_id"].ToString()) == CountryData.Instance.Info.force_id)
            {
                this.creatThreeMenu();
            }
            else
            {
                this.CreatBan();
            }
        }
    }

    /// <summary>
    /// Loads the marker prefab through a callback; a missing prefab only logs a warning. The marker
    /// sits 12 units in front of the point and destroys itself after 5 seconds.
    /// </summary>
    private void CreatBan()
    {
        string nodeStr = "GUI/CountryWar/Prefabs/WarStop";
        DebugLog.Log(nodeStr);
        ResourceSystem.Load(nodeStr, delegate(UnityEngine.Object prefab)
        {
            GameObject menu;
            if (prefab == null)
            {
                DebugLog.LogWarning(nodeStr + " could not found!");
                return;
            }
            menu = UnityEngine.Object.Instantiate(prefab) as GameObject;
            menu.transform.parent = base.gameObject.transform;
            menu.transform.localPosition = new Vector3(0f, 0f, -12f);
            menu.transform.localScale = new Vector3(114f, 114f, 1f);
            menu.name = "ActionMenu";
            this.m_pobjMenu = menu;
            UnityEngine.Object.Destroy(this.m_pobjMenu.gameObject, 5f);
        });
    }

    /// <summary>
    /// Both menu builders place their prefab like the marker, but at scale 1.2, and hand it the map
    /// entry and id.
    /// </summary>
    private void creatFourMenu()
    {
        GameObject menu = UnityEngine.Object.Instantiate(this.m_pobjFourMenuPrefab) as GameObject;
        menu.transform.parent = base.gameObject.transform;
        menu.transform.localPosition = new Vector3(0f, 0f, -12f);
        menu.transform.localScale = (1.2f * Vector3.one);
        menu.name = "ActionMenu";
        this.m_pobjMenu = menu;
        this.m_pobjMenu.GetComponent<CountryFourMenu>().initInfo(this.mapObj, this.mapId);
    }

    private void creatThreeMenu()
    {
        GameObject menu = UnityEngine.Object.Instantiate(this.m_pobjThreeMenuPrefab) as GameObject;
        menu.transform.parent = base.gameObject.transform;
        menu.transform.localPosition = new Vector3(0f, 0f, -12f);
        menu.transform.localScale = (1.2f * Vector3.one);
        menu.name = "ActionMenu";
        this.m_pobjMenu = menu;
        this.m_pobjMenu.GetComponent<CountryThreeMenu>().initInfo(this.mapObj, this.mapId);
    }

    public void CreateEffect(string effectName, Effect.OnEffectCreate cb)
    {
        // The effect is parented to the background's parent at z -90; cb gets null when creation
        // fails.
        Effect.Create(effectName, delegate(Effect effect)
        {
            if (effect == null)
            {
                cb.Invoke(null);
            }
            else
            {
                effect.transform.parent = this.m_pobjBg.transform.parent.transform;
                effect.transform.localPosition = new Vector3(0f, 0f, -90f);
                cb(effect);
            }
        });
    }

    /// <summary>
    /// Returns true when any comma-separated id in linkstr names a map point owned by forceId. For
    /// example, "3,7" with point 7 owned by force 2 and forceId 2 gives true. A missing entry or an
    /// unparsable force_id yields false instead of throwing.
    /// </summary>
    private bool hasLink(string linkstr, int forceId)
    {
        try
        {
            char[] separator = new char[] { ',' };
            string[] ary = linkstr.Split(separator);
            for (int i = 0; i < ary.Length; i++)
            {
                JsonData tmp = CountryData.Instance.Info.map[ary[i]];
                if (int.Parse(tmp["force_id"].ToString()) == forceId)
                {
                    return true;
                }
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Same test as hasLink, against the player's force, but without a catch: an unknown id or bad
    /// force_id throws into clickHandle.
    /// </summary>
    private bool isCanActiveAtk(string linkstr)
    {
        char[] separator = new char[] { ',' };
        string[] ary = linkstr.Split(separator);
        for (int i = 0; i < ary.Length; i++)
        {
            JsonData tmp = CountryData.Instance.Info.map[ary[i]];
            if (int.Parse(tmp["force_id"].ToString()) == CountryData.Instance.Info.force_id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any failure stops the rest of the method silently, leaving the labels, sprite or effects
    /// from earlier calls in place.
    /// </summary>
    public void showInfo(string nameStr)
    {
        try
        {
            // Drops the first nine characters of the name; for example, a nine-character prefix
            // followed by 12 gives id 12. A shorter name throws here.
            string idstr = nameStr.Remove(0, 9);
            this.mapId = int.Parse(idstr);
            this.mapObj = CountryData.Instance.Info.map[idstr];
            UILabel label = this.m_pobjGiftNum.GetComponent<UILabel>();
            label.text = this.mapObj["value"].ToString();
            label = this.m_pobjName.GetComponent<UILabel>();
            label.text = this.mapObj["point_name"].ToString();
            // Forces 1 to 4 use their _0 sprite when ishome is 1 and their _1 sprite otherwise.
            // Force 5 uses a shared sprite, and any other force leaves the sprite unchanged.
            switch (int.Parse(this.mapObj["force_id"].ToString()))
            {
                case 1:
                    if (int.Parse(this.mapObj["ishome"].ToString()) != 1)
                    {
                        this.m_pobjBg.spriteName = "bingyuan_1";
                        break;
                    }
                    this.m_pobjBg.spriteName = "bingyuan_0";
                    break;

                case 2:
                    if (int.Parse(this.mapObj["ishome"].ToString()) != 1)
                    {
                        this.m_pobjBg.spriteName = "senlin_1";
                        break;
                    }
                    this.m_pobjBg.spriteName = "senlin_0";
                    break;

                case 3:
                    if (int.Parse(this.mapObj["ishome"].ToString()) != 1)
                    {
                        this.m_pobjBg.spriteName = "zhaoze_1";
                        break;
                    }
                    this.m_pobjBg.spriteName = "zhaoze_0";
                    break;

                case 4:
                    if (int.Parse(this.mapObj["ishome"].ToString()) != 1)
                    {
                        this.m_pobjBg.spriteName = "huoshan_1";
                        break;
                    }
                    this.m_pobjBg.spriteName = "huoshan_0";
                    break;

                case 5:
                    this.m_pobjBg.spriteName = "country_point_sample";
                    break;
            }
            // True when any of around entries "1" to "4" exceeds 70% of value. For example, value
            // 100 gives a threshold of 70, so an around "2" of 71 triggers it. A missing around
            // subkey throws and ends showInfo.
            if (((this.mapObj["around"] != null) && (this.mapObj["value"] != null)) && ((((int.Parse(this.mapObj["around"]["1"].ToString()) > ((double) (int.Parse(this.mapObj["value"].ToString()) * 0.7))) || (int.Parse(this.mapObj["around"]["2"].ToString()) > ((double) (int.Parse(this.mapObj["value"].ToString()) * 0.7)))) || ((int.Parse(this.mapObj["around"]["3"].ToString()) > ((double) (int.Parse(this.mapObj["value"].ToString()) * 0.7))) || (int.Parse(this.mapObj["around"]["4"].ToString()) > ((double) (int.Parse(this.mapObj["value"].ToString()) * 0.7)))))))
            {
                // Fire shows only on the player's own points; on other points an existing fire
                // effect is destroyed.
                if (this.mapObj["force_id"].ToString() == CountryData.Instance.Info.force_id.ToString())
                {
                    // The check keeps repeated showInfo calls from stacking effects; the field is
                    // filled in the creation callback.
                    if (this.m_pobjFireEffect == null)
                    {
                        this.CreateEffect("fx_country_fire", delegate(Effect effect) {
                            this.m_pobjFireEffect = effect;
                        });
                    }
                }
                else if (this.m_pobjFireEffect != null)
                {
                    UnityEngine.Object.Destroy(this.m_pobjFireEffect.gameObject);
                }
            }
            else if (this.m_pobjFireEffect != null)
            {
                UnityEngine.Object.Destroy(this.m_pobjFireEffect.gameObject);
            }
            // The pk effect appears only on points owned by another force that link to a point of
            // the player's force; every other case destroys an existing one.
            if (CountryData.Instance.Info.force_id != int.Parse(this.mapObj["force_id"].ToString()))
            {
                if ((this.mapObj["link"] != null) && (CountryData.Instance.Info != null))
                {
                    if (this.hasLink(this.mapObj["link"].ToString(), CountryData.Instance.Info.force_id))
                    {
                        if (this.m_pobjPkEffect == null)
                        {
                            this.CreateEffect("fx_country_pk", delegate(Effect effect) {
                                this.m_pobjPkEffect = effect;
                            });
                        }
                    }
                    else if (this.m_pobjPkEffect != null)
                    {
                        UnityEngine.Object.Destroy(this.m_pobjPkEffect.gameObject);
                    }
                }
                else if (this.m_pobjPkEffect != null)
                {
                    UnityEngine.Object.Destroy(this.m_pobjPkEffect.gameObject);
                }
            }
            else if (this.m_pobjPkEffect != null)
            {
                UnityEngine.Object.Destroy(this.m_pobjPkEffect.gameObject);
            }
        }
        catch (Exception)
        {
        }
    }
}
