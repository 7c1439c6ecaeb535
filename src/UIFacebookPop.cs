/// <summary>
/// Popup with a social login button and a close button. The login button sets
/// GlobalVars.GiveFacebookGold to 100, records analytics events if EnableGA is on, then calls
/// SocialLoginManager.Instance.Login. The close button closes the popup through LoginState. Showing
/// the popup also records GameAnalytics and Unity Analytics events, but only when EnableGA is set.
/// </summary>
public class UIFacebookPop : UIWindow
{
	
	public override void OnCreate()
	{
		base.OnCreate();
		base.AddChildComponentMouseClick("SocialLoginBtn", this.OnFacebookLogin);
		base.AddChildComponentMouseClick("CloseBtn", delegate()
		{
			LoginState.Instance.ClosePopUpWindow(true, false);
		});
	}
	
	public override void OnShow()
	{
		base.OnShow();
		if (GameEnviroment.Instance.EnableGA)
		{
			GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Social:Pop Facebook Rewards", null);
			UnityEngine.Analytics.AnalyticsEvent.Custom("SocialLogin:Pop Facebook Rewards", null);
		}
	}
	
	private void OnFacebookLogin()
	{
		GlobalVars.GiveFacebookGold = 100;
		if (GameEnviroment.Instance.EnableGA)
		{
			GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Social:Facebook Rewards Login", null);
			UnityEngine.Analytics.AnalyticsEvent.Custom("Social:Facebook Rewards Login", null);
		}
		SocialLoginManager.Instance.Login(null, null, -1);
	}
}
