/*
 * Arena hub screen: each button handler opens the layer for its mode, but the country-war button
 * first asks the server for a status and then branches on the reply. getCountryStateBack picks a
 * layer or a message box from that status. For one status it checks the user's level and legion,
 * then sends a second request whose reply AckCountry handles. The loading overlay shown on the
 * click is cleared through OnLoadOK on each branch: on the legion-less path only once the message
 * box loads, and on the map path only inside AckCountry.
 */
using UnityEngine;
using System;
public class ArenaInterface : MonoBehaviour
{
	bool isclick=false;
	void OnLoad(UISystem.LoadOperation op)
    {
        // Reports the arena-entry condition to the guide system.
        Singleton<GuideSystem>.Instance.OnEvent(GuideCondition.EnterArena);
	}
	//点击免费争锋
	void OnClickFreeBattle()
	{	
		UISystem.Instance.CreateLayer("Arena/FreeBattle/FreeBattle");
	}
	
	//点击排位争锋
	void OnClickRankBattle()
	{
		UISystem.Instance.CreateLayer("Arena/RankBattle/RankBattle");
	}
	
	//国家战争战斗	
	void OnClickCountryBattle ()
	{
		// The overlay stays up until getCountryStateBack or AckCountry calls OnLoadOK.
		UISystem.Instance.ShowLoading(this.gameObject);

		WWWForm form = new WWWForm ();
		form.AddField ("NewVersion",1);
		HttpClient.Instance.Request ("forcefight.php?do=GetForceStatus", form, getCountryStateBack);
		isclick = true;
	}
	void OnBackButton()
	{
		UISystem.Instance.Backward(gameObject);
	}
	
	
	void AckCountry (Response res)
	{
		// Clears the overlay left up by the map request before the result is checked; the
		// country-war layer opens only on a successful reply.
		UISystem.Instance.OnLoadOK(gameObject);
		if(res == null || !res.Success)
		{
		}else{
			UISystem.Instance.CreateLayer ("CountryWar/CountryWar");
		}
	}
	
	void getCountryStateBack (Response ret)
	{
		if(ret.NetError || !ret.Success)
		{
			UISystem.Instance.OnLoadOK(gameObject);
			return;
		}
		// The status is compared as a string: "3", "1" and "2" each have their own path, and any
		// other value shows a closed-notice message box.
		if(ret.CurrentStatus == "3"){
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.CreateLayer ("CountryWar/CountryKing");
		}else
			if(ret.CurrentStatus == "1"){

				UserData.Instance.RequestUserInfo ();
				if (UserData.Instance.Info.Level >= 18) {
					if (UserData.Instance.Legion.LegionID != 0) {
						
					
						// Reached only with level 18 or above and a nonzero legion ID; the overlay
						// is not cleared here but in AckCountry.
						CountryData.Instance._mapAct = 1;
						WWWForm form = new WWWForm ();
						form.AddField ("Type",1);
						HttpClient.Instance.Request ("forcefight.php?do=ShowForceMap", form, AckCountry);
					}else{
						UISystem.Instance.CreateMessageBox ("CommonWindows/Alpha_MsgBox", UISystem.Layer.Layer_MessageBox_High,
						                                    delegate(GameObject layer){

							// OnLoadOK runs inside the message-box callback, so the overlay clears
							// once the box has loaded.
							UISystem.Instance.OnLoadOK(gameObject);
							Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
							msg.Init ("LegionNotJoinYet", "dialog_sclose");
						});
					}
				}else{
					UISystem.Instance.OnLoadOK(gameObject);
					UISystem.Instance.CreateMessageBox ("CommonWindows/Alpha_MsgBox", UISystem.Layer.Layer_MessageBox_High,
					                                    delegate(GameObject layer){
						Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
						msg.Init ("openCountryWarByLevel", "dialog_sclose");
					});
				}
			} else  if(ret.CurrentStatus == "2"){
				UISystem.Instance.OnLoadOK(gameObject);
				UISystem.Instance.CreateLayer ("CountryWar/CountryEndInfo");
			}else{
				UISystem.Instance.CreateMessageBox ("CommonWindows/Alpha_MsgBox", UISystem.Layer.Layer_MessageBox_High,
				                                    delegate(GameObject layer){
					Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
					msg.Init ("showSHILIZHANCLOSETIPs", "dialog_sclose");
				});
				UISystem.Instance.OnLoadOK(gameObject);
			}
				
	}
	
	//点击世界树
	void OnClickWorldTree()
	{
		UISystem.Instance.CreateLayer("WorldTree/WorldTreeMainView");
	}
	//点击荣耀赛场
	void OnClickFieldOfHonor()
	{
		// Below level 40 only a message box appears, and no loading overlay is involved on either
		// path.
		if (UserData.Instance.Info.Level >= 40) {
			UserData.Instance.RequestUserInfo ();
			UISystem.Instance.CreateLayer ("Arena/FieldOfHonor/FieldOfHonorMainView");
		} else {
			UISystem.Instance.CreateMessageBox ("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
				Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox> ();
				msg.Init ("openFieldOfHonorByLevel", "dialog_sclose");
			});
		}
		
	}
}
