/*
 * Runs the settings popup. OnCreate finds every widget under the "Android" child and registers
 * click handlers for the toggles (push, effects, music, sound, GDPR), test ad buttons, help,
 * social logout, the version label and reward-code redemption. Each toggle flips a global value
 * and swaps its button sprite between "switch-on" and "switch-off", and most also store the new
 * value through DB. OnShow rebuilds those sprites and the visibility of optional widgets from the
 * current values each time the window opens. RefreshMGLoginState turns the social login button
 * into a "More Games" button.
 */
using System;
using System.Linq;
using static BaseApplication;
using UnityEngine;
using GameAnalyticsSDK.Wrapper;

public class UISetting : UIWindow
{
    UILabel m_useridTxt;
    /// <summary>
    /// Found under "UserId"; OnShow hides it and m_useridTxt in both login branches, while m_userID
    /// below, found under "UserID", is the label that shows the numeric id.
    /// </summary>
    UILabel m_userId;
    UILabel m_openeffectTxt;
    UIInput m_rewordCodeTxt;
    UILabel m_userID;
    UIButton m_openPush;
    UIButton m_rewordCodeBtn;
    UIButton m_openEffect;
    UIButton m_music;
    UIButton m_sound;
    UIButton m_devButton;
	UIButton m_gdprBtn;
    UIButton m_socialLoginBtn;
	/// <summary>
	/// Root for every FindComponent lookup in OnCreate; it is activated before those lookups run.
	/// </summary>
	Transform m_mobileTrans;

    public UISetting()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();

        m_mobileTrans = GetChildComponent<Transform>("Android");
		m_mobileTrans.gameObject.SetActive (true);

		m_userId = FindComponent<UILabel>(m_mobileTrans, "UserId");
		m_useridTxt = FindComponent<UILabel>(m_mobileTrans, "UserIdLabel");
		m_openPush = FindComponent<UIButton>(m_mobileTrans, "OpenPushBtn");
		m_openEffect = FindComponent<UIButton>(m_mobileTrans, "OpenEffectBtn");
		m_rewordCodeTxt = FindComponent<UIInput>(m_mobileTrans, "RewordCodeTxt");
		m_rewordCodeBtn = FindComponent<UIButton>(m_mobileTrans, "RewordCodeBtn");
		m_music = FindComponent<UIButton>(m_mobileTrans, "MusicBtn");
		m_sound = FindComponent<UIButton>(m_mobileTrans, "SoundBtn");
		m_socialLoginBtn = FindComponent<UIButton>(m_mobileTrans, "SocialLoginBtn");
		m_gdprBtn = FindComponent<UIButton> (m_mobileTrans, "GDPRBtn");
		UIButton versionBtn = FindComponent<UIButton>(m_mobileTrans, "Version");

        // A tap on the version label opens the developer window only once OpenDevModeOnMobile is
        // true, and the OpenDev reward code is what sets it.
        AddChildComponentMouseClick(versionBtn.gameObject, OpenDev);

