/*
 * Yes/no popup driven by static state. OnCreate saves the instance in m_this and wires OKBtn and
 * CancelBtn, and ShowNotice stores both callbacks before popping m_this up on the current game
 * state. Each button closes the popup, then runs its own callback and clears it.
 */
using System;
using UnityEngine;

public class UIFacebookSwitchNotice : UIWindow
{
	
	public override void OnCreate()
	{
		base.OnCreate();
		UIFacebookSwitchNotice.m_this = this;
		base.AddChildComponentMouseClick("OKBtn", delegate()
		{
			BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
			if (UIFacebookSwitchNotice.m_finishedFunc != null)
			{
				UIFacebookSwitchNotice.m_finishedFunc();
				UIFacebookSwitchNotice.m_finishedFunc = null;
			}
		});
		base.AddChildComponentMouseClick("CancelBtn", delegate()
		{
			BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
			if (UIFacebookSwitchNotice.m_cancelback != null)
			{
				UIFacebookSwitchNotice.m_cancelback();
				UIFacebookSwitchNotice.m_cancelback = null;
			}
		});
	}
	
	/// <summary>
	/// m_this stays null until OnCreate has run, so a call made before then pops up null.
	/// </summary>
	public static void ShowNotice(Action okcallback, Action cancelcallback)
	{
		UIFacebookSwitchNotice.m_finishedFunc = okcallback;
		UIFacebookSwitchNotice.m_cancelback = cancelcallback;
		BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(UIFacebookSwitchNotice.m_this);
	}
	
	public override void OnShow()
	{
		base.OnShow();
	}
	
	public override void OnHide()
	{
		base.OnHide();
	}
	
	/// <summary>
	/// If Cancel is pressed instead, this callback stays set until the next ShowNotice replaces it.
	/// </summary>
	private static Action m_finishedFunc;
	
	private static Action m_cancelback;
	
	private static UIFacebookSwitchNotice m_this = null;
}
