/*
 * Shows the update notes screen with a list view and a detail view. OnLoad requests the records
 * and shows the loading indicator. The reply creates one Record cell per entry in the grid and
 * repositions it. Clicking a cell calls ShowContent on the interface that created it, which swaps
 * the list for the detail view. While the detail view is active, Update resizes its label and
 * collider each frame, and OnClickBack returns to the list or leaves the screen.
 */
using System;
using UnityEngine;
using LitJson;

public class Record : MonoBehaviour
{
    public UILabel m_objRecordName;
    private string m_strContent;
    private GameObject m_objInterface;

    /// <summary>
    /// data must contain "Title" and "Content"; the title shown on the label is passed back with
    /// the content when the cell is clicked.
    /// </summary>
    public void Init(JsonData data, GameObject obj)
    {
        m_objInterface = obj;
        m_objRecordName.text = data["Title"].ToString();
        m_strContent = data["Content"].ToString();
    }

    private void OnClickRecord(){
        // Clicks are ignored until Init has supplied the interface.
        if (m_objInterface == null)
        {
            return;
        }
        m_objInterface.GetComponent<UpdateRecordInterface>().ShowContent(m_strContent, m_objRecordName.text);
    }
    
}



public class UpdateRecordInterface : MonoBehaviour
{
    public GameObject m_objRecordPrefab;
    public UIGrid m_objListGrids;
    public GameObject m_objUpdateList;
    public GameObject m_obj;
    public GameObject m_objDetailObj;
    public UILabel m_objDetailContent;
    public UILabel m_objTitle;
    public GameObject m_objContentBackground;

    private void OnLoad(UISystem.LoadOperation op)
    {
        op.bInLoading = true;
        HttpClient.Instance.Request("record.php?do=GetUpdateRecords", null, OnAckGetUpdateRecords);
        UISystem.Instance.ShowLoading(this.gameObject);


        // m_obj is shown for ZH_CN and hidden for EN; any other language leaves it as it was.
        if (GameClient.Instance.m_strLanguage == "ZH_CN")
        {
            m_obj.SetActive(true);
        }
        else if (GameClient.Instance.m_strLanguage == "EN")
        {
            m_obj.SetActive(false);
        }
    }
    private void OnAckGetUpdateRecords(Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (res.NetError || !res.Success)
        {
            // On failure the screen is closed instead of showing an empty list.
            UISystem.Instance.Backward(this.gameObject);
            return;
        }
        if (res.Data["UpdateRecords"].Count > 0)
        {
            for (int i = 0; i < res.Data["UpdateRecords"].Count; i++)
            {
                GameObject recordPrefab = GameObject.Instantiate(m_objRecordPrefab) as GameObject;
                recordPrefab.transform.parent = m_objListGrids.gameObject.transform;
                recordPrefab.transform.localScale = Vector3.one;
                recordPrefab.transform.localPosition = new Vector3(0f, 0f, 0f);
                // Names are zero-padded to three digits ("000", "001", ...), so they stay in order
                // for up to 1000 entries.
                recordPrefab.name = i.ToString("000");
                recordPrefab.GetComponent<Record>().Init(res.Data["UpdateRecords"][i], this.gameObject);

            }
            m_objListGrids.Reposition();

        }
    }

    public void ShowContent(string content,string title)
    {
        m_objUpdateList.SetActive(false);
        m_objDetailObj.SetActive(true);
        // Doubles each CRLF to leave a blank line between paragraphs; "a\r\nb" becomes
        // "a\r\n\r\nb". A lone "\n" is unchanged.
        m_objDetailContent.text = content.Replace("\r\n", "\r\n\r\n");
        m_objTitle.text = title;
    }

    void Update(){
        if (m_objDetailObj.activeSelf)
        {
            // The line width fills the background minus the label's x offset and a 10-unit margin;
            // a scale of 600 and an offset of 40 give 550.
            m_objDetailContent.lineWidth = (int)(m_objContentBackground.transform.localScale.x - m_objDetailContent.gameObject.transform.localPosition.x - 10);
            BoxCollider box = m_objDetailContent.transform.gameObject.GetComponent<BoxCollider>();
            // Sizes the collider to the background width and the text height, both in the label's
            // local units.
            box.size = new Vector3(m_objContentBackground.transform.localScale.x / m_objDetailContent.transform.localScale.x,
                                   m_objDetailContent.relativeSize.y * m_objDetailContent.transform.localScale.y,
                                   box.size.z);
            // A center of half the width and minus half the height makes the collider span right
            // and down from the label's origin.
            box.center = new Vector3(box.size.x / 2,
                                     -box.size.y / 2, box.center.z);
        }
    }

    private void OnClickBack(){
        // Back first leaves the detail view and clears its texts, and only a second press leaves
        // the screen.
        if (m_objDetailObj.activeSelf) { 
            m_objUpdateList.SetActive(true);
            m_objDetailObj.SetActive(false);
            m_objDetailContent.text = string.Empty;
            m_objTitle.text = string.Empty;
        }
        else
        {
            UISystem.Instance.Backward(this.gameObject);
        }

    }
	
}
