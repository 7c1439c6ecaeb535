/*
 * Shows unread server notices one at a time in a popup window. ShowNotice takes the first unread
 * entry of the stored notice list, marks it read, fills the label, wires the OK button and saves
 * the whole list. When an OK action leaves more unread notices, it sets m_hasNext, and OnUpdate
 * then calls ShowNotice again on a later frame.
 */
using System;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using GameAnalyticsSDK.Wrapper;


public class UIServerNotice : UIWindow
{
	/// <summary>
	/// Set by the OK handler and cleared in OnUpdate, so the next notice is loaded from the update
	/// loop rather than inside the click handler.
	/// </summary>
	bool m_hasNext = false;
	NoticeItem m_notice;
	public UIServerNotice ()
	{

	}

	public override void OnCreate ()
	{
		base.OnCreate();
		
		AddChildComponentMouseClick("CloseBtn", delegate() {
			LoginState.Instance.ClosePopUpWindow();
		});
	}

	public void ShowNotice()
	{
		m_notice = CloudStore.Instance.LocalNotice.Where (p => !p.IsRead).FirstOrDefault ();
		m_notice.IsRead = true;

		GetChildComponent<UILabel> ("MessageLabel").text = m_notice.DialogContent;

		// The handler is registered again on every ShowNotice call, replacing the one before, and
		// reads m_notice when it fires, so it acts on the current notice.
		AddChildComponentMouseClick ("OKBtn", delegate {
			if (m_notice.OKType == "url") {
				Application.OpenURL(m_notice.OKContent);
				if(CloudStore.Instance.LocalNotice.Where (p => !p.IsRead).Count() > 0)
				{
					m_hasNext = true;
				}

			}
			else if (m_notice.OKType=="ui")
			{
				if(m_notice.OKContent == "UIStore")
				{
					if (GameEnviroment.Instance.EnableGA) {
						GA_Wrapper.AddDesignEvent ("OpenShop:Notice");
					}
					PaymentManager.GetInstance ().CartType = "UIServerNotice";
					LoginState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN, true);
					if(CloudStore.Instance.LocalNotice.Where (p => !p.IsRead).Count() > 0)
					{
						m_hasNext = true;
					}							
				}
			}
			else
			{
				LoginState.Instance.ClosePopUpWindow();
			}
		});

		// The read flag set above is part of what gets serialized and saved here.
		var notices = ZipHelper.GZipCompressString (JsonConvert.SerializeObject (CloudStore.Instance.LocalNotice));


		DB.SetString("ServerNotice", notices);

		if (!this.Visible) 
		{
			MapPopManager.SetPopWindowInMap (this, 1);
		}
	}

	public override void OnShow ()
	{
		base.OnShow ();
	}

	public override void OnUpdate ()
	{
		base.OnUpdate ();
		if (m_hasNext) 
		{
			m_hasNext = false;
			ShowNotice ();
		}
	}


}