        // Opens the logout window only when a social login exists, otherwise the tap does nothing;
        // OnShow also hides this button when no social login exists.
        AddChildComponentMouseClick(m_socialLoginBtn.gameObject, delegate
        {
            if (SocialLoginManager.Instance.HasLogined())
            {
                mCurGameState.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UISocialLogout>());
            }
        });

        m_openeffectTxt = FindComponent<UILabel>(m_mobileTrans, "OpenEffectTxt");

        m_userID = FindComponent<UILabel>(m_mobileTrans, "UserID");


        FindComponent<UILabel>(m_mobileTrans, "Version").text = string.Format(Localization.Get("VersionInfo"), GameEnviroment.Instance.VersionString);

		// In these three ad handlers the readiness check only writes a log line, and the show call
		// below it runs in either case; the reward callbacks only log.
		AddChildComponentMouseClick ("VideoADBtn", delegate {
			if(!GlobalVars.Ads.CanPlayVideo())
			{
				Debug.Log("VideoAD Not Ready");
			}
			Debug.Log("Show Video AD");
			
			GlobalVars.Ads.ShowVideo(() =>
			                         {
				Debug.Log("VideoAD reward");
			});
		});
		

		AddChildComponentMouseClick ("InsAdBtn", delegate {
			if(!GlobalVars.Ads.IsInsertADReady())
			{
				Debug.Log("InsertAD Not Ready");
			}
			Debug.Log("Show InsertAD");
			
			GlobalVars.Ads.ShowInsertAD();
		});
		
		AddChildComponentMouseClick ("GiftAdBtn", delegate {
			if(!GlobalVars.Ads.IsGiftAdAvailable())
			{
				Debug.Log("GiftAD Not Ready");
			}
			Debug.Log("Show Gift AD");
			
			GlobalVars.Ads.ShowGiftAd(() =>
			                          {
				Debug.Log("GiftAD reward");
			});
		});

		// Closes the window first; with the TestAD setting on, it then plays a video ad with an
		// empty callback.
		AddChildComponentMouseClick (m_mobileTrans, "CloseBtn", delegate {
			LoginState.Instance.ClosePopUpWindow();
			if(GameEnviroment.Instance.TestAD)
			{
				if(!GlobalVars.Ads.CanPlayVideo())
				{
					Debug.Log("Video Not Ready");
				}
				GlobalVars.Ads.ShowVideo(() =>
				                         {

				});
			}
		});
		// UsePush is an int where 1 means on and any other value means off; the new value is
		// stored under "UsePush" after either branch.
		AddChildComponentMouseClick (m_mobileTrans, "OpenPushBtn", delegate {
			if (GlobalVars.UsePush == 1) {
				m_openPush.normalSprite = "switch-off";
				GlobalVars.UsePush = 0;
			} else {
				m_openPush.normalSprite = "switch-on";
				GlobalVars.UsePush = 1;
			}
			DB.SetInt("UsePush" , GlobalVars.UsePush);
		});
		
		// Stored as 1 or 0 under "MoreEffect", the same key OnShow reads back to set
		// UseShaderEffects.
		AddChildComponentMouseClick (m_mobileTrans, "OpenEffectBtn", delegate {
			if(GameEnviroment.Instance.UseShaderEffects) {
				m_openEffect.normalSprite = "switch-off";
				GameEnviroment.Instance.UseShaderEffects = false;
				DB.SetInt("MoreEffect" , 0);
			} else {
				m_openEffect.normalSprite = "switch-on";
				GameEnviroment.Instance.UseShaderEffects = true;
				DB.SetInt("MoreEffect" , 1);
			}
		});

		AddChildComponentMouseClick (m_mobileTrans, "MusicBtn", delegate {
			if (GlobalVars.UseMusic)
            {
				m_music.normalSprite = "switch-off";
				GlobalVars.UseMusic = false;
				DB.SetInt("Music" , 0);
            }
			else
            {
				m_music.normalSprite = "switch-on";
				GlobalVars.UseMusic = true;
				DB.SetInt("Music" , 1);
            }
            // The audio controller learns the new state in both branches, but MapMusic is
            // restarted only when music has just been turned on.
            AudioController.EnableMusic(GlobalVars.UseMusic);

            if (GlobalVars.UseMusic)
            {
                AudioController.PlayMusic("MapMusic");
            }
		});
		
		AddChildComponentMouseClick (m_mobileTrans, "SoundBtn", delegate {
			if (GlobalVars.UseSFX)
            {
				m_sound.normalSprite = "switch-off";
				GlobalVars.UseSFX = false;
				DB.SetInt("SFX" , 0);
            }
			else
            {
				m_sound.normalSprite = "switch-on";
				GlobalVars.UseSFX = true;
				DB.SetInt("SFX" , 1);
            }
            // DisableAudio is kept as the inverse of UseSFX.
            SingletonMonoBehaviour<AudioController>.Instance.DisableAudio = !GlobalVars.UseSFX;
		});

		// The sprite is chosen from the old value before the flip, so a setting that was on shows
		// "switch-off" afterwards. Unlike the other toggles, nothing is written to DB here; the
		// new value goes to GDPRManager.
		AddChildComponentMouseClick (m_mobileTrans, "GDPRBtn", delegate {
			if(GlobalVars.UseGDPR)
			{
				m_gdprBtn.normalSprite = "switch-off";
			}
			else
			{
				m_gdprBtn.normalSprite = "switch-on";
			}

			GlobalVars.UseGDPR = !GlobalVars.UseGDPR;
			GDPRManager.SetGDPR(GlobalVars.UseGDPR);

		});
		
		AddChildComponentMouseClick (m_mobileTrans, "HelpBtn", delegate {
			mCurGameState.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UIHowToPlay>());
		});

		// Closes this popup, starts the wait window with the value 30, a wait message, the result
		// callback and a delegate that hides the wait window, then sends the code with the wait
		// window's EndWait as the completion.
		AddChildComponentMouseClick (m_rewordCodeBtn.gameObject, delegate {
			mCurGameState.ClosePopUpWindow(true);
			UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWaitRewardCode(30, Localization.Get("WaitForRewardCode"), delegate(RewardState state, CloudReward reward)
		    {
			// States are checked in order: no login and server error both report a connection
			// failure, then a null reward means an unknown code, so reward is non-null from here
			// on.
			if(state == RewardState.UnLogin)
			{
				UIMessageBox.Show(Localization.Get("Can't connect server!"), true, null, "UIMessageTitle");
					return;
			}
			else if(state == RewardState.SeverError)
			{
				UIMessageBox.Show(Localization.Get("Can't connect server!"), true, null, "UIMessageTitle");
					return;
			}
			else if(reward == null)
			{
				UIMessageBox.Show(Localization.Get("RewardCodeNotExist"), true, null, "UIMessageTitle");
					return;
			}
			
			// A code is refused before its start time, after its end time, or when the server
			// does not know it.
			if(System.DateTime.Now < reward.StartTime || System.DateTime.Now > reward.EndTime || state == RewardState.CodeNotExist)
			{
				UIMessageBox.Show(Localization.Get("RewardCodeNotExist"), true, null, "UIMessageTitle");
					return;
			}
			else if(state == RewardState.AlreadyUsed)
			{
				UIMessageBox.Show(Localization.Get("RewardHasBeenUsed"), true, null, "UIMessageTitle");
					return;
			}
			
			// Only a success state grants anything; any other state that got past the checks above
			// ends without a message.
			if(state == RewardState.GetRewardSuccess)
			{
				if(reward.RewardType == RewardCodeGives.FreeCoins)
				{
					// Value1 is converted to an int for the grant, but the message shows Value1 as
					// it is.
					int coins = Convert.ToInt32(reward.Value1);
					PaymentManager.GetInstance().AddCoins(coins);
					if (GameEnviroment.Instance.EnableGA) {
						GA_Wrapper.AddDesignEvent ("GetFreeCoins:CloudRewardCode", coins);
					}
					UIMessageBox.Show(string.Format(Localization.Get("RewardCodeGold"), reward.Value1), false, null, "UIMessageTitle");
				}
				else if(reward.RewardType == RewardCodeGives.CP)
				{
					int cp = Convert.ToInt32(reward.Value1);
					PetManager.Singleton.AddPetPoint(cp);
					UIMessageBox.Show(string.Format(Localization.Get("RewardCodeCP"), reward.Value1), false, null, "UIMessageTitle");
				}
				else if(reward.RewardType == RewardCodeGives.Heart)
				{
					HeartManager.AddHeart(Convert.ToInt32(reward.Value1));
					UIMessageBox.Show(string.Format(Localization.Get("RewardCodeHeart"), reward.Value1, HeartManager.HeartCount), false, null, "UIMessageTitle");
				}
                else if (reward.RewardType == RewardCodeGives.JumpStage)
                {
                    // The target stage count is capped at the total. With 100 stages, a Value1 of
                    // 40 gives 40 finished and 41 available, while a Value1 of 150 gives 100
                    // finished and 100 available, because there is no stage after the last.
                    LocalUser.Current.FinishedStageCount = Math.Min(CapsConfig.TotalStageCount, TypeExtend.ToInt(reward.Value1));
                    if (LocalUser.Current.FinishedStageCount == CapsConfig.TotalStageCount)
                    {
                        LocalUser.Current.StageAvailableCount = LocalUser.Current.FinishedStageCount;
                    }
                    else
                    {
                        LocalUser.Current.StageAvailableCount = LocalUser.Current.FinishedStageCount + 1;
                    }
                    // Every stage below the finished count gets score 99999 and 3 stars, and every
                    // other stage is reset to zero, so a smaller Value1 also clears progress
                    // already made.
                    for (int i = 0; i < CapsConfig.TotalStageCount; i++)
                    {
                        if (i < LocalUser.Current.FinishedStageCount)
                        {
                            LocalUser.Current.StageScores[i] = 99999;
                            LocalUser.Current.StageStars[i] = 3;
                        }
                        else
                        {
                            LocalUser.Current.StageScores[i] = 0;
                            LocalUser.Current.StageStars[i] = 0;
                        }
                    }
                    // The star total is recomputed from the rewritten arrays, then the arrays and
                    // counts are stored locally before the upload, the achievement refresh and the
                    // map reset.
                    LocalUser.Current.SumStars();
                    DB.SetIntArray("StageScores", LocalUser.Current.StageScores);
                    DB.SetIntArray("StageStars", LocalUser.Current.StageStars);
                    DB.SetInt("StageAvailableCount", LocalUser.Current.StageAvailableCount);
                    DB.SetInt("FinishedStageCount", LocalUser.Current.FinishedStageCount);
                    

                    CloudLoginManager.Instance.UploadUserData();
                    ArchivementManager.Instance.RefreshArchivement();
                    MapController.Instance.ChangeMapArea(0, true);

                    UIMessageBox.Show(string.Format(Localization.Get("JumpStageSuccess"), LocalUser.Current.StageAvailableCount), false, null, "UIMessageTitle");
                }
				else if(reward.RewardType == RewardCodeGives.OpenDev)
				{
					// This is the flag OpenDev checks; no message box is shown for this reward
					// type.
					GameEnviroment.Instance.OpenDevModeOnMobile = true;
				}
			}
		}, delegate() {
				UIWindowManager.Singleton.GetUIWindow<UIWait>().HideWindow();
		});
		// The typed code is upper-cased before it is sent.
		CloudStore.Instance.OpenRewardCode(m_rewordCodeTxt.value.ToUpper(), UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait);
		});
		
		// In wide mode the whole window is scaled to 80% on every axis.
		if (BaseApplication.BaseSingleton.IsWideMode )
		{
			this.mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
    }

    /// <summary>
    /// Handler for the version label, which opens the developer window only when dev mode has been
    /// switched on.
    /// </summary>
    void OpenDev()
    {
        if (GameEnviroment.Instance.OpenDevModeOnMobile)
        {
            LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIDevelopControl>());
        }
    }

    /// <summary>
    /// Runs each time the window opens and sets every switch sprite from the current global values,
    /// so changes made outside this window show up.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        // The effect widgets are hidden here and made active again further down in the same call,
        // so they end up visible.
        m_openEffect.gameObject.SetActive(false);
        m_openeffectTxt.gameObject.SetActive(false);

		if (CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess) 
		{
			// The numeric id is shown only after a successful cloud login; otherwise the label is
			// cleared.
			m_userID.text = "UserID = " + CloudLoginManager.Instance.CurrentUser.NumberId;
		}
		else
		{
			m_userID.text = string.Empty;
		}

        if (GlobalVars.UsePush == 1)
        {
            m_openPush.normalSprite = "switch-on";
        }
        else
        {
            m_openPush.normalSprite = "switch-off";
        }

		if (GameEnviroment.Instance.UseRewardCode) 
		{
			m_rewordCodeTxt.gameObject.SetActive(true);
			m_rewordCodeBtn.gameObject.SetActive(true);

			// Clears any code typed during an earlier opening.
			m_rewordCodeTxt.value = string.Empty;

		} 
		else 
		{
			m_rewordCodeTxt.gameObject.SetActive(false);
			m_rewordCodeBtn.gameObject.SetActive(false);
		}
		
        // Both branches hide the two id widgets; only the success branch also sets the label text.
        if (CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess)
        {
			m_userId.gameObject.SetActive(false);
			m_useridTxt.gameObject.SetActive(false);

            m_userId.text = "login success";
        }
        else
        {
			m_userId.gameObject.SetActive(false);
			m_useridTxt.gameObject.SetActive(false);
        }

        m_openEffect.gameObject.SetActive(true);
        m_openeffectTxt.gameObject.SetActive(true);
        // The effects flag is reloaded from storage here, so any stored value above zero turns
        // effects on, and a missing key is read as whatever DB.GetInt returns for it.
        GameEnviroment.Instance.UseShaderEffects = DB.GetInt("MoreEffect") > 0 ? true : false;

        if (GameEnviroment.Instance.UseShaderEffects)
        {
            m_openEffect.normalSprite = "switch-on";
        }
        else
        {
            m_openEffect.normalSprite = "switch-off";
        }

        if (GlobalVars.UseMusic)
        {
            m_music.normalSprite = "switch-on";
        }
        else
        {
            m_music.normalSprite = "switch-off";
        }

        if (GlobalVars.UseSFX)
        {
            m_sound.normalSprite = "switch-on";
        }
        else
        {
            m_sound.normalSprite = "switch-off";
        }

		// Unlike the other buttons, the GDPR button is checked for null before its sprite is set.
		if (m_gdprBtn != null) 
		{
			if(GlobalVars.UseGDPR)
			{
				m_gdprBtn.normalSprite = "switch-on";
			}
			else
			{
				m_gdprBtn.normalSprite = "switch-off";
			}
		}

		if (SocialLoginManager.Instance.HasLogined())
		{
			m_socialLoginBtn.gameObject.SetActive(true);
			SocialLoginManager.Instance.RefreshLoginBtn(m_socialLoginBtn.gameObject);
		}
		else
		{
			m_socialLoginBtn.gameObject.SetActive(false);
		}

		// The GDPR button is only switched on here, for European users; nothing in this window
		// switches it off.
		if (GDPRManager.isEuropn)
		{
			var gdprbtn = GetChildComponent<Transform> ("GDPRBtn");

			if(gdprbtn != null)
			{
				gdprbtn.gameObject.SetActive(true);
			}
		}

		GlobalVars.Ads.PingAD ();
    }

	/// <summary>
	/// Shows the social login button, swaps its sprite, sets the text label's local x to 0 with the
	/// text "More Games", and hides the icon.
	/// </summary>
	public void RefreshMGLoginState()
	{
		// show mg login menu
		m_socialLoginBtn.gameObject.SetActive(true);
		m_socialLoginBtn.normalSprite = "BtnFacebook";

		var texttrans = UIToolkits.FindComponent<UILabel>(m_socialLoginBtn.transform, "SocialText");
		texttrans.transform.LocalPositionX(0f);
		texttrans.text = "More Games";
		
		UIToolkits.FindComponent<UISprite>(m_socialLoginBtn.transform, "Icon").gameObject.SetActive(false);
	}
}
