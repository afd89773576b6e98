/*
 * Builds the shop list from server JSON. InitData shows the remaining refresh count and passes the
 * goods object to TestData. TestData destroys the item objects from the last call and instantiates
 * one FieldOfHonorShopItemView per key under the table. setTime and UpdateTime run a one-second
 * countdown in m_n32Time that stops at zero.
 */
using UnityEngine;
using LitJson;

public class FieldOfHonorShopView : MonoBehaviour
{
    public UITable m_UITable;
    public GameObject m_ShopItem;
    public UILabel m_Label_LeftTime;//剩余次数
    GameObject[] ListData;
    int ShopRefreshTimes;
    int m_n32Time;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void InitData(JsonData da)
    {
        if (da["Info"].Contains("LeagueShopRefreshPayNum"))
        {
            // When the paid count is present, the label shows the sum of both counts; 2 free plus
            // 1 paid shows 3.
            m_Label_LeftTime.text = (int.Parse(da["Info"]["ShopRefreshTimes"].ToString()) + int.Parse(da["Info"]["LeagueShopRefreshPayNum"].ToString())).ToString();
        }
        else
        {
            m_Label_LeftTime.text = da["Info"]["ShopRefreshTimes"].ToString();
        }
        TestData(da["Info"]["ShopGoods"]);
    }
    public void setTime(int time)
    {
        if (this.IsInvoking("UpdateTime"))
        {
            this.CancelInvoke("UpdateTime");
        }
        m_n32Time = time;
        if (m_n32Time < 0)
        {
            m_n32Time = 0;
        }
        // Any running repeat is cancelled first, so only one countdown ticks. Ticks start after
        // one second; a value of 0 drops to -1, is clamped back to 0 and stops.
        this.InvokeRepeating("UpdateTime", 1, 1);
    }

    void UpdateTime()
    {
        m_n32Time -= 1;
        if (m_n32Time < 0)
        {
            m_n32Time = 0;
            this.CancelInvoke("UpdateTime");
        }
    }
    void TestData(JsonData d)
    {
        if (ListData != null)
        {
            for (int i = 0; i < ListData.Length; i++)
            {
                ListData[i].gameObject.SetActive(false);
                GameObject.Destroy(ListData[i]);
            }
            ListData = null;
        }
        // One slot per key keeps the array the same size as the objects created below, in the
        // order d.Keys yields them.
        ListData = new GameObject[d.Keys.Count];
        int count = 0;
        foreach (string s in d.Keys)
        {
            GameObject temp_object = GameObject.Instantiate(m_ShopItem) as GameObject;
            temp_object.transform.parent = m_UITable.transform;
            temp_object.GetComponent<FieldOfHonorShopItemView>().Init(d[s]);
            temp_object.transform.parent = m_UITable.transform;
            temp_object.transform.localPosition = Vector3.zero;
            temp_object.transform.localScale = Vector3.one;
            ListData[count] = temp_object;
            count++;
        }
        // repositionNow makes the UITable lay out the new children.
        m_UITable.repositionNow = true;
    }
}
