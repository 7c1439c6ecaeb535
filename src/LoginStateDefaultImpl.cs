/*
 * Concrete login/map game state that decides how popups open and close. Opening a window sets the
 * HUD items and camera blur for that window's exact type, and registers FTUE tutorial callbacks
 * that run when the window is shown (step index 0) or hidden (step index 1). PopChallengeListUI
 * passes through several gates: offline, a pending new version, login, and any pending reward.
 * After that it polls login and ranking state through UILoading until the list can be shown, the
 * load fails or it times out. OnCreate finds the startup loading panel; Update then fades it out
 * on the fourth update after that, or DoDeInitState removes it if the state leaves first.
 * OnBackKey uses an ordered guard chain to decide which window, if any, the back key acts on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameAnalyticsSDK.Wrapper;
using UnityEngine.Analytics;

public class LoginStateDefaultImpl:LoginState
{
    public LoginStateDefaultImpl()
		: base()
	{	
	}
	
	/// <summary>
	/// Fetched on the first PopUpStoreUI call and reused on later calls.
	/// </summary>
	UIStore m_storeUI;
	/// <summary>
	/// Set in OnCreate and cleared only after the delayed destroy in RemoveLoadingPanel. While it
	/// is non-null, Update keeps counting frames.
	/// </summary>
	GameObject m_loadingPanel = null;
	/// <summary>
	/// Each early return ends the attempt. The connecting window's callback calls this method
	/// again, so all gates are checked afresh after a login retry.
	/// </summary>
	public override void PopChallengeListUI()
	{
		if(CloudLoginManager.Instance.CurrLoginState == KiiLoginState.OffLine)
		{
			return ;
		}

		if(GlobalVars.HasNewVersion)
		{
			// Both callbacks close the popup. The second one also opens the URL stored under
			// "NewVersionUrl", but only when that key exists.
			UIMessageBox.ShowConfirm(Localization.Get("NeedNewVersion"),false,
				()=>{
					BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
				},
				()=>{
					BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
					if(DB.HasKey("NewVersionUrl"))
					{
						Application.OpenURL(DB.GetString("NewVersionUrl"));
					}				
				},
				Localization.Get("NeedNewVersionCancelBtn"),
				Localization.Get("NeedNewVersionOKBtn"),
				"UIMessageTitle");
			return;
		}

		CloseAllPopUpWindow();
		
		if(CloudLoginManager.Instance.CurrLoginState != KiiLoginState.LoginSuccess)
		{
			// The retry callback is registered before RetryAutoLogin starts, so the wait window is
			// ready to re-enter this method.
			UIWindowManager.Singleton.GetUIWindow<UIConnectWaitting>().ShowConnecting(()=>{
				PopChallengeListUI();
			});
			CloudLoginManager.Instance.RetryAutoLogin();
			return;
		}
		
		HudManager.Instance.HideAllItem(false);
		// A claimable challenge reward takes priority, and the list is not loaded in that case.
		if(ChallengeManager.CanGetChallengeReward())
		{
			BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIChallengeReward>());
			return;
		}		
		// Zero means no timed load is running. The timer is started only when this poll begins a
		// cloud load. So the LoadingSuc duration is reported only for loads that this call
		// started.
		GlobalVars.StartLoadingChallenge = 0f;
		// The poll checks in order: login failed gives Failed, still logging in gives Waiting, a
		// challenge result still committing gives Waiting, and a failed ranking load gives Failed.
		// Only after these does it look at the cache.
		UILoading.ShowLoadingWaitServer(()=>{
			if(CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginFailed)
			{
				if (GameEnviroment.Instance.EnableGA)
				{
					GA_Wrapper.AddDesignEvent("ChallengeUI:FailedLogin");
				}
				return UILoading.LoadingResult.Failed;
			}
			
			if(CloudLoginManager.Instance.CurrLoginState == KiiLoginState.Logining)
			{
				return UILoading.LoadingResult.Waiting;
			}
			
			if(RankManager.IsCommitingChallengeResult)
			{
				return UILoading.LoadingResult.Waiting;
			}

			if(RankManager.Singleton.CurLoadingState == RankManager.LoadingState.Failed)
			{
				if (GameEnviroment.Instance.EnableGA)
				{
					GA_Wrapper.AddDesignEvent("ChallengeUI:FailedRanking");
				}
				return UILoading.LoadingResult.Failed;
			}
			
			// The load starts only when there is no cache and no load is already running, so
			// InitCloudData is not called again on later polls while the load is in flight.
			if(!RankManager.Singleton.IsCachedDataAvailable() && RankManager.Singleton.CurLoadingState != RankManager.LoadingState.Loading)
			{
				GlobalVars.StartLoadingChallenge = Timer.GetSysTimeSinceStartUp();
				if (GameEnviroment.Instance.EnableGA)
				{
					GA_Wrapper.AddDesignEvent("ChallengeUI:StartLoading");
				}
				UIWindowManager.Singleton.GetUIWindow<UIChallengeList>().InitCloudData();
				return UILoading.LoadingResult.Waiting;
			}
			
			// Example: the load starts at 3.0 s of system time and the cache is ready at 5.5 s, so
			// LoadingSuc is logged with 2.5. The timer is then reset to zero.
			if(RankManager.Singleton.IsCachedDataAvailable())
			{
				UIWindowManager.Singleton.GetUIWindow<UIChallengeList>().RefreshList();
				UIWindowManager.Singleton.GetUIWindow<UIChallengeList>().ShowWindow();
				if (GameEnviroment.Instance.EnableGA && GlobalVars.StartLoadingChallenge != 0f)
				{
					GA_Wrapper.AddDesignEvent("ChallengeUI:LoadingSuc", Timer.GetSysTimeSinceStartUp() - GlobalVars.StartLoadingChallenge);
				}
				GlobalVars.StartLoadingChallenge = 0f;
				return UILoading.LoadingResult.Suc;
			}
			
			return UILoading.LoadingResult.Waiting;
		},20f,()=>{
			UIWindowManager.Singleton.CreateWindow<UIChallengeList>();
			if(CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginFailed || CloudLoginManager.Instance.CurrLoginState == KiiLoginState.Init)
			{
				CloudLoginManager.Instance.RetryAutoLogin();
			}

			if(RankManager.Singleton.CurLoadingState == RankManager.LoadingState.Failed)
			{
				RankManager.Singleton.CurLoadingState = RankManager.LoadingState.Idle;
			}
		},()=>{
			if (GameEnviroment.Instance.EnableGA)
			{
				GA_Wrapper.AddDesignEvent("ChallengeUI:TimeOut");
			}
			UIMessageBox.Show(Localization.Get("ServerTimeOut"),true,null,"UIMessageTitle");
		});
		
	}
	
	/// <summary>
	/// When HideStore is 1, the store is replaced by a message. Otherwise the chosen tab is set
	/// before showing: as a sub-window by default, or as the main popup when popsub is false.
	/// </summary>
	public override void PopUpStoreUI(UIStore.StoreTab tabIndex = UIStore.StoreTab.COIN,bool popsub = true)
	{
		if(GameEnviroment.Instance.HideStore == 1){
			UIMessageBox.Show(Localization.Get("StoreHided"),true,null,"UIMessageTitle");
			return;
		}
		if(m_storeUI == null){
			m_storeUI = UIWindowManager.Singleton.GetUIWindow<UIStore>();
		}
		m_storeUI.SetTab(tabIndex);
		if(!popsub){
			PopUpWindow(m_storeUI);
		}else{
			PopUpSubWindow(m_storeUI);
		}
	}
	
	public override void PopUpStageInfo()
	{
		PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIStageInfo>());
	}
	
	public override void PopUpInviteFriend()
	{
	}
	
	/// <summary>
	/// A null window is ignored. The FTUE mask is created and shown before the window only when the
	/// current FTUE has a pop-window step for this prefab.
	/// </summary>
	public override void PopUpWindow(UIWindow pWindow)
	{
		if(pWindow == null)
		{
			return;
		}

		UIWindow ftuemask = null;
        if (FtueManager.Instance != null && FtueManager.Instance.HasFtue())
        {
            if (FtueManager.Instance.CurrentFtue.HasPopWindowFtue(pWindow.prefabName))
            {
                ftuemask = UIWindowManager.Singleton.CreateWindow<UIWindow>("UIFTUEMask");
                ftuemask.ShowWindow();
            }
        }

        // The callback is registered before base.PopUpWindow, so it is in place when the window
        // shows. It loads the show-time FTUE items (index 0), and when the FTUE UI appears it
        // hides the mask.
        pWindow.SetShowWindowCallback(() =>
        {
			if (FtueManager.Instance != null && FtueManager.Instance.HasFtue())
			{

           		List<FtueItem> items = FtueManager.Instance.CurrentFtue.GetWindowFtue(pWindow.prefabName, 0);
		        if (items.Count > 0)
		        {
		            FtueManager.Instance.ChangeUIParent(true);

		            UIFTUENew ftueUI = UIWindowManager.Singleton.GetUIWindow<UIFTUENew>();
		            ftueUI.LoadFtueData(items);
		            ftueUI.SetShowWindowCallback(() =>
		            {
		                ftuemask.HideWindow(true);
		            });

		            ftueUI.ShowFTUE(null);
		        }
		    }
        });
			
		base.PopUpWindow(pWindow);
		
		// Types are compared by exact equality, so a subclass of a listed window gets none of the
		// branches below and falls through to the defaults.
		Type type = pWindow.GetType();
		
		// Each listed type gets a fixed eight-flag HUD layout. Any unlisted type hides all HUD
		// items.
		if(HudManager.Instance != null)
		{
			if (type == typeof(UIGetItem) || type == typeof(UINoMoreHearts) || type == typeof(UINoticeAlert))
			{
				HudManager.Instance.SetShowItem(true,true,false,false,false, false, false, false);
			}
			else if (type == typeof(UIPetList)||type == typeof(UIChallengeReward))
			{
				HudManager.Instance.SetShowItem(true,false,false,true,false, false, false, false);
			}

			else if (type == typeof(UIWeekRankList))
			{
				HudManager.Instance.SetShowItem(false,false,false,true,false, false, false, false);
			}
			
			else if (type == typeof(UIPiggyBreak))
			{
				HudManager.Instance.SetShowItem(true,false,false,false,false, false, false, false);
			}
			else if (type == typeof(UISubscribeReward))
			{
				HudManager.Instance.SetShowItem(false,true,false,false,false, false, false, false);
			}
			
			else if (type == typeof(UIChasingReward))
			{	
				HudManager.Instance.SetShowItem(true,true,false,false,false,false,true,false);
			}
			else if (type == typeof(UICollectionReward))
			{	
				HudManager.Instance.SetShowItem(false,true,false,false,false,false,true,false);
			}
			else if (type == typeof(UIChristmasReward))
			{	
				HudManager.Instance.SetShowItem(true,true,false,false,false,false,true,false);
			}
			else if (type == typeof(UIBuyPetPosition)||type == typeof(UIArchivement))
			{
				HudManager.Instance.SetShowItem(true,false,false,true,false,false,false,false);
			}

			else if (type == typeof(UIMission))
			{
				HudManager.Instance.SetShowItem(true,false,false,true,false,false,false,false);
			}
			
			else if (type == typeof(UIDailyRewards))
			{
				HudManager.Instance.SetShowItem(true,false,false,true,false,false,false,false);
			}
			else if (type == typeof(UIStore))
			{
				HudManager.Instance.SetShowItem(true,false,false,false,false,false,false,false);
			}
			
			else if (type == typeof(UISocialLoginConnect))
			{
				HudManager.Instance.SetShowItem(true,false,false,false,false,false,false,false);
			}
			
			else if (type == typeof(UIBaggage))
			{
				HudManager.Instance.SetShowItem(false,true,false,false,false,false,false,false);
			}
			else if (type == typeof(UISocial))
			{
				HudManager.Instance.SetShowItem(false,false,false,false,false,false,false,false);
			}
			else if (type == typeof(UIActivityDraw))
			{
				HudManager.Instance.SetShowItem(true,false,false,false,false,false,false,false);
			}
			else if (type == typeof(UIDevelopControl))
			{
				HudManager.Instance.SetShowItem(true,false,false,true,false,false,false,false);
			}
			else if(type == typeof(UIUnlockItem))
			{
				HudManager.Instance.SetShowItem(false,false,false,false,false,false,false,false);
			}			
			else
			{
				HudManager.Instance.HideAllItem(false);
			}
			
		}
 		// This flag is set for the stage info window and cleared when that window closes and in
 		// DoInitState. It is passed as the second argument to every blur call below.
 		if(type == typeof(UIStageInfo))
		{	
			m_bFocus = true;
		}
		
		// Blur settings depend on the window type. UINewItem changes the HUD instead of the blur.
		// For UIRiddleRetry, UIUnlockItem and the default case, the blur is skipped while UIRiddle
		// is visible.
		if(type == typeof(UIComment))
		{
			CameraEffectManager.Singleton.BlurGameArea(false, m_bFocus, true);
		}
		else if(type == typeof(UIFacebookConnect))
		{
			CameraEffectManager.Singleton.BlurGameArea(true, m_bFocus, false);
		}
		else if(type == typeof(UIBlockerSelector))
		{
			CameraEffectManager.Singleton.BlurGameArea(false, m_bFocus, true);
		}
		else if(type == typeof(UIRiddleRetry))
		{
			if(!UIWindowManager.Singleton.IsVisible<UIRiddle>())
			{
				CameraEffectManager.Singleton.BlurGameArea(true, m_bFocus, false);
			}
		}
		else if(type == typeof(UIUnlockItem))
		{
			if(!UIWindowManager.Singleton.IsVisible<UIRiddle>())
			{
				CameraEffectManager.Singleton.BlurGameArea(false, m_bFocus, false);
			}
		}
		else if(type == typeof(UIActivityDraw))
		{
			CameraEffectManager.Singleton.BlurGameArea(true, m_bFocus, false);
		}
		else if(type == typeof(UINewItem))
		{
			HudManager.Instance.SetShowItem(true,false,false,true,false,false,false,false);
		}
		else if(type == typeof(UIComic))
		{
			CameraEffectManager.Singleton.BlurGameArea(false, m_bFocus, false);
		}
		else if(!UIWindowManager.Singleton.IsVisible<UIRiddle>())
		{
			CameraEffectManager.Singleton.BlurGameArea(true, m_bFocus, true);
		}
		// This runs after the HUD choice above, so in the riddle screen its layout replaces that
		// choice. The screen is also darkened.
		if(GlobalVars.CurAppFlow == TAppFlow.RiddleScreen)
		{
			UIRiddle.DarkScreen();
			if(type == typeof(UINoMoreHearts))
			{
				HudManager.Instance.SetShowItem(true,true,false,false,false,false,false,false);
			}
			else if(type == typeof(UIRiddleReduceTime))
			{
				HudManager.Instance.SetShowItem(true,false,false,false,false,false,false,false);
			}
			else if(type == typeof(UIUnlockItem))
			{
				HudManager.Instance.SetShowItem(true,false,false,true,false,false,false,false);
			}	
			else
			{
				HudManager.Instance.HideAllItem(false);
			}
		}	

	}
	
	/// <summary>
	/// The hide callback loads the close-time FTUE items (index 1). The window is copied into a
	/// local so the callback still refers to it after the field changes.
	/// </summary>
	public override bool ClosePopUpWindow(bool bClose = true, bool bCloseAfterHide = true)
	{
		if(m_popUpWindow != null)
		{
            UIWindow tmpwindow = m_popUpWindow;
            m_popUpWindow.SetHideWindowCallback(() =>
            {
                if (FtueManager.Instance != null && FtueManager.Instance.HasFtue())
                {
                    List<FtueItem> items = FtueManager.Instance.CurrentFtue.GetWindowFtue(tmpwindow.prefabName, 1);
                    if (items.Count > 0)
                    {
                        FtueManager.Instance.ChangeUIParent(true);

                        UIFTUENew ftueUI = UIWindowManager.Singleton.GetUIWindow<UIFTUENew>();
                        ftueUI.LoadFtueData(items);
                        ftueUI.ShowFTUE(null);
                    }
                }
            });
			// The blur is cleared only when no riddle is visible, which matches the checks used
			// when opening.
			if (!UIWindowManager.Singleton.IsVisible<UIRiddle>())
			{
                CameraEffectManager.Singleton.BlurGameArea(false, false, false);
			}
			if (HudManager.Instance != null)
			{
				if (GlobalVars.CurAppFlow == TAppFlow.Map)
				{
					// Map items return only once no sub-windows remain open.
					if (SubWindowCount == 0)
					{
						HudManager.Instance.ShowMapItems();
					}
				}
				else if (GlobalVars.CurAppFlow == TAppFlow.ChallengeScreen)
				{
					HudManager.Instance.HideAllItem(false);
				}
				else if (GlobalVars.CurAppFlow == TAppFlow.None)
				{
					HudManager.Instance.HideAllItem(false);
				}
				else if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen)
				{
					HudManager.Instance.HideAllItem(false);
					UIRiddle.Back();
				}
				else if(GlobalVars.CurAppFlow == TAppFlow.TreeScreen)
				{
					HudManager.Instance.SetShowItem(false,false,false,false,false,false,false,false);
				}
				else
				{
					HudManager.Instance.JustShowMainMenu();
				}
				
				// Festival mode overrides every layout chosen above.
				if(FestivalManager.Instance.isFestivalMode)
				{
					HudManager.Instance.HideAllItem(false);
				}
			}
			
			// The type is read before base.ClosePopUpWindow runs, while m_popUpWindow still holds
			// the closing window.
			Type type = m_popUpWindow.GetType();
			if(type == typeof(UIStageInfo))
			{	
				m_bFocus = false;
			}
			if(type == typeof(UIBlockerSelector))
			{
				CameraEffectManager.Singleton.EndBlurRapid();
				if(GlobalVars.UseSFX)
				{
					AudioController.Play("BoardOut");
				}
			}
			if(type == typeof(UIComment))
			{
				CameraEffectManager.Singleton.EndBlurRapid();
				if(GlobalVars.UseSFX)
				{
					AudioController.Play("BoardOut");
				}
			}
		}
		
		// The caller's bCloseAfterHide is not forwarded; false is always passed. OnBackKey treats
		// a false result as having nothing to close.
		return base.ClosePopUpWindow(bClose,false);
	}
	
	/// <summary>
	/// Registers this object as LoginState.Instance and finds the loading panel by its scene name
	/// "LoadingPanel".
	/// </summary>
	public override void OnCreate()
	{
		base.OnCreate();
		LoginState.Instance = this;
		m_loadingPanel = GameObject.Find("LoadingPanel");
	}
	
	/// <summary>
	/// The HUD is chosen by app flow, and in the None flow the HUD is left unchanged. Festival mode
	/// then hides all items. After that, blur, game speed and focus are reset to their defaults.
	/// Achievements are refreshed only when StageAvailableCount is above 1.
	/// </summary>
	public override void DoInitState()
	{
		base.DoInitState();
		
        if (FtueManager.Instance != null)
        {
            FtueManager.Instance.LoadStageFtue(FtueType.Map);
        }
		
		GlobalVars.InvokeStarterStep(StarterStep.ShowLogin);
		
		if(GlobalVars.CurAppFlow == TAppFlow.Map)
		{
			Initor.CheckMapInit();
			MapController.Instance.Show();

			HudManager.Instance.ShowMapItems();
		}
		else if(GlobalVars.CurAppFlow == TAppFlow.RiddleScreen)
		{
			HudManager.Instance.HideAllItem(true);
		}
		else if(GlobalVars.CurAppFlow != TAppFlow.None)
		{
			HudManager.Instance.JustShowMainMenu();
		}
		
		if(FestivalManager.Instance.isFestivalMode)
		{
			HudManager.Instance.HideAllItem(false);
		}
		CameraEffectManager.Singleton.EndBlurRapid();
		CapsConfig.Instance.GameSpeed = 1.0f;
		m_bFocus = false;
		if (ArchivementManager.Instance != null && LocalUser.Current.StageAvailableCount > 1)
		{
			ArchivementManager.Instance.RefreshArchivement();
		}
	}
	
	private static bool m_hasPopAdsDailyReward = false;
	/// <summary>
	/// MapController is updated from here only in the map flow.
	/// </summary>
	public override void Update()
	{
		base.Update();
		
		if(GlobalVars.CurAppFlow == TAppFlow.Map)
		{
			if(MapController.Instance != null)
			{
				MapController.Instance.Update();
			}
		}
		
        if (m_loadingPanel != null)
		{
			// The counter rises only while the panel exists, and the equality check fires once.
			// After removal is scheduled the panel lives about one more second, so the count moves
			// on to 5, 6 and so on without firing again.
			m_updateCount++;
			if (m_updateCount == 4)
			{
				RemoveLoadingPanel();
			}
		}
	}
	
	/// <summary>
	/// If the state leaves before the fourth update, the panel is removed here instead.
	/// </summary>
	public override void DoDeInitState()
	{
		base.DoDeInitState();
		if (m_loadingPanel != null)
		{
			RemoveLoadingPanel();
		}
	}
	
	/// <summary>
	/// Requires a non-null panel that has a TweenAlpha. The fade starts at once. After a 1.0 delay
	/// the panel is destroyed, the application's loading head and bar references are cleared,
	/// unused assets are unloaded and the field is nulled.
	/// </summary>
	protected override void RemoveLoadingPanel()
	{
		m_loadingPanel.GetComponent<TweenAlpha>().PlayForward();
		Timer.AddDelayFunc(1.0f, () => {
			UnityEngine.Object.Destroy(m_loadingPanel);
			Match3Application.Singleton.m_loadingHead = null;
			Match3Application.Singleton.m_loadingBar = null;
			Resources.UnloadUnusedAssets();
			m_loadingPanel = null;
		});
	}
	
	/// <summary>
	/// Guards are checked in order. Some visible windows absorb the key, and some get their own
	/// back handler. After that the top popup is closed if there is one. If not, a visible
	/// full-screen window is closed, and failing that the quit confirmation opens.
	/// </summary>
	public override void OnBackKey()
	{
		base.OnBackKey();

		if(GlobalVars.IsLoading)
		{
			return;
		}

		if(!Match3Application.Singleton.LoadingFinished)
		{
			return;
		}

		if(GlobalVars.LockBackButton)
		{
			return;
		}

		// In the map flow, tutorial and notice windows block the back key.
		if(GlobalVars.CurAppFlow == TAppFlow.Map)
		{	
			if (UIWindowManager.Singleton.IsVisible<UIFTUENew>())
			{
				return;
			}
			// 类似题字显示的时候，不能点击退出游戏
			if (GlobalVars.InMapFTUE)
			{
				return;
			}
			
			// 不能在弹出提示窗口的时候按back
			if (UIWindowManager.Singleton.IsVisible<UINoticeAlert>())
			{
				return;
			}
			
			if(UIWindowManager.Singleton.IsVisible<UIGift>())
			{
				return;
			}
			
			// FTUE神秘礼物
			if (UIWindowManager.Singleton.IsVisible<UINewItem>())
			{
				return;
			}
		}
		
		// A collapsed main menu comes before every window check below.
		if(HudManager.Instance != null && HudManager.Instance.IsMainMenuShowingExtend)
		{
			HudManager.Instance.OnMainBtn();
			return;
		}      
		if (SocialLoginManager.Instance.HasCreatedSocialLoginAdapter() && UIWindowManager.Singleton.GetUIWindow<UISocialLoginConnect>().Visible){
			return;
		}		
		
		if(UIWindowManager.Singleton.IsVisible<UIStory>())
		{
			return;
		}
		if(UIWindowManager.Singleton.IsVisible<UIChangeName>())
		{
			UIWindowManager.Singleton.GetUIWindow<UIChangeName>().OnBack();
			return;
		}
		if(UIWindowManager.Singleton.IsVisible<UIGiftGuide>())
		{
			return;
		}
		if(UIWindowManager.Singleton.IsVisible<UIUserInfo>())
		{
			UIWindowManager.Singleton.GetUIWindow<UIUserInfo>().OnBack();
			return;
		}
		
		if(UIWindowManager.Singleton.IsVisible<UIMessageBox>())
		{
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().OnBackKey();
			return;
		}
		
		// The download progress popup is matched by a substring of its prefab name and cannot be
		// dismissed.
		if(m_popUpWindow != null && m_popUpWindow.prefabName.Contains("UIDownloadProgress"))
		{
			return;
		}
		
		if(UIWindowManager.Singleton.IsVisible<UITimeStage>())
		{
			return;
		}
		if(UIWindowManager.Singleton.IsVisible<UINewVersion>())
		{
			return;
		}
		if(UIWindowManager.Singleton.IsVisible<UIComic>())
		{
			return;
		}
		
		if(!ClosePopUpWindow(true,true))
		{
			if(UIWindowManager.Singleton.IsVisible<UIChallengeList>())
			{
				UIWindowManager.Singleton.GetUIWindow<UIChallengeList>().OnBack(null);
			}
			else if(UIWindowManager.Singleton.IsVisible<UIHalloweenMap>())
			{
				UIWindowManager.Singleton.GetUIWindow<UIHalloweenMap>().OnClickClose();
			}
			else if(UIWindowManager.Singleton.IsVisible<UIChristmasMap>())
			{
				UIWindowManager.Singleton.GetUIWindow<UIChristmasMap>().OnClickClose();
			}
			else if (UIWindowManager.Singleton.IsVisible<UIRiddle>())
			{
				UIWindowManager.Singleton.GetUIWindow<UIRiddle>().HideWindow(true);
			}
			else if(UIWindowManager.Singleton.IsVisible<UIHalloweenMap>())
			{
				UIWindowManager.Singleton.GetUIWindow<UIHalloweenMap>().HideWindow(true);
			}
			else
			{
				// Data is saved before the quit confirmation appears, so progress persists if the
				// user goes on to quit.
				DB.Save();
				PopUpWindow(UIWindowManager.Singleton.CreateWindow<UIQuitConfirm>());
				
				if(GlobalVars.m_curStarterStep == StarterStep.ShowLogin && GameEnviroment.Instance.EnableGA)
				{
					// The event name uses the next starter step number padded to three digits. For
					// example, step number 5 gives "Starter_005_ClickBack".
					StarterStep curStep=GlobalVars.m_curStarterStep+1;
                    string desEvent=string.Format("Starter_{0:D3}_{1}",(int)curStep, "ClickBack");
                    GA_Wrapper.AddDesignEvent(desEvent);
				}
			}
		}
	}
}
