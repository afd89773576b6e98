/*
 * Represents one boss point on the map. SetData stores its JSON entry, loads its icon and dims it
 * when the boss is dead. The first live point filled while no boss is set becomes
 * SpriteWarModel.BossId, and a click opens the boss view only for that point.
 */
using UnityEngine;

public class SpriteWarPoint : MonoBehaviour {

    public UISprite m_Sprite_Box;
    public UITexture m_Texture_Icon;
    public GameObject m_GameObject_Icon;
    public int idx;
    public LitJson.JsonData Da;
    private bool dead;
    
    /// <summary>
    /// Dead points and points other than the current boss only show a message; only the current
    /// boss opens the boss view.
    /// </summary>
    void OnClickO()
    {
        if(dead)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                {
                    Alpha_MsgBox m = layer.GetComponent<Alpha_MsgBox>();
                    m.Init("SpriteWarBossDead", "dialog_sclose");
                    return;
                });
            return;
        }
        if(SpriteWarModel.Instance.BossId != idx)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", (layer) =>
                {
                    Alpha_MsgBox m = layer.GetComponent<Alpha_MsgBox>();
                    m.Init("SpriteWarBossNodo", "dialog_sclose");
                    return;
                });
            return;
        }
        DebugLog.Log("xxxxxxxxxxxxxxxxxxxxx" + idx);
        UISystem.Instance.CreateLayer("SpriteWar/SpriteWarBossView");
    }

	public void SetData(LitJson.JsonData d)
    {
        Da = d;
        m_Sprite_Box.gameObject.SetActive(false);
		ResourceSystem.Load (Common.GetCardHeadPath (Da ["icon"].ToString ()), asset => 
			{
				m_Texture_Icon.mainTexture = asset as Texture;
			});

        // Live points are drawn at full alpha and dead ones at 0.3; only a live point can claim an
        // empty BossId.
        if (int.Parse(Da["isDead"].ToString()) == 0)
        {
            dead = false;
            m_Texture_Icon.alpha = 1;
            if(SpriteWarModel.Instance.BossId == 0)
            {
                SpriteWarModel.Instance.BossId = idx;
            }
        }
        else
        {
            dead = true;
            m_Texture_Icon.alpha = 0.3f;
        }
    }
}
