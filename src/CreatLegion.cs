/*
 * Runs a Unity panel for creating a legion. OnEnable asks the server which country is barred and
 * keeps it in cantjoin. The country buttons check against that value, set typeCountry and show the
 * matching frame. On submit, onCreatLegionFun masks a copy of the name through regexes,
 * single-character replacements and the sensitive filter, then checks the description. It rejects
 * the input with a message box, or asks for confirmation through CreatLegionFun. That method posts
 * the form, and OnAckCreate clears the loading icon, subtracts the cost from local cash and
 * notifies LegionTabControl.
 */
using UnityEngine; 
using System; 
using System.Text.RegularExpressions;
 
public class CreatLegion : MonoBehaviour 
{ 
	public GameObject m_objLegionNameTxt;
	public GameObject m_objLegionMesTxt;
	private GameObject m_objShenLinBtn;
    private string keyboardText = string.Empty;     // 输入键盘的值
    private bool ifShowKeyboard = true;             // 判断显示虚拟键盘的标志
    /// <summary>
    /// Country id sent as Force: 1 to 4 once a country button is accepted, and 0 until then.
    /// </summary>
    private int typeCountry = 0;
    public GameObject bingyuanfarme;
    public GameObject senlinfarme;
    public GameObject huoshanfarme;
    public GameObject zhaozefarme;
    /// <summary>
    /// Country id the server reports as barred. At the default 0 no button matches it, so every
    /// country can be chosen.
    /// </summary>
    private int cantjoin = 0;
    public UILabel namelab;
    private GameObject m_objTabs;
    public UIInput m_pobjInput = null;
    public UIInput m_pobjInput2 = null;
    public GameObject tabach;

