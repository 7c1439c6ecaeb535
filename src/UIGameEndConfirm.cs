/*
 * A game-over popup that offers to continue the level by paying or by watching a video ad, or to
 * close. Its board shows either the remaining target item, a collection count or the festival
 * energy slots. The caller wires the three button callbacks with SetButtonEvent and the cooldown
 * and ad id with SetVideoState before the window is shown. OnShow then picks the video button
 * state from ad availability and cooldown, and OnUpdate counts the cooldown down each frame and
 * re-enables the button when it runs out.
 */
using UnityEngine;

public class UIGameEndConfirm : UIWindow
{
    Transform normalBoard;
    Transform collectionBoard;
    Transform festivalBoard;
    UIButton buttonPlayWithPay;
    UIButton buttonPlayWithVideo;
    UIButton buttonClose;
    UISprite normalItemIcon;
    UILabel normalItemCount;
    UISprite collectItemIcon;
    UILabel collectItemCount;
    UILabel labelPrice;
	UILabel labelVideo;
	UILabel labelWatch;
	UISprite spriteVideo;

    UISprite[] spriteEnergys = new UISprite[3];
    UISprite[] spriteEnergysFG = new UISprite[3];
    UILabel labelFestivalDes;

    EventDelegate.Callback onClickPay = null;
    EventDelegate.Callback onClickVideo = null;
    EventDelegate.Callback onClickClose = null;
    bool isClickPay = false;
    bool isClickVideo= false;

    /// <summary>
    /// Cooldown in minutes; it is multiplied by 60 wherever it is compared with the elapsed seconds
    /// from Timer.GetSysTimeSinceStartUp.
    /// </summary>
    int watchVideoCD; // mins
	/// <summary>
	/// Zero is treated as "no video watched yet", so the cooldown check in OnShow passes at once.
	/// </summary>
	float lastWatchVideoTime = 0; // sys timeline
	/// <summary>
	/// Ad placement id passed to GlobalVars.Ads; it stays null until SetVideoState is called.
	/// </summary>
	string videoId;

    public UIGameEndConfirm()
    {
        
    }

    public override void OnCreate()
    {
        base.OnCreate();
        normalBoard = GetChildComponent<Transform>("NormalBoard");
        collectionBoard = GetChildComponent<Transform>("CollectionBoard");
        festivalBoard = GetChildComponent<Transform>("FestivalBoard");

        normalItemIcon = GetChildComponent<UISprite>("NormalItemIcon");
        normalItemCount = GetChildComponent<UILabel>("NormalItemCount");
        collectItemIcon = GetChildComponent<UISprite>("CollectItemIcon");
        collectItemCount = GetChildComponent<UILabel>("CollectItemCount");

        buttonClose = GetChildComponent<UIButton>("ButtonClose");
        AddChildComponentMouseClick("ButtonClose", OnClickClose);
        buttonPlayWithPay = GetChildComponent<UIButton>("PlayOnWithPayBtn");
        AddChildComponentMouseClick("PlayOnWithPayBtn", OnClickPlayWithPay);
        buttonPlayWithVideo = GetChildComponent<UIButton>("PlayOnWithVideo");
        AddChildComponentMouseClick("PlayOnWithVideo", OnClickPlayWithVideo);

        labelPrice = GetChildComponent<UILabel>("LabelPrice");
        labelVideo = GetChildComponent<UILabel>("LabelVideo");
        spriteVideo = GetChildComponent<UISprite>("SpriteVideo");
        labelWatch = GetChildComponent<UILabel>("LabelWatch");

        labelFestivalDes = GetChildComponent<UILabel>("LabelFestivalDes");

        // Children are looked up as SpriteEnergy1 to SpriteEnergy3; the foreground "Sprite" under
        // a slot is only searched when the slot itself was found.
        for(int i = 0; i < spriteEnergys.Length; ++i)
        {
            spriteEnergys[i] = GetChildComponent<UISprite>("SpriteEnergy" + (i + 1));
            if(spriteEnergys[i] != null)
                spriteEnergysFG[i] = UIToolkits.FindComponent<UISprite>(spriteEnergys[i].transform, "Sprite");
        }


        // Wide screens shrink the whole popup to 80 percent.
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        // Resetting these lets each showing fire the pay and video callbacks once more.
        isClickPay = false;
        isClickVideo = false;

        // The server flag replaces any cooldown given through SetVideoState each time the window
        // is shown.
        watchVideoCD = ServerFlag.Instance.GetIntFlag("WatchDownInterval");

        if (GlobalVars.Ads.CanPlayVideo(videoId))
        {
            // Example: a cooldown of 5 minutes and a last watch at 100 s enables the button once
            // more than 300 s have passed, that is after 400 s.
            if (lastWatchVideoTime == 0 || (Timer.GetSysTimeSinceStartUp() - lastWatchVideoTime) > watchVideoCD * 60)
            {
                buttonPlayWithVideo.SetState(UIButtonColor.State.Normal, true);
                buttonPlayWithVideo.enabled = true;
                labelVideo.gameObject.SetActive(false);
				labelWatch.gameObject.SetActive (true);
            }
            else
            {
                
                // In cooldown the countdown label is shown instead of the watch label; OnUpdate
                // switches them back.
                buttonPlayWithVideo.SetState(UIButtonColor.State.Disabled, true);
                buttonPlayWithVideo.enabled = false;
                labelVideo.gameObject.SetActive(true);
				labelWatch.gameObject.SetActive (false);

            }
            // The price comes from the UIGameEnd window, so that window must already exist.
            labelPrice.text = UIWindowManager.Singleton.GetUIWindow<UIGameEnd>().CalcItemPrice().ToString();
        }
        else
        {
            buttonPlayWithVideo.SetState(UIButtonColor.State.Disabled, true);
            buttonPlayWithVideo.enabled = false;
            labelVideo.gameObject.SetActive(false);
			labelPrice.text = UIWindowManager.Singleton.GetUIWindow<UIGameEnd>().CalcItemPrice().ToString();

        }

		// The icon and text depend on the ad type, whatever the button state set above.
		if (GlobalVars.Ads.IsDownloadAndWatch(videoId)) {
			spriteVideo.spriteName = "ItemPreGame_PlusStep";
			labelWatch.text = "Watch And Download";
		} else {
			spriteVideo.spriteName = "JokeAddStep";
			labelWatch.text = "Watch Video";
		}
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (uiWindowState != UIWindowStateEnum.Show)
            return;
        // Seconds left in the cooldown; it goes negative once the cooldown has passed, and the
        // button that OnShow put in cooldown (its countdown showing) is enabled again.
        float deltaTime = watchVideoCD * 60 - (Timer.GetSysTimeSinceStartUp() - lastWatchVideoTime);
        // Example: cooldown 5 min, last watch at 100 s, now 250 s gives 300 - 150 = 150 s left.
        labelVideo.text = StringHelper.GetTimeCountDownString((int)deltaTime);
        // The activeSelf check means only the cooldown branch of OnShow gets re-enabled here, not
        // a button disabled because no ad could play.
        if(deltaTime <= 0 && labelVideo.gameObject.activeSelf)
        {
            buttonPlayWithVideo.SetState(UIButtonColor.State.Normal, true);
            buttonPlayWithVideo.enabled = true;
            labelVideo.gameObject.SetActive(false);
			labelWatch.gameObject.SetActive (true);
        }
    }

