/*
 * Two MonoBehaviours make up a card-exchange screen. CardCreateExchangeView owns the page labels
 * and an embedded CardCreateExchangeSmallView. Each of its four exchange handlers stores a type
 * code and passes it to the small view's Init. The small view turns a slider position into a count
 * whose total is a multiple of m_needNum, and shows that count and an info line. On confirm it
 * posts Type and Num to the exchange URL. A successful reply hides the panel, shows a bonus keyed
 * by type and count, and requests fresh user info.
 */
using UnityEngine;

public class CardCreateExchangeSmallView : MonoBehaviour
{
    public UILabel m_Label1;
    public UILabel m_Label2;
    public UILabel m_Label3;
    public UILabel m_Label4;
    public UILabel m_Label5;

    public UILabel m_LabelInfo1;
    public UILabel m_LabelInfo2;
    public UILabel m_LabelInfo3;

    public UILabel m_LabelNum1;
    public UILabel m_LabelNum2;
    public UILabel m_LabelNum3;

    public UISlider slider;

    int max = 0;
    int min = 0;
    int current = 0;
    int m_needNum = 0;

    int m_type = 0;

    void Start()
    {

    }


    void Update()
    {
    }

    public void Init(int type)
    {
    }

    private void Awake()
    {
        // Awake runs before Start, so the labels are already empty on the first frame the panel is
        // drawn.
        OnDefauleView();
    }

    private void OnDefauleView()
    {
        m_Label1.text = m_Label2.text = m_Label3.text = m_Label4.text = m_Label5.text = string.Empty;
        m_LabelInfo1.text = m_LabelInfo2.text = m_LabelInfo3.text = string.Empty;
        m_LabelNum1.text = m_LabelNum2.text = m_LabelNum3.text = string.Empty;
    }

    private void OnCreateCardRefresh()
    {
    }

    void OnCancel()
    {
        gameObject.SetActive(false);
    }


    void OnOk()
    {
        // A zero count sends no request and just closes the panel, the same as cancelling.
        if (current == 0)
        {
            OnCancel();
            return;
        }
        // The loading overlay stays on this object until OnOkResult calls OnLoadOK, which it does
        // whether or not the request succeeded.
        UISystem.Instance.ShowLoading(gameObject);
        WWWForm form = new WWWForm();
        // The server gets m_type - 1 as the type and the total amount as Num. For example, m_type
        // 3, current 4 and m_needNum 10 send Type 2 and Num 40.
        form.AddField("Type", m_type - 1);
        form.AddField("Num", current * m_needNum);
        HttpClient.Instance.Request(Url.CREATECARD_EXCHANGE, form, OnOkResult);
    }


    void OnOkResult(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.Success)
        {
            OnCancel();

            // The bonus key joins type and count, so type 3 with count 4 gives
            // "CreateCardExchange_3_4".
            string str = "CreateCardExchange_" + m_type.ToString() + "_" + current.ToString();
            BonusShow.AddBonus(str);
            BonusShow.Show(null);
            UserData.Instance.RequestUserInfo();
        }
    }
    void OnGetUserInfo(Response ret)
    {
        if (ret.Success)
        {
            OnCreateCardRefresh();
        }
    }

    void OnSliderChange()
    {
        // The slider value (0 to 1) is mapped linearly into [min, max] and truncated. With min 0,
        // max 95 and value 0.5, this gives 47.
        int refCurrent = (int)((max - min) * slider.sliderValue) + min;

        if (refCurrent >= max) refCurrent = max;

        // The value is rounded down to a multiple of m_needNum and then divided into a count: 47
        // with m_needNum 10 becomes 40, so current is 4.
        current = GetCloseNum(refCurrent) / m_needNum;
        m_LabelNum3.text = current.ToString();
        // The position of each entry in this array decides which slot of the localized template it
        // fills.
        string[] str = { (current * m_needNum).ToString(), (m_type - 1).ToString(), m_type.ToString(), m_needNum.ToString(), (m_type - 1).ToString(), m_type.ToString() };
        m_LabelInfo1.text = Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("CreateCardExchangeInfo1"), str);
    }

    /// <summary>
    /// For positive m, this returns the largest multiple of m_needNum not above m, stepping down
    /// one at a time. For example, 47 with 10 returns 40, and 7 with 10 returns 0.
    /// </summary>
    int GetCloseNum(int m)
    {
        if (m == 0) return 0;
        if (m % m_needNum == 0) return m;
        for (int i = 1; i <= m_needNum; i++)
        {
            if ((m - i) % m_needNum == 0) return m - i;
        }
        return 0;
    }
}


public class CardCreateExchangeView : MonoBehaviour
{
    public CardCreateExchangeSmallView smallView;

    public UILabel m_Label1;
    public UILabel m_Label2;
    public UILabel m_Label3;
    public UILabel m_Label4;
    public UILabel m_Label5;

    int exchangeType;

    void Start()
    {

    }


    void Update()
    {
    }

    private void Awake()
    {
        OnDefauleView();
    }

    private void OnDefauleView()
    {
        m_Label1.text = m_Label2.text = m_Label3.text = m_Label4.text = m_Label5.text = string.Empty;
        
        // The small view starts hidden. Init calls this again, so re-opening the page also hides a
        // small view left open.
        smallView.gameObject.SetActive(false);
    }


    void OnGetUserInfo(Response ret)
    {
        if (ret.Success)
        {
            OnCreateCardRefresh();
        }
    }

    public void Init()
    {
        // The type is reset to 0 here and only becomes nonzero when one of the OnExchange handlers
        // runs.
        exchangeType = 0;
        OnDefauleView();
        OnCreateCardRefresh();
    }

    private void OnCreateCardRefresh()
    {
    }

    void OnClickBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }

    void OnShowSmallView()
    {
        smallView.Init(exchangeType);
    }


    void OnExchange1()
    {
        // The four exchange buttons map to codes 2 to 5, which are handed to the small view's
        // Init.
        exchangeType = 2;
        OnShowSmallView();
    }

    void OnExchange2()
    {
        exchangeType = 3;
        OnShowSmallView();
    }

    void OnExchange3()
    {
        exchangeType = 4;
        OnShowSmallView();
    }

    void OnExchange4()
    {
        exchangeType = 5;
        OnShowSmallView();
    }

}
