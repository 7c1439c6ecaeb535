/*
 * Shows a gift-bag popup in one of two layouts chosen by the bag's PayIndex: an ads layout where
 * watching videos fills a progress bar toward the bag, or a paid layout with prices and a gift box
 * that flies each reward into its slot. OnShow asks GiftBagManager for the bag matching the static
 * popPos and passes it to RefreshUI, which binds the widget fields that OnConfirm and OnUpdate
 * later read. In the ads layout, OnConfirm sets a progress target when its fly effect lands, and
 * OnUpdate animates the bar toward it. OnBack and OnHide reset the static callback, analytics
 * position and popPos.
 */
using System;
using System.Linq;
using UnityEngine;



public class UIGift : UIWindow
{
    /// <summary>
    /// Number of reward slots (Item1 to Item4) in the ads layout; rewards past the fourth are not
    /// shown there.
    /// </summary>
    private const int ADS_GIFT_REWARD_MAX = 4;
    /// <summary>
    /// Number of reward boards, and of item slots per board, in the paid layout; a bag with N
    /// rewards uses board N, so N must lie between 1 and 6.
    /// </summary>
    private const int MAX_GIFT_REWARD_COUNT = 6;

    private Transform m_rewardBoard;
    private Transform m_rewardBoard2;
    private UILabel m_priceOld;
    private UILabel m_priceNow;
    private UILabel m_priceSale;
    private UILabel m_titletxt;
    private UISprite m_title;
    private UISprite m_limitImg;
    private UISprite m_bg;
    private UISprite m_progress;
    private UILabel m_okText;
    private UILabel m_timeCountDown;
    private UILabel m_progressTxt;

    private static bool m_hasPopTimeBag = false; 
    private bool m_isPop = true;
    private static System.Random m_seed = new System.Random();

    private Transform m_noAds;
    private int m_BagId;
    private UIButton m_watchVideoBtn;
    private UIButton m_closeBtn;
    private UIButton m_debugBtn;

    /// <summary>
    /// Time at which RefreshUI showed a paid bag; OnHide compares it with the current time to
    /// detect a close within two seconds.
    /// </summary>
    private float m_showTime;

    /// <summary>
    /// Cleared by OnBack whenever the window is dismissed through it.
    /// </summary>
    public static string analyticsPosition;

    /// <summary>
    /// Invoked once by OnBack and then set to null, so a callback never fires again for a later
    /// popup.
    /// </summary>
    public static System.Action m_callback;
    private CloudGiftBag m_bag;
    /// <summary>
    /// Set when an ad-watch fly effect lands; while true, OnUpdate grows the progress bar toward
    /// m_progressTarget.
    /// </summary>
    private bool m_refreshProgress;
    private float m_progressTarget;

