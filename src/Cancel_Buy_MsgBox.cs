/*
 * Two-button popup whose message comes from a string ID, optionally formatted with parameters.
 * After destroying the box, the cancel handler reports 0 to the callback and the recharge handler
 * reports 1.
 */
using UnityEngine;

public class Cancel_Buy_MsgBox : MessageBox
{
	public StringIDLabel m_pobjLabel;

	public void Init( string stringID,string[] paramList ) 
	{
		m_pobjLabel.stringID = stringID;
		if( paramList != null )
			m_pobjLabel.Format( paramList );
	}
	public void Init( string stringID ) 
	{
		Init( stringID, null);
	}

	void OnCancelButton()
	{
        UISystem.Instance.DestroyMessageBox(this.gameObject);
		if( m_pfunCallback != null )
			m_pfunCallback( 0 );
	}

	void OnClickReChargeButton()
	{
        UISystem.Instance.DestroyMessageBox(this.gameObject);
		if( m_pfunCallback != null )
			m_pfunCallback( 1 );
	}
}