    void OnClickPlayWithVideo()
    {
        // Ignores repeated taps so the callback runs at most once per showing.
        if(!isClickVideo)
        {
            if (onClickVideo != null)
                onClickVideo();
            isClickVideo = true;
        }
    }

    void OnClickPlayWithPay()
    {
        if(!isClickPay)
        {
            if (onClickPay != null)
                onClickPay();
            isClickPay = true;
        }
    }

    void OnClickClose()
    {
        // The popup is closed before the caller's close callback runs.
        BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
        if (onClickClose != null)
            onClickClose();
    }

    /// <summary>
    /// Shows the normal target board with its icon and a localized count.
    /// </summary>
    public void ShowNormal(TBlockColor color, int count)
    {
        SetFestivalActive(false);

        collectionBoard.gameObject.SetActive(false);
        normalBoard.gameObject.SetActive(true);
        normalItemIcon.spriteName = GameUitil.CollectColorToIcon(color);
        normalItemCount.text = string.Format(Localization.Get("UITargetCount"), count);
    }

    /// <summary>
    /// Shows the collection board with the raw count and no localized format.
    /// </summary>
    public void ShowCollection(TBlockColor color, int count)
    {
        SetFestivalActive(false);

        normalBoard.gameObject.SetActive(false);
        collectionBoard.gameObject.SetActive(true);
        collectItemIcon.spriteName = GameUitil.CollectColorToIcon(color);
        collectItemCount.text = count.ToString();
    }

    public void ShowFestival()
    {
        SetFestivalActive(true);

        normalBoard.gameObject.SetActive(false);
        collectionBoard.gameObject.SetActive(false);

        // With energy E, the first description is used when E is above 1.
        if(FestivalManager.Instance.GetActivityEnergy() > 1)
        {
            labelFestivalDes.text = Localization.Get("Christmas_Quit_Des1");
        }
        else
        {
            labelFestivalDes.text = Localization.Get("Christmas_Quit_Des2");
        }

        for (int i = 0; i < spriteEnergys.Length; ++i)
        {
            // Only the first E - 1 slots are shown in color. Example: E = 3 colors slots 0 and 1
            // and leaves slot 2 gray with its foreground fully visible.
            if(i < FestivalManager.Instance.GetActivityEnergy() - 1)
            {
                spriteEnergysFG[i].alpha = 0f;
                spriteEnergys[i].spriteName = "christmas_candy_small";
            }
            else
            {
                spriteEnergysFG[i].alpha = 1f;
                spriteEnergys[i].spriteName = "christmas_candy_small_gray";
            }
        }
    }

    public void SetButtonEvent(EventDelegate.Callback clickClose, EventDelegate.Callback clickPay, EventDelegate.Callback clickVideo)
    {
        onClickClose = clickClose;
        onClickPay = clickPay;
        onClickVideo = clickVideo;
    }

    /// <summary>
    /// Must run before OnShow so the ad id is known there; the cooldown passed here is overwritten
    /// by the server flag on show.
    /// </summary>
    public void SetVideoState(float lastWatchVideoTime, int watchVideoCD, string videoId)
    {
        this.lastWatchVideoTime = lastWatchVideoTime;
        this.watchVideoCD = watchVideoCD;
        this.videoId = videoId;
    }

    void SetFestivalActive(bool active)
    {
        // The festival board may be missing from the layout, so it is toggled only when found.
        if(festivalBoard != null)
        {
            festivalBoard.gameObject.SetActive(active);
        }
    }
}
