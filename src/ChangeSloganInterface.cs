/*
 * Dialog for editing the legion slogan. Init fills the label with the current slogan and sets
 * sprites from the "ui_text" atlas to their pixel size. Confirm ignores empty text, blocks text
 * that the sensitive-word check flags, and otherwise posts the slogan. On success it shows a
 * notice and closes.
 */
using UnityEngine;

public class ChangeSloganInterface : MonoBehaviour
{
	public GameObject m_objSlogan;
	GameObject m_objMyLegionInterface;

	public void Init( string Slogan, GameObject myLegionInterface )
	{
		m_objMyLegionInterface = myLegionInterface;
		//设置input
		UILabel input = m_objSlogan.GetComponent<UILabel>();
		input.text = Slogan;

		UISprite[] objs = gameObject.transform.GetComponentsInChildren<UISprite>();

		foreach( UISprite obj in objs )
		{
			// Only sprites from the "ui_text" atlas are resized.
			if( obj.atlas.name != "ui_text" )
				continue;

			obj.MakePixelPerfect();
		}
	}
	void OnClickCancel()
	{
		Destroy( gameObject );
	}
	void OnClickSure()
	{
		//获取输入的宣言
		UILabel input = m_objSlogan.GetComponent<UILabel>();
		// Empty text simply does nothing, with no message.
		if( string.IsNullOrEmpty( input.text ) )
		{
			return;
		}
		
		string strSensitive = Singleton<LanguageSystem>.Instance.Sensitive.GetSensitiveString( input.text );
		// Any non-empty result from the check counts as a hit and stops the request.
		if( !string.IsNullOrEmpty( strSensitive ) )
		{
			UISystem.Instance.CreateMessageBox( "CommonWindows/Alpha_MsgBox", delegate( GameObject layer )
			{
				Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
				box.Init( "sensitive_filter", "dialog_sclose" );
			} );
			return;
		}
		WWWForm form = new WWWForm();
		form.AddField( "Slogan", input.text );
		HttpClient.Instance.Request( "legion.php?do=Slogan", form, OnAckChangeSlogan );
	}

	void OnAckChangeSlogan( Response res )
	{
		// On failure the dialog stays open so the player can retry.
		if( res.NetError || !res.Success )
		{
			return;
		}
		UISystem.Instance.CreateMessageBox( "CommonWindows/Alpha_MsgBox", delegate( GameObject layer )
		{
			Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
			box.Init( "LegionSloganUpdated", "dialog_sclose" );
		} );
		UILabel input = m_objSlogan.GetComponent<UILabel>();
		Destroy( gameObject );
	}
}