	// Use this for initialization
	void Start () 
    {
        // This overwrites any value set in the Inspector, and Find returns null if no active
        // object has that name.
        tabach = GameObject.Find("LeftAnchormain");

        // The six-character limit applies only under ZH_CN and only when an input is assigned.
        // Other languages keep the Inspector limit.
        if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "ZH_CN" && m_pobjInput != null)
        {
            m_pobjInput.maxChars = 6;
        }
         
	}

    public void Init(GameObject obj)
    {
        // m_objTabs is the panel handed to ShowLoading and OnLoadOK. Init must run before a create
        // request, or both get null.
        m_objTabs = obj;
    }
	 
	// Update is called once per frame
	void Update () 
	{
    }

    public UIAnchor[] anchors;

	void OnEnable()
	{
        // 获取指定成员能否加入某个国是否加入失败的消息

        HttpClient.Instance.Request("legion.php?do=GetSetting", null, delegate(Response res)
        {
            // On a network error or failure, cantjoin keeps its previous value, which is 0 on
            // first open. OnEnable runs on each enable, so the value is refetched every time the
            // panel opens.
            if (res.NetError || !res.Success)
            {
                return;
            }

            // int.Parse throws on a non-integer value before cantjoin is assigned.
            this.cantjoin = int.Parse(res.Data["shuftForce"].ToString());
            return;
        });
	}

    /// <summary>
    /// These static delegates are shared by every instance. Each is overwritten just before the
    /// CreateMessageBox call that uses it.
    /// </summary>
    private static UISystem.OnLayerCreate _onCreateRespond       = null;
    private static UISystem.OnLayerCreate _onCreateRespond3      = null;
    private static UISystem.OnLayerCreate _onCreateRespond5      = null;

    void onCreatLegionFun()
    {


        // The name is read from the label's text, and this masked copy is used only to decide
        // whether to reject it.
        UILabel legionName = m_objLegionNameTxt.GetComponent<UILabel>();//军团名字
        string legionNamestr = legionName.text;
        legionNamestr = legionNamestr.Replace("<br>", string.Empty);
        legionNamestr = legionNamestr.Replace("<br/>", string.Empty);
        // Newlines become "<br>", and the later "<" and ">" replacements turn that into '*'. So
        // "ab\ncd" becomes "ab<br>cd", then "ab*br*cd", and is rejected.
        legionNamestr = legionNamestr.Replace("\n", "<br>");

        //加敏感字屏蔽 过滤乱码字符 只拦截 显示*
        //将用户输入值转换为小写 所有屏蔽值小写比较
        legionNamestr = legionNamestr.ToLower();
        //繁体 抵挡齐
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en1, "*");
        //中间只有一个符号 及衍生
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en2, "*");
        //英文
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en3, "*");
        //片假名/ 片仮名
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en4, "*");
        //俄文
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en5, "*");
        //韩文 紧跟的特殊字符
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en6, "*");
        //韩文
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en7, "*");
        //汉字+常用的[特殊/] 和[A几]
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en8, "*", RegexOptions.IgnoreCase);
        //英文符号
        legionNamestr = System.Text.RegularExpressions.Regex.Replace(legionNamestr, ChatRex.reg_en9, "*", RegexOptions.IgnoreCase);
        //单个符号
        legionNamestr = legionNamestr.Replace("…", "*");
		// Every character in this run is turned into '*'. Since any '*' rejects the name below,
		// each of them, like a '*' the user types, is in effect forbidden.
		legionNamestr = legionNamestr.Replace("%", "*");
		legionNamestr = legionNamestr.Replace("￥", "*");
		legionNamestr = legionNamestr.Replace("#", "*");
		legionNamestr = legionNamestr.Replace("@", "*");
		legionNamestr = legionNamestr.Replace("（", "*");
		legionNamestr = legionNamestr.Replace("）", "*");
		legionNamestr = legionNamestr.Replace("—", "*");
		legionNamestr = legionNamestr.Replace("+", "*");
		legionNamestr = legionNamestr.Replace("=", "*");
		legionNamestr = legionNamestr.Replace("-", "*");
		legionNamestr = legionNamestr.Replace("^", "*");
		legionNamestr = legionNamestr.Replace(".", "*");
		legionNamestr = legionNamestr.Replace(",", "*");
		legionNamestr = legionNamestr.Replace("。", "*");
		legionNamestr = legionNamestr.Replace("，", "*");
		legionNamestr = legionNamestr.Replace("；", "*");
		legionNamestr = legionNamestr.Replace("‘", "*");
		legionNamestr = legionNamestr.Replace("：", "*");
		legionNamestr = legionNamestr.Replace("“", "*");
		legionNamestr = legionNamestr.Replace("”", "*");
		legionNamestr = legionNamestr.Replace("、", "*");
		legionNamestr = legionNamestr.Replace("{", "*");
		legionNamestr = legionNamestr.Replace("}", "*");
		legionNamestr = legionNamestr.Replace("<", "*");
		legionNamestr = legionNamestr.Replace(">", "*");
		legionNamestr = legionNamestr.Replace("?", "*");
		legionNamestr = legionNamestr.Replace("!", "*");
		legionNamestr = legionNamestr.Replace("！", "*");
		legionNamestr = legionNamestr.Replace("|", "*");
		legionNamestr = legionNamestr.Replace("'", "*");
		legionNamestr = legionNamestr.Replace("/", "*");
		legionNamestr = legionNamestr.Replace("$", "*");
		legionNamestr = legionNamestr.Replace("€", "*");
		legionNamestr = legionNamestr.Replace("W", "*");
		legionNamestr = legionNamestr.Replace("÷", "*");
		legionNamestr = legionNamestr.Replace("×", "*");
		legionNamestr = legionNamestr.Replace("®", "*");
		legionNamestr = legionNamestr.Replace("©", "*");
		legionNamestr = legionNamestr.Replace("√", "*");
		legionNamestr = legionNamestr.Replace("℅", "*");
		legionNamestr = legionNamestr.Replace("¶", "*");
		legionNamestr = legionNamestr.Replace("∆", "*");
		legionNamestr = legionNamestr.Replace("™", "*");
		legionNamestr = legionNamestr.Replace("¿", "*");
		legionNamestr = legionNamestr.Replace("£", "*");
		legionNamestr = legionNamestr.Replace("¢", "*");

        // The filtered result goes through the same '*' and backslash test below.
        legionNamestr = Singleton<LanguageSystem>.Instance.Sensitive.Filter(legionNamestr);

        bool charb = false;
        // Backslash is not among the replaced characters, so it is found by scanning the
        // characters instead. Each character's code is also logged.
        char[] chars = (legionNamestr).ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            int chars1 = (int)chars[i];
            Debug.Log(chars1.ToString());
            if (chars[i] == '\\')
            {
                charb = true;
            }
        }


        // A single '*' from any step, or one backslash, is enough to show the sensitive-word box
        // and stop before confirmation.
        if (legionNamestr.Contains("*") || charb == true)
        {

            _onCreateRespond = delegate(GameObject layerobj)
            {
                Alpha_MsgBox mb = layerobj.GetComponent<Alpha_MsgBox>();

                mb.Init("敏感字", "dialog_sclose");

            };

            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", _onCreateRespond);

            return;
        }


        //公会内容
        if (Singleton<LanguageSystem>.Instance.Sensitive.HasSensitivesString(m_objLegionMesTxt.GetComponent<UILabel>().text, true) == true)
        {

            // The description is tested directly with HasSensitivesString, without the character
            // masking applied to the name.
            _onCreateRespond5 = delegate(GameObject layerobj)
            {
                Alpha_MsgBox mb = layerobj.GetComponent<Alpha_MsgBox>();

                mb.Init("敏感字", "dialog_sclose");

            };

            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", _onCreateRespond5);

            return;
        }


        // The request is sent only after the player agrees. CreatLegionFun gets the button result,
        // and only 1 proceeds.
        _onCreateRespond3 = delegate(GameObject layerobj)
        {
            Agree_Cancel_MsgBox mb = layerobj.GetComponent<Agree_Cancel_MsgBox>();

            // 初始化提示创建军团的内容
            mb.Init("createLegionConfirm");

            // 注册确认是否建立群团的回调
            mb.SetCallback(new MessageBox.MessageBoxCallback(CreatLegionFun));
        };

        //点击创建军团按钮
        UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", _onCreateRespond3);
    }

    // 创建军团按钮
    void CreatLegionFun(int ret)
    {
        // 点确认创建军团    
        if (ret == 1)
        {
            UILabel legionName = m_objLegionNameTxt.GetComponent<UILabel>();//军团名字
            UILabel legionMes = m_objLegionMesTxt.GetComponent<UILabel>();//军团公告
            // 创建军团的数据表单
            WWWForm form = new WWWForm();
            // If the player never picked a country, typeCountry is still 0 here.
            form.AddField("Force", this.typeCountry);
            // The raw label text is sent, not the masked copy checked in onCreatLegionFun.
            form.AddField("Name", legionName.text);
            form.AddField("Desc", legionMes.text);

            // 发送创建军团的请求
            HttpClient.Instance.Request("legion.php?do=Create", form, this.OnAckCreate);
            // 正在显示等待的图标
            UISystem.Instance.ShowLoading(m_objTabs);
        }
    }
    void onChooseCountryFun(GameObject obj)
    {
        print(cantjoin);
        // The button's GameObject name picks the country. A name not listed here changes nothing.
        switch (obj.name)
        {
            case "huoshanBtn":
              // Fire maps to id 4. If the server barred 4, the box is shown and typeCountry and
              // the frames stay as they were.
              if (this.cantjoin != 4)
              {
              
                  this.typeCountry = 4;

                  this.huoshanfarme.SetActive(true);
                  this.bingyuanfarme.SetActive(false);
                  this.zhaozefarme.SetActive(false);
                  this.senlinfarme.SetActive(false);
              }
              else
              {
                  _onCreateRespond = delegate(GameObject layerobj)
                  {
                      Alpha_MsgBox mb = layerobj.GetComponent<Alpha_MsgBox>();
                      mb.Init("ThisCountryPeopleTooMuch", "dialog_sclose");
                  };
                  UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", _onCreateRespond);
              }                 
              break;

            case "shenlinBtn":          
                // Forest maps to id 2. For example, with cantjoin = 2 a click shows the box and
                // leaves the prior selection.
                if (this.cantjoin != 2)
                    {
                    this.typeCountry = 2;

                    this.huoshanfarme.SetActive(false);
                    this.bingyuanfarme.SetActive(false);
                    this.zhaozefarme.SetActive(false);
                    this.senlinfarme.SetActive(true);
                    }
                 else
                  {
                      _onCreateRespond = delegate(GameObject layerobj)
                      {
                          Alpha_MsgBox mb = layerobj.GetComponent<Alpha_MsgBox>();
                          mb.Init("ThisCountryPeopleTooMuch", "dialog_sclose");
                      };
                      UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", _onCreateRespond);
                   }
 
                break;
            case "bingyuanBtn":
                 // Ice field maps to id 1. On success, only its frame is left active among the
                 // four.
                 if (this.cantjoin != 1)
                    {
                 this.typeCountry = 1;

                 this.huoshanfarme.SetActive(false);
                 this.bingyuanfarme.SetActive(true);
                 this.zhaozefarme.SetActive(false);
                 this.senlinfarme.SetActive(false);
                }
                 else
                {
                    _onCreateRespond = delegate(GameObject layerobj)
                    {
                        Alpha_MsgBox mb = layerobj.GetComponent<Alpha_MsgBox>();
                        mb.Init("ThisCountryPeopleTooMuch", "dialog_sclose");
                    };
                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", _onCreateRespond);
                }
                break;

            case "zhaozeBtn":
                // Swamp maps to id 3, with the same barred check and frame switch as the other
                // buttons.
                if (this.cantjoin != 3)
                {
                 this.typeCountry = 3;

                 this.huoshanfarme.SetActive(false);
                 this.bingyuanfarme.SetActive(false);
                 this.zhaozefarme.SetActive(true);
                 this.senlinfarme.SetActive(false);
                  }
                 else
                  {
                      _onCreateRespond = delegate(GameObject layerobj)
                      {
                         Alpha_MsgBox mb = layerobj.GetComponent<Alpha_MsgBox>();
                         mb.Init("ThisCountryPeopleTooMuch", "dialog_sclose");
                      };
                     UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", _onCreateRespond);
                 }
                 break;

        }          
    }        
       
    // 创建军团请求的返回
    void OnAckCreate(Response res)
    {
        // The loading icon is cleared before the result is checked, so it disappears on failure as
        // well.
        UISystem.Instance.OnLoadOK(m_objTabs);

        if (res.NetError || !res.Success)
            return;
        // Local cash is lowered by the Gem_Limit value right away, without fetching user data
        // again.
        UserData.Instance.Info.Cash -= int.Parse(Singleton<LegionSetting>.Instance.Gem_Limit().ToString());
        // 获取军团的管理
        // 获取创建军团
        LegionTabControl legion = GameObject.Find("LegionTab").GetComponent<LegionTabControl>();
        // This requires an active object named LegionTab that has a LegionTabControl.
        legion.CreateLegionSucess();
    }

    /*退前界面*/
    void OnClickBack()
    {
        // 退到前一个界面
        UISystem.Instance.Backward(transform.parent.gameObject);
    } 
} 
