/*
 * Plays a card evolution effect. setCardId stores the card id and a JSON value and draws both card
 * elements at the card's current evolution; two seconds later, setNewCardId redraws them.
 * PlayAnimation starts both animations and schedules HideThis after 3.1 seconds. HideThis
 * deactivates the object and hands the stored JSON to the callback given to PlayAnimation.
 */
using UnityEngine;
using LitJson;

public class EvolveEffectController : MonoBehaviour {
	
	public Animation m_Animation_Lizi;
	public Animation m_Animation_Xuanzhan;
	
	public UICardElement m_Element_cardInfo1;
	public UICardElement m_Element_cardInfo2;


	public delegate void EvolveReusltData(JsonData data);
	public EvolveReusltData EvolveReusltBack;
	
	public JsonData d;
	public void StopAnimation()
	{
		m_Animation_Lizi.Stop ();
		m_Animation_Xuanzhan.Stop();
		
	}
	public void PlayAnimation( EvolveReusltData back)
	{
	    
		
		m_Animation_Lizi.Play();
		m_Animation_Xuanzhan.Play();


		// Scheduled before the callback is stored, which is harmless because HideThis only runs
		// 3.1 seconds later.
		Invoke ("HideThis", 3.1f);
		EvolveReusltBack = back;
	}
	public string mid;
	public void setCardId(string id,JsonData da)
	{   d=da;
		mid=id;
		UserCardInfo info = UserData.Instance.Cards.GetUserCardInfo (id);
		if (info.Evolution != 5) {
			m_Element_cardInfo1.setCard (info.UserCardId, info.Level, false,
		                             info.Evolution, true);
			m_Element_cardInfo2.setCard (info.UserCardId, info.Level, false,
		                             info.Evolution, true);
		} else {
			m_Element_cardInfo1.setCard (info.UserCardId, info.Level, false,
		                             info.Evolution, true);
			m_Element_cardInfo2.setCard (info.UserCardId, info.Level, false,
		                             info.Evolution, true);
		}
		Invoke ("setNewCardId", 2f);
	}
	
	public void setNewCardId()
	{
		UserCardInfo info = UserData.Instance.Cards.GetUserCardInfo (mid);
		// Below evolution 5 both cards show one step higher (for example, 3 displays as 4); at 5
		// they stay unchanged.
		if (info.Evolution != 5) {
			m_Element_cardInfo1.setCard (info.UserCardId, info.Level, false,
		                             info.Evolution + 1, true);
			m_Element_cardInfo2.setCard (info.UserCardId, info.Level, false,
		                             info.Evolution + 1, true);
		} else {
			m_Element_cardInfo1.setCard (info.UserCardId, info.Level, false,
		                             info.Evolution, true);
			m_Element_cardInfo2.setCard (info.UserCardId, info.Level, false,
		                             info.Evolution, true);
		}
	}
	
	private void HideThis()
	{
		// Clears any other pending HideThis, so calling PlayAnimation twice still hides the object
		// and calls back only once.
		CancelInvoke ("HideThis");
		gameObject.SetActive (false);
		if (EvolveReusltBack != null) {
			// The callback receives the JSON given to setCardId, so setCardId must run before the
			// effect ends.
			EvolveReusltBack(d);
		}
	}
	
	
	
	
	
}
