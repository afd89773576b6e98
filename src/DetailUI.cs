/*
 * Base for stage detail panels; Init implementations must set m_pobjMapUI, which OnReturn uses to
 * close the stage.
 */
using UnityEngine;

public abstract class DetailUI : MonoBehaviour
{
    protected string m_strStageID;
    protected MapUI m_pobjMapUI;

    public abstract void Init(MapUI pMapUI, string stageID);

    protected void OnReturn()
    {
        m_pobjMapUI.CloseStage();
    }

    public virtual void OnRefresh(UISystem.LoadOperation op)
    { }
}
