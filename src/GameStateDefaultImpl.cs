/*
 * The in-game state of the match-3 app: it creates the board's windows, starts GameLogic a few
 * frames after init, then drives its Update and FixedUpdate each frame. Every in-game popup goes
 * through PopUpWindow, which pauses the game, blurs the board, picks which HUD items stay visible
 * and starts any tutorial steps tied to that window. ClosePopUpWindow undoes the blur, resumes
 * play once no stacked popups remain and runs tutorial steps for the closing window. Quit, retry,
 * store and end-of-game flows choose a window from the app flow, skin, piggy-bank and stage
 * progress. Leaving the state clears the game and queues map popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStateDefaultImpl : GameState
{
    private UINoMoreHearts m_noMoreHearts;
    /// <summary>
    /// Looked up on the first PopUpStoreUI call and reused on every later call.
    /// </summary>
    private UIStore m_storeUI;

    /// <summary>
    /// Passed to the interstitial ad call; it is set only for the JellyJam skin, and nothing in
    /// this class clears it, so once set it stays set for this instance.
    /// </summary>
    private string backToMap = string.Empty;

    public override void PopUpQuitGameUI(bool confirm = true)
    {
        if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            backToMap = "backToMap";
        }
        // The JellyJam flag above is set before this check, so it still takes effect when a
        // finished stage makes the quit request a no-op.
        if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam && GameLogic.Singleton.IsStageFinish())
            return;

        if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge)
        {
            // With confirmation, the first callback, paired with the Back label, only closes the
            // popup; the second, paired with Quit, closes it and quits while submitting results.
            // Without confirmation the challenge is quit without submitting.
            if (confirm)
            {
                UIMessageBox.MessageMode = UIMessageBox.ButtonMode.LeftOk_RightCancle;
                UIMessageBox.ShowConfirm(Localization.Get("UIChallengeQuitAlert"), true, () =>
                    {
                        ClosePopUpWindow(true);
                    },()=>
                    {
                        ClosePopUpWindow(true);
                        QuitChallenge(true);
                    }, Localization.Get("BackBtn"), Localization.Get("QuitBtn"));
            }
            else
            {
                QuitChallenge(false);
            }
        }
        else if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
        {
            PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIQuitGame>());
        }
        else if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal)
        {
            // When the playing stage's step limit no longer matches the stored stage data, the
            // UIQuitGame window asks first; when they still match, the player goes straight to the
            // map with no prompt.
            if (GlobalVars.CurStageData.StepLimit != GameLogic.Singleton.PlayingStageData.StepLimit)
            {
                PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIQuitGame>());
            }
            else
            {
                // An interstitial ad is tried only for players who have not bought ad removal and
                // when analytics is enabled; the refresh event is sent to both analytics services
                // only if ShowInsertAD reports success.
                if (!GlobalVars.Ads.HasBuyRemoveAds && GameEnviroment.Instance.EnableGA && GlobalVars.Ads.ShowInsertAD(false, backToMap))
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:Refresh");
					UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:Refresh");
                }

                GlobalVars.GotoMap();
                // Festival mode shows its own map instead of recovering a heart on exit.
                if (FestivalManager.Instance.isFestivalMode)
                {
                    FestivalManager.Instance.ShowFestivalMap();
                }
                else
                {
                    HeartManager.ExitStageRecoverHeart();
                }
            }
        }
    }

    protected override void QuitChallenge(bool submitData = true)
    {
        // Results are submitted and the board, along with temporary pet items, is cleared before
        // the loading screen, so the map is rebuilt from a cleared game.
        RankManager.Singleton.QuitChallenge(submitData);
        GameLogic.Singleton.ClearGame();
        GameUserItemManager.Instance.ClearTemporaryPetItem();
        UILoading.ShowLoading(() =>
        {
            BackToMap();
            // Resets the current stage to the player's furthest available stage after returning to
            // the map.
            GlobalVars.CurStageNum = LocalUser.Current.StageAvailableCount;
            UILoading.HideLoading();
            if (ChallengeManager.HasChallengeToday())
            {
                MapPopManager.PopActivite();
            }
        });
    }

    /// <summary>
    /// Quitting counts as a failure: the fail reason is set to QuitBySelf before the end animation
    /// plays, and open popups are closed immediately rather than after their hide animation.
    /// </summary>
    public override void QuitGame()
    {
        ActivityManager.Singleton.SaveDailyActivityProgress();
        GameState.Instance.ClosePopUpWindow(true, false);
        GameLogic.Singleton.SetGameFailReason(TGameFailReason.QuitBySelf);
        GameLogic.Singleton.PlayEndGameAnim(false);
        GameLogic.Singleton.HideUI(true);

        if (GameEnviroment.Instance.EnableGA)
        {
            // The stage number is zero-padded to three digits, so stage 7 logs
            // "QuitBySelf:CookyLevel007".
            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent(string.Format("QuitBySelf:CookyLevel{0:D3}", GlobalVars.CurStageNum));
        }

        UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().Mode = UIStageTarget.TargetMode.GameFailed;
        // The target window is shown in failed mode and hidden 0.3 seconds after it finishes
        // showing.
        UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().ShowWindow(() =>
        {
            Timer.AddDelayFunc(0.3f, () =>
            {
                UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().HideWindow(true);
            });
        });

        if (GlobalVars.UseSFX)
        {
            AudioController.PauseMusic(1f);
            AudioController.Play("GameFailed");
            // Music stays paused while the fail sound plays and is unpaused two seconds later.
            Timer.AddDelayFunc(2.0f, () =>
            {
                AudioController.UnpauseMusic(2f);
            });
        }

    }

    public override void PopUpGameEndUI()
    {
        // The board is refreshed before showing, so the end window reflects the final game state.
        UIWindowManager.Singleton.GetUIWindow<UIGameEnd>().RefreshBoard();
        PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIGameEnd>());
    }
    public override void PopUpGameEndSpecialUI()
    {
        PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIGameEndSpecial>());
    }

    public override void PopUpRetryUI(bool bShowReduceHeart)
    {
        // The piggy-bank branch applies when the piggy is open or configured to open at the
        // current stage; otherwise the same devil-reward/retry choice below runs without piggy
        // handling.
        if (PiggyManager.Instance.IsPiggyOpen || PiggyManager.Instance.GetOpenState(GlobalVars.CurStageNum))
        {
            if (GameLogic.Singleton.IsStageFinish() && GameLogic.Singleton.GetFailReason() == TGameFailReason.Default)
            {
                // A full piggy lets the retry window appear while FinishLevelTimes is 0 to 3,
                // incrementing it each time, so at most four times; after that, or when the piggy
                // is not full, a newly created UIPiggyEffect window is shown instead.
                if (PiggyManager.Instance.IsPiggyFull() && PiggyManager.Instance.FinishLevelTimes < 4)
                {
                    PiggyManager.Instance.FinishLevelTimes++;
                    PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIRetry>());
                }
                else
                {
                    GameState.Instance.PopUpWindow(UIWindowManager.Singleton.CreateWindow<UIPiggyEffect>());
                }
            }
            else
            {
                HardStage hardStage = CapsConfig.GetHardStage(GlobalVars.CurStageNum);
                // Devil rewards appear only on the player's frontier stage that is a configured
                // hard stage, not yet finished, and finished with the Default fail reason; for
                // example, with 30 stages available, 29 finished and stage 30 played, it
                // qualifies.
                if (LocalUser.Current.StageAvailableCount == GlobalVars.CurStageNum &&
                    LocalUser.Current.FinishedStageCount < GlobalVars.CurStageNum && hardStage != null && GameLogic.Singleton.IsStageFinish() &&
                    GameLogic.Singleton.GetFailReason() == TGameFailReason.Default)
                {
                    PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIDevilRewards>());
                }
                else
                {
                    // The reduce-heart flag must be set on the retry window before it is popped
                    // up.
                    if (bShowReduceHeart)
                    {
                        UIWindowManager.Singleton.GetUIWindow<UIRetry>().SetShowReduceHeart();
                    }

                    PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIRetry>());
                }
            }
        }
        else
        {
            HardStage hardStage = CapsConfig.GetHardStage(GlobalVars.CurStageNum);
            if (LocalUser.Current.StageAvailableCount == GlobalVars.CurStageNum &&
                LocalUser.Current.FinishedStageCount < GlobalVars.CurStageNum && hardStage != null && GameLogic.Singleton.IsStageFinish() &&
                GameLogic.Singleton.GetFailReason() == TGameFailReason.Default)
            {
                PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIDevilRewards>());
            }
            else
            {
                if (bShowReduceHeart)
                {
                    UIWindowManager.Singleton.GetUIWindow<UIRetry>().SetShowReduceHeart();
                }

                PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIRetry>());
            }
        }
    }

    public override void PopUpChallengeStageUI(bool refresh = true)
    {
        if (refresh)
        {
            UIWindowManager.Singleton.GetUIWindow<UIChallengeStage>().Refresh();
        }
        PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIChallengeStage>());
    }

    public override void PopUpStoreUI(UIStore.StoreTab tabindex = UIStore.StoreTab.COIN, bool popsub = true)
    {
		// A HideStore value of 1 replaces the store with a message and nothing is opened.
		if (GameEnviroment.Instance.HideStore == 1)
		{
			UIMessageBox.Show(Localization.Get("StoreHided"));
			return;
		}

        if (m_storeUI == null)
        {
            m_storeUI = UIWindowManager.Singleton.GetUIWindow<UIStore>();
        }
        m_storeUI.SetTab(tabindex);
        // With the default popsub of true the store opens as a sub-window; false opens it as the
        // main popup.
        if (!popsub)
        {
            PopUpWindow(m_storeUI);
        }
        else
        {
            PopUpSubWindow(m_storeUI);
        }
    }

    public override void PopUpStageInfo()
    {
        PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIStageInfo>());
    }

    public override void PopUpWindow(UIWindow pWindow)
    {
        // A null window is ignored, so callers can pass lookups directly.
        if (pWindow == null) return;
        UIWindow ftuemask = null;
        // A mask window is shown while the popup opens when the current tutorial has a step for
        // this window's prefab.
        if (FtueManager.Instance != null && FtueManager.Instance.CurrentFtue != null && FtueManager.Instance.CurrentFtue.HasPopWindowFtue(pWindow.prefabName))
        {
            ftuemask = UIWindowManager.Singleton.CreateWindow<UIWindow>("UIFTUEMask");
            ftuemask.ShowWindow();
        }
        // After the window finishes showing, tutorial steps for phase 0 of this prefab are loaded
        // into UIFTUENew; closing uses phase 1.
        pWindow.SetShowWindowCallback(() =>
        {
            if (FtueManager.Instance != null && FtueManager.Instance.HasFtue())
            {
                List<FtueItem> ftueData = FtueManager.Instance.CurrentFtue.GetWindowFtue(pWindow.prefabName, 0);
                if (ftueData.Count > 0)
                {
                    FtueManager.Instance.ChangeUIParent(true);
                    UIFTUENew ftuenew = UIWindowManager.Singleton.GetUIWindow<UIFTUENew>();
                    ftuenew.LoadFtueData(ftueData);
                    ftuenew.SetShowWindowCallback(() =>
                    {
                        ftuemask.HideWindow();
                    });
                    ftuenew.ShowFTUE();

                }
            }
        });

        base.PopUpWindow(pWindow);
        // Every popup pauses the game; ClosePopUpWindow resumes it.
        GameLogic.Singleton.PauseGame();

        Type t = pWindow.GetType();
        // UIGameEnd gets a different first blur argument from all other windows; UIPiggyEffect and
        // UIGameEndConfirm then get a second blur call with all arguments false.
        if (!t.Equals(typeof(UIGameEnd)))
        {
            CameraEffectManager.Singleton.BlurGameArea(true, false, true);
        }
        else
        {
            CameraEffectManager.Singleton.BlurGameArea(false, false, true);
        }
        if (t.Equals(typeof(UIPiggyEffect)) || t.Equals(typeof(UIGameEndConfirm)))
        {
            CameraEffectManager.Singleton.BlurGameArea(false, false, false);
        }

        // Each popup type decides which HUD items stay visible; any type not listed hides them
        // all.
        if (t.Equals(typeof(UIGetItem)) || t.Equals(typeof(UIGameEnd)) || t.Equals(typeof(UIStore)))
        {
            HudManager.Instance.SetShowItem(true, false, false, false, false, false, false, false);
        }
        else if (t.Equals(typeof(UINoMoreHearts)) || t.Equals(typeof(UIRetry)))
        {
            HudManager.Instance.SetShowItem(false, true, false, false, false, false, false, false);
        }
        else if (t.Equals(typeof(UIDevilRewards)))
        {
            HudManager.Instance.SetShowItem(true, false, false, true, false, false, false, false);
        }
        else if (t.Equals(typeof(UINewItem)))
        {
            HudManager.Instance.SetShowItem(true, false, false, true, false, false, false, false);
        }
        else
        {
            HudManager.Instance.HideAllItem(false);
        }
    }

    public override bool ClosePopUpWindow(bool bClose = true, bool bCloseAfterHide = true)
    {
        // Nothing but the base close runs when no popup is open.
        if (m_popUpWindow != null)
        {
            Type t = m_popUpWindow.GetType();

            // The game resumes and the main menu returns only when the stage has a nonzero step
            // limit and no stacked popups remain beneath this one.
            if (GameLogic.Singleton.PlayingStageData.StepLimit != 0 && m_popUpWindowStack.Count == 0)
            {
                HudManager.Instance.JustShowMainMenu();
                GameLogic.Singleton.ResumeGame();
            }
            CameraEffectManager.Singleton.BlurGameArea(false, false, false);
            // The closing window is captured in a local so the hide callback uses it even if
            // m_popUpWindow changes before the hide finishes.
            UIWindow tmpwindow = m_popUpWindow;
            m_popUpWindow.SetHideWindowCallback(() =>
            {
                if (FtueManager.Instance != null && FtueManager.Instance.HasFtue())
                {
                    // Phase 1 selects the tutorial steps that run after this window hides.
                    List<FtueItem> ftueData = FtueManager.Instance.CurrentFtue.GetWindowFtue(tmpwindow.prefabName, 1);
                    if (ftueData.Count > 0)
                    {
                        FtueManager.Instance.ChangeUIParent(false);
                        UIFTUENew ftuenew = UIWindowManager.Singleton.GetUIWindow<UIFTUENew>();
                        ftuenew.LoadFtueData(ftueData);
                        ftuenew.ShowFTUE();
                    }
                }
            });
        }

        // The caller's bCloseAfterHide is not forwarded; the base always gets false.
        return base.ClosePopUpWindow(bClose, false);
    }

    #region BaseState 成员
    public override void OnCreate()
    {
        base.OnCreate();
        Debug.Log("OnCreate Game State");

        // The static instance is set before the game area and windows are created.
        GameState.Instance = this;

        GameArea = Match3Application.Singleton.LoadGameArea();

        GameArea.SetActive(true);

        // These windows are created once here and looked up later by type or name.
        UIWindowManager.Singleton.CreateWindow<UIGameHead>();
        UIWindowManager.Singleton.CreateWindow<UIWindow>("UIBloomingTime", UIWindowManager.Anchor.Center, true, true);
        UIWindowManager.Singleton.CreateWindow<UIWindow>("UIShowTime", UIWindowManager.Anchor.Center, true, true);
        UIWindowManager.Singleton.CreateWindow<UIGameBottom>();
        UIWindowManager.Singleton.CreateWindow<UIRetry>();
        UIWindowManager.Singleton.CreateWindow<UIQuitGame>();
        Debug.Log("OnCreate Game State Finished");
        // GameLogic is constructed last, after the game area and windows exist.
        new GameLogic();
    }

    public override void DoInitState()
    {
        base.DoInitState();
        Debug.Log("DoInitGameState");
        if (FtueManager.Instance != null)
        {
            FtueManager.Instance.InitFtue();
            // Tutorial data is reset and then loaded for in-game steps before GameLogic is
            // initialised.
            FtueManager.Instance.LoadStageFtue(FtueType.Game);
        }

        GameLogic.Singleton.Init(-1);
        // Clearing the started flag and zeroing the counter below makes Update start GameLogic
        // again a few frames later.
        m_bGameLogicStarted = false;
        UIWindowManager.Singleton.GetUIWindow<UIGameBackground>().ShowGameBackground();
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            // Wide screens scale the background by 1.13 on both axes.
            UIWindowManager.Singleton.GetUIWindow<UIGameBackground>().mUIObject.transform.localScale = new Vector3(1.13f, 1.13f, 1);
        }
        m_waitLoadingCount = 0;

        CameraEffectManager.Singleton.EndBlurRapid();

        // Game speed is reset to normal for every new game.
        CapsConfig.Instance.GameSpeed = 1;

        UIWindowManager.Singleton.GetUIWindow<UICloudConnect>().HideWindow(true);
    }

    public override void DoDeInitState()
    {
        base.DoDeInitState();
        // Head windows are hidden only if visible, since normal and challenge games use different
        // heads.
        if (UIWindowManager.Singleton.IsVisible<UIGameHead>())
        {
            UIWindowManager.Singleton.GetUIWindow<UIGameHead>().HideWindow(false);
        }

        if (UIWindowManager.Singleton.IsVisible<UIGameChallengeHead>())
        {
            UIWindowManager.Singleton.GetUIWindow<UIGameChallengeHead>().HideWindow(false);
        }

        UIWindowManager.Singleton.GetUIWindow<UIGameBottom>().HideWindow(false);
        UIWindowManager.Singleton.GetUIWindow<UIGameBackground>().HideWindow(false);

        GameLogic.Singleton.ClearGame();
        // Clears any pending stage jump so it does not carry into the next game.
        GlobalVars.JumpStageNum = 0;

        if (!FestivalManager.Instance.isFestivalMode)
        {
            // After a normal game, a gift bag is offered, then one of daily reward or lucky draw,
            // chosen by Seed.Next(0, 2).
            if (GlobalVars.LastFlow == TAppFlow.GameMode_Normal)
            {
                MapPopManager.PopGiftBag(GiftBagManager.PopPos.Login);

                if (GlobalVars.Seed.Next(0, 2) == 1)
                {
                    MapPopManager.PopDailyReward();
                }
                else
                {
                    MapPopManager.PopLuckyDraw();
                }
            }

            // Each branch tries one map popup and falls back to the other when the first returns
            // false; with a challenge today the activity popup is always tried first.
            bool hasChallenge = ChallengeManager.HasChallengeToday();
            if (!hasChallenge)
            {
                if (GlobalVars.Seed.Next(0, 2) == 1)
                {
                    if (!MapPopManager.PopStartChallengeFromNormalGame())
                    {
                        MapPopManager.PopActivite();
                    }
                }
                else
                {
                    if (!MapPopManager.PopActivite())
                    {
                        MapPopManager.PopStartChallengeFromNormalGame();
                    }
                }
            }
            else
            {
                if (!MapPopManager.PopActivite())
                {
                    MapPopManager.PopStartChallengeFromNormalGame();
                }
            }
        }
    }

    public override void Update()
    {
        base.Update();
        try
        {
            // Counts Update calls from 0; -1 means counting has stopped.
            if (m_waitLoadingCount > -1)
            {
                m_waitLoadingCount++;
            }
            // On the third Update after init the counter reaches 3 and exceeds 2, so the start
            // effect plays, loading is hidden and counting stops at -1.
            if (!m_bGameLogicStarted && m_waitLoadingCount > 2)
            {
                m_waitLoadingCount = -1;
                HudManager.Instance.HideAllItem(false);
                GameLogic.Singleton.PlayStartEffect();
                m_bGameLogicStarted = true;
                UILoading.HideLoading(null);
            }

            // GameLogic updates from the same frame it starts in.
            if (m_bGameLogicStarted)
            {
                GameLogic.Singleton.Update();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            if (GlobalVars.EditStageMode)
            {
                Debug.LogError("报错自动 Ctrl Z");
                GameLogic.Singleton.CtrlZ();
            }
        }
    }
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        // Physics-step logic runs only after the start delay in Update has passed.
        if (m_bGameLogicStarted)
        {
            try
            {
                GameLogic.Singleton.FixedUpdate();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                if (GlobalVars.EditStageMode)
                {
                    Debug.LogError("报错自动 Ctrl Z");
                    GameLogic.Singleton.CtrlZ();
                }
            }
        }
    }

    public override void OnBackKey()
    {
        base.OnBackKey();
        // The back key does nothing while loading, when locked, or when NeedPlayArearTip is 1.
        if (GlobalVars.IsLoading)
            return;
        if (GlobalVars.LockBackButton)
            return;
        if (GlobalVars.NeedPlayArearTip == 1)
            return;
        // Checks run in priority order and the first matching window handles the key and stops
        // further handling.
        if (UIWindowManager.Singleton.IsVisible<UIMessageBox>())
        {
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().OnBackKey();
            return;
        }
        if (UIWindowManager.Singleton.IsVisible<UIGift>())
        {
            UIWindowManager.Singleton.GetUIWindow<UIGift>().OnBack();
            return;
        }
        if (UIWindowManager.Singleton.GetUIWindow<UIGameBottom>().IsItemShown)
        {
            UIWindowManager.Singleton.GetUIWindow<UIGameBottom>().HideUseItemState();
            return;
        }
        // These windows cannot be dismissed with the back key.
        if (UIWindowManager.Singleton.IsVisible<UIGameEnd>()) return;
        if (UIWindowManager.Singleton.IsVisible<UIFTUE>()) return;
        if (UIWindowManager.Singleton.IsVisible<UINewItem>()) return;
        if (UIWindowManager.Singleton.IsVisible<UIFTUENew>()) return;
        if (UIWindowManager.Singleton.IsVisible<UIStageTarget>()) return;

        // While the main menu is shown, back acts as its quit button.
        if (HudManager.Instance.m_bShowMainMenu)
        {
            HudManager.Instance.OnQuitClicked();
            return;
        }

        if (UIWindowManager.Singleton.IsVisible<UIGetItem>())
        {
            // A visible UIGetItem that is not the current popup is hidden, and handling continues.
            if (!(GetPopUpWindow() is UIGetItem))
            {
                UIWindowManager.Singleton.GetUIWindow<UIGetItem>().HideWindow();
            }
        }

        if (UIWindowManager.Singleton.IsVisible<UIChallengeStage>())
        {
            UIWindowManager.Singleton.GetUIWindow<UIChallengeStage>().OnBack();
            return;
        }

        if (UIWindowManager.Singleton.IsVisible<UIDevilRewards>())
        {
            return;
        }

        // With the menu extended, the quit flow starts, and the popup close below still runs
        // afterwards.
        if (HudManager.Instance.IsMainMenuShowingExtend)
        {
            PopUpQuitGameUI();
        }

        // Any remaining popup is closed, which resumes play when it was the last one.
        ClosePopUpWindow(true, true);
    }

    public override void BackToMap()
    {
        GlobalVars.BackToMap();
        // On the first stage of an area, its stage list is hidden after returning to the map.
        if (MapController.Instance != null && MapController.Instance.IsAreaFirstStage())
        {
            MapController.Instance.HideAreaStages();
        }
    }
    #endregion

}
