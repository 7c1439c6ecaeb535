using Assets.Scripts.Support;
using EvtaDex.Puzzle;
using EvtaDex.Support;
using EvtaDex.UI;
using UnityEngine;

public class UIPiggyBreak : UIWindow
{

    private UILabel m_price;

    private UILabel m_des;

    private UIButton m_openBtn;

    private UIButton m_closeBtn;

    private Transform m_reward;

    private Transform m_coin;

    private bool isOpenClick;

    public override void OnCreate()
    {
        m_reward = this.GetChildComponent<Transform>("Reward");
        m_coin = this.GetChildComponent<Transform>("Coin");
        m_price = this.GetChildComponent<UILabel>("Price");
        m_des = this.GetChildComponent<UILabel>("Des");
        m_closeBtn = this.GetChildComponent<UIButton>("CloseBtn");
        AddChildComponentMouseClick("CloseBtn", delegate
        {
            LoginState.Instance.ClosePopUpWindow(true, false);
        });
        m_openBtn = this.GetChildComponent<UIButton>("OpenBtn");
        AddChildComponentMouseClick("OpenBtn", OnClickBreak);

        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.84f, 0.84f, 0.84f);
        }
    }

    public override void OnShow()
    {
        isOpenClick = false;
        if (PiggyManager.Instance.IsPiggyFull())
        {
            m_des.text = Localization.Get("Piggy_Open_2");
        }
        else
        {
            m_des.text = Localization.Get("Piggy_Open_1");
        }
        if (PiggyManager.Instance.CurrType == PiggyType.Free)
        {
            if (GlobalVars.Ads.CanPlayVideo(UIPiggyInfo.videoid))
            {
                m_price.text = string.Empty;
                m_openBtn.normalSprite = "VideoRewardBtn";
            }
            else
            {
                m_price.text = Localization.Get("Piggy_Open_Free");
                m_openBtn.normalSprite = "Piggy_Btn_Green";
            }
        }
        else
        {
            switch (PiggyManager.Instance.CurrType)
            {
                case PiggyType.Level1:
                    m_price.text = PaymentManager.GetInstance().GetPaymentSubItem(CapsConfig.GiftBags.Find((GiftBag x) => x.Id == 16).PayIndex).PriceStr;
                    break;
                case PiggyType.Level2:
                    m_price.text = PaymentManager.GetInstance().GetPaymentSubItem(CapsConfig.GiftBags.Find((GiftBag x) => x.Id == 17).PayIndex).PriceStr;
                    break;
                case PiggyType.Level3:
                    m_price.text = PaymentManager.GetInstance().GetPaymentSubItem(CapsConfig.GiftBags.Find((GiftBag x) => x.Id == 18).PayIndex).PriceStr;
                    break;
                default:
                    m_price.text = string.Empty;
                    break;
            }
            m_openBtn.normalSprite = "Piggy_Btn_Green";
        }

        m_openBtn.GetComponent<UISprite>().MakePixelPerfect();
    }

    private void OnClickBreak()
    {
        if (!isOpenClick)
        {
            isOpenClick = true;
            switch (PiggyManager.Instance.CurrType)
            {
                case PiggyType.Free:
                    if (GlobalVars.Ads.CanPlayVideo(UIPiggyInfo.videoid))
                    {
                        if (GameEnviroment.Instance.EnableGA)
                        {
#if !DisableAnalysis
                            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:PiggyFree", null);
#endif
                            UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:PiggyFree");
                        }
                        GlobalVars.Ads.ShowVideo(BreakPiggy, UIPiggyInfo.videoid);
                    }
                    else
                    {
                        BreakPiggy();
#if !DisableAnalysis
                        GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Piggy:FreeNoVideo", null);
#endif
                    }
                    break;
                case PiggyType.Level1:
                    PaymentManager.GetInstance().CartType = "UIPiggy";
                    UIWindowManager.Singleton.GetUIWindow<UIStore>().BuyGiftBag(16, BreakEnd);
                    break;
                case PiggyType.Level2:
                    PaymentManager.GetInstance().CartType = "UIPiggy";
                    UIWindowManager.Singleton.GetUIWindow<UIStore>().BuyGiftBag(17, BreakEnd);
                    break;
                case PiggyType.Level3:
                    PaymentManager.GetInstance().CartType = "UIPiggy";
                    UIWindowManager.Singleton.GetUIWindow<UIStore>().BuyGiftBag(18, BreakEnd);
                    break;
            }
        }
    }

    void BreakEnd()
    {
        PiggyManager.Instance.OpenPiggy();
    }

    void BreakPiggy()
    {
        var list = PiggyManager.Instance.GetRewardItem();
        foreach (var item in list)
        {
            HudManager.Instance.PlayFlyItem(item.Key, m_reward, item.Value);
        }
        HudManager.Instance.PlayFlyEffect(HudFlyEffect.Gold, m_coin, PiggyManager.Instance.CurrCoin);
        PiggyManager.Instance.OpenFreePiggy();
        Timer.AddDelayFunc(2.0f, delegate
        {
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
        });
    }
}
