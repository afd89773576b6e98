/*
 * Builds the avatar picker panel. Init hides the shared clear button, asks the server for the
 * avatar card IDs and previews the current avatar. The reply fills the grid with a default cell
 * plus one locked cell per card of the listed races, then unlocks the cells whose IDs the server
 * returned, finding them by name. Update then keeps the list's y position between 0 and
 * bottomPostion, which is computed once the grid is filled. On failure the clear button is
 * restored and the panel destroys itself.
 */
using System;
using UnityEngine;
using LitJson;

public class HeadersInterface : MonoBehaviour
{
	private GameObject m_objMenuSetInterface;
	public GameObject m_objHeaderPrefab;
	public UIGrid m_objGrids;
	public UITexture headview;
	public Transform ListPostion;
	private float bottomPostion;

	
	/// <summary>
	/// Counts the active children under the list's first child and uses integer division by 4. For
	/// example, 18 active cells give 70*4*2 - 280 = 280. Fewer than 8 cells give a negative bound;
	/// 4 cells give -140.
	/// </summary>
	private float GetBottonPostion(){
		int num = 0;
		Transform AbsoluteTranform = ListPostion.GetChild (0);
		for (int i =0; i< AbsoluteTranform.childCount; i++) {
			if (AbsoluteTranform.GetChild(i).gameObject.activeSelf) {
				num++;
			}
		}
		return 70*(num/4)*2 - 70*4;
	}
	
	/// <summary>
	/// bottomPostion stays 0 until the reply arrives, which pins the list at 0. When the bound is
	/// negative, the second check runs last and wins.
	/// </summary>
	void Update () {
		if (ListPostion.localPosition.y<0) {
			ListPostion.localPosition = new Vector3(ListPostion.localPosition.x,0,ListPostion.localPosition.z);
		}
		if (ListPostion.localPosition.y>bottomPostion) {
			ListPostion.localPosition = new Vector3(ListPostion.localPosition.x,bottomPostion,ListPostion.localPosition.z);
		}
	}
    public void Init(GameObject obj) {

		if (Menu_SetInterface.m_Button_ClearEx != null && Menu_SetInterface.m_Button_ClearEx.activeSelf) {
			Menu_SetInterface.m_Button_ClearEx.SetActive(false);		
		}

		m_objMenuSetInterface = obj;
        HttpClient.Instance.Request("card.php?do=GetAvatarCardids", null, GetAllAvatars);
      	UISystem.Instance.ShowLoading(obj);

		ChangeView (UserData.Instance.Info.Avatar);
    }

    private void GetAllAvatars(Response res) {
        UISystem.Instance.OnLoadOK(m_objMenuSetInterface);
		
        if(res.NetError || !res.Success) {
			if (Menu_SetInterface.m_Button_ClearEx != null && !Menu_SetInterface.m_Button_ClearEx.activeSelf) {
				Menu_SetInterface.m_Button_ClearEx.SetActive(true);		
			}
			
			Destroy(base.gameObject);
        }
        else {
			DebugLog.Log(res.Data.ToJson());

			GameObject HeaderPrefab = GameObject.Instantiate (m_objHeaderPrefab) as GameObject;
			HeaderPrefab.transform.parent = m_objGrids.gameObject.transform;
			HeaderPrefab.transform.localPosition = new Vector3 (0,0,0);
			HeaderPrefab.transform.localScale = Vector3.one;

			// The default cell gets a fixed name and no card.
			HeaderPrefab.name= "000000";
			HeaderPrefab.GetComponent<HeaderPrefab> ().Init (m_objMenuSetInterface, null, this);

			CardInfo[] cardsEx = Singleton<CardDataBase>.Instance.GetCards ((CardMask)0x0FFF);
			for (int i =0; i< cardsEx.Length; i++) {
				int race = int.Parse(cardsEx[i].Race);
				// Only cards of these races get a cell, and IDs from 7000 to 7999 are skipped.
				if ( race == CardRace.Race_Special || race == CardRace.Race_WangGuo || race == CardRace.Race_SenLin || race ==CardRace.Race_ZhaoZe || race == CardRace.Race_HuoShan || race == CardRace.Race_Food || race == CardRace.Race_Gold){
					if (int.Parse(cardsEx[i].CardId)<=7999 && int.Parse(cardsEx[i].CardId)>=7000){
						continue;
					}

					GameObject HeaderPrefab2 = GameObject.Instantiate (m_objHeaderPrefab) as GameObject;
					HeaderPrefab2.transform.parent = m_objGrids.gameObject.transform;
					HeaderPrefab2.transform.localPosition = new Vector3 (0,0,0);
					HeaderPrefab2.transform.localScale = Vector3.one;
					// Cell names take the form Race_Star_ID, with the ID padded to ten digits;
					// race "2", star "3" and ID "123" give "2_3_0000000123". The unlock loop below
					// rebuilds this exact format to find the cell, so both places must match.
					string cardid = int.Parse(cardsEx[i].CardId).ToString("0000000000");
					HeaderPrefab2.name= cardsEx[i].Race + "_"+ cardsEx[i].Star + "_" + cardid;
					HeaderPrefab2.GetComponent<HeaderPrefab> ().Init (m_objMenuSetInterface, cardsEx[i], this);
				}
			}


			for (int i =0;i< res.Data["CardIds"].Count;i++){
				CardInfo info = Singleton<CardDataBase>.Instance.GetCardForID(res.Data["CardIds"][i].ToString());

				string cardid = int.Parse(info.CardId).ToString("0000000000");
				string name = info.Race + "_"+ info.Star + "_" + cardid;

				// Returned IDs that have no cell, because of their race or range, find nothing and
				// are ignored.
				Transform newtransform = m_objGrids.gameObject.transform.FindChild(name);
				if (newtransform){
					newtransform.gameObject.GetComponent<HeaderPrefab>().Active(info);
				}
			}
            
			// Computed after all cells exist and are active, so the bound counts every cell.
			bottomPostion = GetBottonPostion();
			m_objGrids.Reposition();
        }
    }

	public void ChangeView(string id){
		// The branch depends on the user's saved avatar, not on id. When the saved avatar is "0",
		// the path also uses the user's sex.
		if (UserData.Instance.Info.Avatar.ToString() != "0") {
			Debug.Log("aaaaaaaaaaaa");
			ResourceSystem.Load(Common.GetCardHeadPath( id), delegate(UnityEngine.Object asset)
			                    {
				headview.mainTexture = asset as Texture;
			});
		} else {
			Debug.Log("aaaaaadddaaaaaa");
			ResourceSystem.Load(Common.GetCardHeadPath (id,UserData.Instance.Info.Sex.ToString()), delegate(UnityEngine.Object asset)
			                    {
				headview.mainTexture = asset as Texture;
			});
		}
	}
}
