/*
 * Menu layer. On load it raises the EnterArena guide event; its buttons open the CountryAuction or
 * CountryExChange layer, and back closes this layer.
 */
using UnityEngine;

public class CourtryWarMenu : MonoBehaviour {
	
	void OnLoad (UISystem.LoadOperation op)
	{
		 Singleton<GuideSystem>.Instance.OnEvent (GuideCondition.EnterArena);
		
	}
	
	
	void OnClickFreeBattle ()
	{
		UISystem.Instance.CreateLayer ("CountryWar/CountryAuction");
	}
	
	void OnClickRankBattle ()
	{
		UISystem.Instance.CreateLayer ("CountryWar/CountryExChange");
	}

    void OnBackButton()
	{
		UISystem.Instance.Backward (this.gameObject);
	}
	
}
