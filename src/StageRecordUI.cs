/*
 * Lists the strategy records for a stage. Init sends the stage ID and star count to the server,
 * and each entry of the reply's array becomes one record button under the grid, which gets that
 * entry and the star count plus one. A failed reply, like OnReturn, steps the UI backward.
 */
using UnityEngine;
using LitJson;

public class StageRecordUI : MonoBehaviour
{
    public UIGrid m_pobjGrid;

    private GameObject m_pobjButtonPrefab;

    private int m_n32StarCount;

    /// <summary>
    /// Marks the load as pending so the overlay stays up until OnGetStageRecord calls OnLoadOK.
    /// </summary>
    void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
    }

    public void Init(string stageID, int starCount)
    {
        m_n32StarCount = starCount;

        WWWForm form = new WWWForm();

        form.AddField("MapStageDetailId", stageID);
        form.AddField("Star", starCount);

        HttpClient.Instance.Request("mapstage.php?do=GetStrategy", form, new HttpClient.OnResponse(OnGetStageRecord));
    }

    void OnTestLogin()
    {
        m_n32StarCount = 3;

        WWWForm form = new WWWForm();

        form.AddField("MapStageDetailId", 1);
        form.AddField("Star", 3);

        HttpClient.Instance.Request("mapstage.php?do=GetStrategy", form, new HttpClient.OnResponse(OnGetStageRecord));
    }

    void OnGetStageRecord(Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        if (!ret.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        ResourceSystem.Load("GUI/MapStage/Prefabs/ButtonStageRecord", delegate(Object prefab)
        {
            for (int i = 0; i < ret.Data.Count; i++)
            {
                // Each button gets a zero local position and unit scale after it is parented, and
                // Reposition lays out the grid once all buttons are added.
                GameObject temp = Instantiate(prefab) as GameObject;
                temp.transform.parent = m_pobjGrid.transform;
                temp.transform.localPosition = Vector3.zero;
                temp.transform.localScale = Vector3.one;

                ButtonStageRecord btnRecord = temp.GetComponent<ButtonStageRecord>();

                // The record gets the star count plus one, e.g. a starCount of 2 passes 3.
                btnRecord.Init(ret.Data[i], m_n32StarCount+1);
            }

            m_pobjGrid.Reposition();
        }
        );
    }

    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