    public UIGift() { }
    public override void OnCreate()
    {
        base.OnCreate();

        // Shrinks the window uniformly on screens shorter than 1136 pixels; for example, a height
        // of 852 gives a scale of 0.75, while taller screens keep their scale.
        float screenRatio = BaseApplication.BaseSingleton.Height / 1136f;
        if (screenRatio < 1f)
        {
            this.mUIObject.transform.localScale = new Vector3(screenRatio, screenRatio, screenRatio);
        }

        m_debugBtn = this.GetChildComponent<UIButton>("DebugBtn");
        if (m_debugBtn != null)
        {
            // Captured by the click handler, so it persists across clicks; with three bags,
            // successive clicks show bags 0, 1 and 2, then the index reaches 3, wraps to 0 and bag
            // 0 shows again.
            int giftIndex = 0;
            this.AddChildComponentMouseClick("DebugBtn", () =>
            {
                if (giftIndex >= GiftBagManager.Instance.GiftBags.Count)
                {
                    giftIndex = 0;
                }
                RefreshUI(GiftBagManager.Instance.GiftBags[giftIndex]);
                if (giftIndex < GiftBagManager.Instance.GiftBags.Count)
                {
                    giftIndex++;
                }
            });
        }

        // Wide mode overrides the height-based scale above with a fixed 0.8.
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
        }
    }


    /// <summary>
    /// Runs and clears the caller's callback, resets the analytics position, and closes the popup
    /// only when this window is the current popup.
    /// </summary>
    public void OnBack()
    {
        if (m_callback != null)
        {
            m_callback.Invoke();
        }
        m_callback = null;
        analyticsPosition = string.Empty;
        if (BaseApplication.BaseSingleton.mCurGameState.GetPopUpWindow() == this)
        {
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
        }
    }

    private Transform m_limitTrans1;
    private Transform m_limitTrans2;

    private TweenScale m_giftBoxTween;

    /// <summary>
    /// Selects which bag OnShow requests from GiftBagManager; OnHide resets it to None after each
    /// showing.
    /// </summary>
    public static GiftBagManager.PopPos popPos = GiftBagManager.PopPos.None;

    private void RefreshUI(CloudGiftBag giftbag)
    {
        // With no bag to show, the popup closes at once instead of displaying an empty layout.
        if (giftbag == null)
        {
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true, false);
            return;
        }

        m_bag = giftbag;
        Transform root = null;
        // A PayIndex of -1 marks a bag earned by watching ads; any other value is a paid bag shown
        // in the Normal layout below.
        if (m_bag.PayIndex == -1)
        {
            GetChildComponent<Transform>("Normal").gameObject.SetActive(false);
            root = GetChildComponent<Transform>("Ads");
            root.gameObject.SetActive(true);
            UIToolkits.AddChildComponentMouseClick(UIToolkits.FindComponent<Transform>(root, "CancelBtn").gameObject, OnBack);
            UIToolkits.AddChildComponentMouseClick(UIToolkits.FindComponent<Transform>(root, "WatchVideoBtn").gameObject, OnConfirm);
            m_timeCountDown = UIToolkits.FindComponent<UILabel>(root, "TimeCountDown");
            m_watchVideoBtn = UIToolkits.FindComponent<UIButton>(root, "WatchVideoBtn");
            m_closeBtn = UIToolkits.FindComponent<UIButton>(root, "CancelBtn");
            m_progress = UIToolkits.FindComponent<UISprite>(root, "Progress");
            m_progressTxt = UIToolkits.FindComponent<UILabel>(root, "ProgressTxt");

            m_closeBtn.isEnabled = true;
            // The watch button is clickable only if an ad is ready at refresh time; OnConfirm
            // separately requires the cooldown to be zero.
            m_watchVideoBtn.isEnabled = GiftBagManager.Instance.IsGiftPackAdsReady();

            m_titletxt = UIToolkits.FindComponent<UILabel>(root, "TitleTxt");
            m_titletxt.text = m_bag.GiftName;
            m_timeCountDown.text = StringHelper.GetTimeCountDownString(GiftBagManager.Instance.AdsCDTime);

            // In this layout Sale is the number of videos required; for example, WatchCount 2 and
            // Sale 5 give "2/5" and a fill of 0.4.
            m_progressTxt.text = GiftBagManager.Instance.WatchCount + "/" + (int)m_bag.Sale;
            m_progress.fillAmount = GiftBagManager.Instance.WatchCount / m_bag.Sale;
            UIToolkits.FindComponent<UILabel>(root, "WatchMsg").text = "Watch " + (int)m_bag.Sale + " times to get";
            var groupRewardTrans = UIToolkits.FindComponent<UIGroupTransform>(root, "Rewards");
            // Fills slots Item1 to Item4 in reward order and hides the rest; gold and pet points
            // use fixed box sprites, items use their item id as sprite name, and the infinite
            // heart uses its own sprite.
            for (int i = 0; i < ADS_GIFT_REWARD_MAX; i++)
            {
                Transform item = UIToolkits.FindComponent<Transform>(root, "Item" + (i + 1));
                if (i < m_bag.Rewards.Items.Count)
                {
                    item.gameObject.SetActive(true);
                    UISprite rewardIcon = item.FindChild<UISprite>("RewardIcon");
                    if (m_bag.Rewards.Items[i].Type == GameRewardType.Gold)
                    {
                        rewardIcon.spriteName = "BoxGold";
                    }
                    else if (m_bag.Rewards.Items[i].Type == GameRewardType.PetPoint)
                    {
                        rewardIcon.spriteName = "BoxPetPoint";
                    }
                    else if (m_bag.Rewards.Items[i].Type == GameRewardType.Item)
                    {
                        if (m_bag.Rewards.Items[i].ItemId != PurchasedItem.Item_InfiniteHeart)
                        {
                            rewardIcon.spriteName = m_bag.Rewards.Items[i].ItemId.ToString();
                        }
                        else
                        {
                            rewardIcon.spriteName = "Item_InfiniteHeart_3";
                        }
                    }
                    item.FindChild<UILabel>("Num").text = "x" + m_bag.Rewards.Items[i].Value;
                    item.Find("LimitTimeImg").gameObject.SetActive(m_bag.Rewards.Items[i].TimeLimit > 0);
                }
                else if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
            // Picks the slot arrangement from the reward count: four or more uses group 0, three
            // uses group 1, two uses group 2, and one or zero uses group 3.
            if (m_bag.Rewards.Items.Count >= 4)
            {
                groupRewardTrans.SetGroup(0);
            }
            else if (m_bag.Rewards.Items.Count == 3)
            {
                groupRewardTrans.SetGroup(1);
            }
            else if (m_bag.Rewards.Items.Count == 2)
            {
                groupRewardTrans.SetGroup(2);
            }
            else
            {
                groupRewardTrans.SetGroup(3);
            }
            // The ads layout is complete, so the paid-layout setup below is skipped.
            return;
        }
        this.GetChildComponent<Transform>("Ads").gameObject.SetActive(false);
        root = GetChildComponent<Transform>("Normal");
        UIToolkits.AddChildComponentMouseClick(UIToolkits.FindComponent<Transform>(root, "ConfirmBtn").gameObject, OnConfirm);
        root.gameObject.SetActive(true);
        m_closeBtn = UIToolkits.FindComponent<UIButton>(root, "CancelBtn");
        UIShaker shaker = root.GetComponent<UIShaker>();
        m_title = UIToolkits.FindComponent<UISprite>(root, "Title");
        m_limitImg = UIToolkits.FindComponent<UISprite>(root, "BuyLimit");
        m_bg = UIToolkits.FindComponent<UISprite>(root, "BG");
        m_noAds = UIToolkits.FindComponent<Transform>(root, "AdsBoard");
        m_priceNow = UIToolkits.FindComponent<UILabel>(root, "PriceNow");
        m_priceOld = UIToolkits.FindComponent<UILabel>(root, "PriceOld");
        m_priceSale = UIToolkits.FindComponent<UILabel>(root, "PriceSale");
        m_limitTrans1 = UIToolkits.FindComponent<Transform>(root, "LimitImg");
        m_limitTrans2 = UIToolkits.FindComponent<Transform>(root, "TopRight");
        m_titletxt = UIToolkits.FindComponent<UILabel>(root, "TitleTxt");
        m_okText = UIToolkits.FindComponent<UILabel>(root, "OKText");
        m_titletxt.text = m_bag.GiftName;
        // Starts the two-second window that OnHide checks.
        m_showTime = Timer.GetSysTimeSinceStartUp();
        TweenPosition salePos = UIToolkits.FindComponent<TweenPosition>(root, "SaleTxt");
        // The sale text and image stay hidden until the last reward lands; the chain at the end of
        // the reward animation reveals them.
        salePos.gameObject.SetActive(false);
        TweenScale scaleSale = UIToolkits.FindComponent<TweenScale>(root, "SaleImg");
        scaleSale.gameObject.SetActive(false);

        UISprite defaultBg = UIToolkits.FindComponent<UISprite>(root, "DefaultBg");
        UITexture downLoadBg = UIToolkits.FindComponent<UITexture>(root, "DownloadBg");

        // Close stays disabled until a reward's fly effect completes, so the paid popup cannot be
        // dismissed before rewards start arriving.
        m_closeBtn.isEnabled = false;

        UIToolkits.AddChildComponentMouseClick(m_closeBtn.gameObject, OnBack);

        // A downloaded image replaces the default background and is sized 30 pixels beyond the
        // screen in each dimension.
        if (m_bag.img == null)
        {
            downLoadBg.gameObject.SetActive(false);
            defaultBg.gameObject.SetActive(true);
        }
        else
        {
            downLoadBg.gameObject.SetActive(true);
            defaultBg.gameObject.SetActive(false);
            downLoadBg.mainTexture = m_bag.img;
            downLoadBg.width = Screen.width + 30;
            downLoadBg.height = Screen.height + 30;
        }

        m_noAds.gameObject.SetActive(false);
        // The no-ads badge shows only when a remove-ads price above 0.1 is configured, this bag
        // costs at least that much, and ad removal has not already been bought.
        if (GameEnviroment.Instance.PurchaseRemoveAds > 0.1f && m_bag.Price >= GameEnviroment.Instance.PurchaseRemoveAds && (!GlobalVars.Ads.HasBuyRemoveAds))
        {
            m_noAds.gameObject.SetActive(true);
        }

        // One hidden board exists per possible reward count; the tween's finish handler reveals
        // only the board matching this bag.
        Transform[] rewards = new Transform[MAX_GIFT_REWARD_COUNT] { null, null, null, null, null, null };
        for (int i = 0; i < MAX_GIFT_REWARD_COUNT; i++)
        {
            rewards[i] = UIToolkits.FindComponent<Transform>(root, "RewardBoard" + (i + 1));
            rewards[i].gameObject.SetActive(false);
        }
        m_priceNow.text = string.Format(Localization.Get("PriceFormat"), m_bag.Price);
        m_priceOld.text = Localization.Get("UIGiftOriginPrice") + string.Format(Localization.Get("PriceFormat"), m_bag.OriginalPrice);
        // For example, a Sale of 0.5 formats as 50 percent with no decimals.
        m_priceSale.text = m_bag.Sale.ToString("P0");

        // The store-supplied price string for this PayIndex is preferred; the bag's configured
        // price is the fallback when the payment system has no matching item.
        if (PaymentManager.GetInstance().GetPaymentSubItem(m_bag.PayIndex) != null)
        {
            m_okText.text = PaymentManager.GetInstance().GetPaymentSubItem(m_bag.PayIndex).PriceStr;
        }
        else
        {
            m_okText.text = string.Format(Localization.Get("PriceFormat"), m_bag.Price);
        }

        // The box tween is rewound and replayed on every refresh; its finish handler, set below,
        // drives the whole reward reveal.
        m_giftBoxTween = UIToolkits.FindComponent<TweenScale>(root, "GiftPack");
        m_giftBoxTween.direction = AnimationOrTween.Direction.Forward;
        m_giftBoxTween.ResetToBeginning();
        UISprite giftbox = m_giftBoxTween.GetComponent<UISprite>();
        giftbox.spriteName = "TimeStage_Box3";
        // EventDelegate.Set replaces any earlier handler, so repeated refreshes do not stack
        // reveal sequences.
        EventDelegate.Set(m_giftBoxTween.onFinished, delegate
        {
            // With three rewards, this opens RewardBoard3 and fills its RewardItem1 to
            // RewardItem3; slots past the count are hidden.
            rewards[m_bag.Rewards.Items.Count - 1].gameObject.SetActive(true);
            giftbox.spriteName = "TimeStage_Box3_1";
            Vector2 from = UIToolkits.GetUIObjectScreenPos(giftbox.transform, CurCamera);
            for (int i = 0; i < MAX_GIFT_REWARD_COUNT; i++)
            {
                // Each filled slot starts hidden and appears only when its fly effect from the
                // opened box lands.
                Transform trans = rewards[m_bag.Rewards.Items.Count - 1].Find("RewardItem" + (i + 1));
                if (i < m_bag.Rewards.Items.Count)
                {
                    // The loop index is copied because a C# for loop shares one variable across
                    // iterations; the landing lambda needs this slot's own index when it runs
                    // later.
                    int tmpIndex = i;
                    trans.gameObject.SetActive(false);
                    UISprite itemIcon = trans.FindChild<UISprite>("RewardIcon");
                    UILabel itemValue = trans.FindChild<UILabel>("BuffTime");
                    itemValue.gameObject.SetActive(false);
                    Transform limitImg = trans.Find("LimitTimeImg");
                    limitImg.gameObject.SetActive(false);
                    if (m_bag.Rewards.Items[i].Type == GameRewardType.Gold)
                    {
                        itemIcon.spriteName = "BoxGold";
                    }
                    else if (m_bag.Rewards.Items[i].Type == GameRewardType.PetPoint)
                    {
                        itemIcon.spriteName = "BoxPetPoint";
                    }
                    else if (m_bag.Rewards.Items[i].Type == GameRewardType.Item)
                    {
                        if (m_bag.Rewards.Items[i].ItemId != PurchasedItem.Item_InfiniteHeart)
                        {
                            limitImg.gameObject.SetActive(m_bag.Rewards.Items[i].TimeLimit > 0);
                            itemIcon.spriteName = m_bag.Rewards.Items[i].ItemId.ToString();
                        }
                        else
                        {
                            itemIcon.spriteName = "Item_InfiniteHeart_3";
                            itemValue.gameObject.SetActive(true);
                            // For the infinite heart, the time limit is shown as hours on the
                            // BuffTime label instead of as the limit badge.
                            itemValue.text = m_bag.Rewards.Items[i].TimeLimit.ToString()+"h";
                        }
                    }
                    trans.FindChild<UILabel>("Num").text = "x" + m_bag.Rewards.Items[i].Value;
                    Vector2 to = UIToolkits.GetUIObjectScreenPos(trans, CurCamera);
                    FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, itemIcon.spriteName, "GiftPackFlyItem", from, to, 0, 0, () =>
                    {
                        m_closeBtn.isEnabled = true;
                        trans.gameObject.SetActive(true);
                        // Only the last reward's landing starts the sale chain: the sale text
                        // slides in, then the sale image scales up, then the panel shakes.
                        if (tmpIndex == m_bag.Rewards.Items.Count - 1)
                        {
                            salePos.gameObject.SetActive(true);
                            salePos.direction = AnimationOrTween.Direction.Forward;
                            salePos.ResetToBeginning();
                            EventDelegate.Set(salePos.onFinished, delegate
                            {
                                scaleSale.gameObject.SetActive(true);
                                scaleSale.direction = AnimationOrTween.Direction.Forward;
                                scaleSale.ResetToBeginning();

                                EventDelegate.Set(scaleSale.onFinished, delegate
                                {
                                    shaker.AddAShake(0.6f, 0.35f, 35);
                                });

                                scaleSale.PlayForward();
                            });
                            salePos.PlayForward();
                        }
                    });
                }
                else if (trans != null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
        });
        m_giftBoxTween.PlayForward();
    }
    public override void OnShow()
    {
        base.OnShow();
        RefreshUI(GiftBagManager.Instance.GetCurrent(popPos));
    }

    public override void OnHide()
    {
        base.OnHide();
        m_isPop = true;
        // Closing within two seconds of m_showTime records a pay-score event.
        if (Timer.GetSysTimeSinceStartUp() - m_showTime < 2f)
        {
            LocalUser.Current.ChangePayScore(PayScores.CloseGiftIn2Sec, 0);
        }
        // Reset so that the next showing must set its position again.
        popPos = GiftBagManager.PopPos.None;
    }

    private void OnConfirm()
    {
        if (m_bag == null)
        {
            return;
        }

        // Paid bags go straight to the purchase flow.
        if (m_bag.PayIndex != -1)
        {

            GiftBagManager.Instance.BuyGiftBag(null);
        }
        else
        {
            // An ad watch starts only once the cooldown has reached zero; clicks during the
            // cooldown do nothing.
            if (GiftBagManager.Instance.AdsCDTime == TimeSpan.Zero)
            {
                // Both buttons are disabled during the fly effect, so the player cannot close the
                // popup or start another watch mid-animation.
                m_closeBtn.isEnabled = false;
                m_watchVideoBtn.isEnabled = false;
                Vector2 from = UIToolkits.GetUIObjectScreenPos(m_watchVideoBtn.transform, CurCamera);
                Vector2 to = UIToolkits.GetUIObjectScreenPos(m_progressTxt.transform, CurCamera);
                FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, "EndRewardEffect", "GiftGuidFly", from, to, 0, 0, () =>
                {
                    // The target is computed from the count before this watch is recorded; for
                    // example, WatchCount 2 and Sale 5 give 0.6.
                    m_progressTarget = (GiftBagManager.Instance.WatchCount + 1.0f) / m_bag.Sale;
                    m_refreshProgress = true;
                    GiftBagManager.Instance.WatchGiftPackAds();
                });
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Only the ads layout has a countdown and a progress bar to drive.
        if (m_bag != null && m_bag.PayIndex == -1 && m_timeCountDown != null)
        {
            // The countdown label is visible only while the ad cooldown is positive.
            if (GiftBagManager.Instance.AdsCDTime > TimeSpan.Zero)
            {
                m_timeCountDown.gameObject.SetActive(true);
                m_timeCountDown.text = StringHelper.GetTimeCountDownString(GiftBagManager.Instance.AdsCDTime);
            }
            else
            {
                m_timeCountDown.gameObject.SetActive(false);
            }

            if (m_refreshProgress)
            {
                // The bar fills at two units per second, so rising from 0.4 to 0.6 takes about 0.1
                // seconds; any overshoot is clamped to the target.
                m_progress.fillAmount += Time.deltaTime * 2f;
                if (m_progress.fillAmount >= m_progressTarget)
                {
                    m_progress.fillAmount = m_progressTarget;
                    m_refreshProgress = false;
                    // The bag is bought only when the target is exactly 1.0; for example,
                    // WatchCount 4 with Sale 5 gives 5/5 = 1.0.
                    if (m_progressTarget == 1.0f)
                    {
                        GiftBagManager.Instance.BuyGiftBag(null);
                    }
                }
            }
        }
    }
}
