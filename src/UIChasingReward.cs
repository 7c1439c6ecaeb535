/*
 * Reward popup for the chase event. On show, it fills up to five slots from the chase manager's
 * reward list and offers a normal claim plus an ad-backed coin bonus. Claim grants the rewards and
 * flies them to the HUD. After a short delay it then closes the window, or, if an ad is still
 * available and the bonus is unused, leaves only the bonus and close buttons active. The two click
 * flags block repeated triggers and are reset on every show.
 */
using UnityEngine;
using GameDefine;
using System.Collections.Generic;
using System.Linq;
using System;
using GameAnalyticsSDK.Wrapper;
using UnityEngine.Analytics;

public class UIChasingReward : UIWindow
{
    private UIButton buttonClaim;
    private UIButton buttonClaimDouble;
    private UIButton buttonClose;
    private Transform coinFrom;
    /// <summary>
    /// The five entries line up with the child objects Item1 to Item5.
    /// </summary>
    private Transform[] spriteItems = new Transform[5];
    private UILabel[] labelItems = new UILabel[5];
    private UISprite[] spriteItemsLimit = new UISprite[5];
    private bool isClickClaim = false;
    private bool isClickClaimDouble = false;
    private List<GameRewards.RewardValue> rewards = null;

	/// <summary>
	/// The fixed coin amount granted by the ad bonus, independent of the chase rewards.
	/// </summary>
	int adsCoins = 10;

    /// <summary>
    /// Ad placement id. It is set only for the JellyJam skin; otherwise it stays empty.
    /// </summary>
    private string videoId = string.Empty;

    public override void OnCreate()
    {
        base.OnCreate();

        buttonClose = this.GetChildComponent<UIButton>("ButtonClose");
        AddChildComponentMouseClick("ButtonClose", delegate
            {
                LoginState.Instance.ClosePopUpWindow(true);
            });

        buttonClaim = this.GetChildComponent<UIButton>("ButtonClaim");
        AddChildComponentMouseClick("ButtonClaim", OnClickClaim);

        buttonClaimDouble = this.GetChildComponent<UIButton>("ButtonClaimDouble");
        AddChildComponentMouseClick("ButtonClaimDouble", delegate
            {
                // The flag is set before the ad is requested, so further taps do nothing. The
                // claim callback also reads it to know the bonus was already started.
                // OnClickClaimDouble is handed to the ad call as its callback.
                if (!isClickClaimDouble)
                {
                    isClickClaimDouble = true;
                    GlobalVars.Ads.ShowGiftAd(OnClickClaimDouble,videoId);
                }
            });

        // Child names count from 1 while the arrays count from 0, so slot 0 is Item1.
        for(int i = 0; i < spriteItems.Length; i++)
        {
            spriteItems[i] = this.GetChildComponent<Transform>("Item" + (i + 1));
            labelItems[i] = UIToolkits.FindComponent<UILabel>(spriteItems[i], "Label");
            spriteItemsLimit[i] = UIToolkits.FindComponent<UISprite>(spriteItems[i].transform, "SpriteLimit");
        }

        coinFrom = this.GetChildComponent<Transform>("SpriteCoinFrom");

        if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            videoId = "chasingReward";
        }

        if(BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.84f, 0.84f, 0.84f);
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        isClickClaim = false;
        isClickClaimDouble = false;
        buttonClaim.gameObject.SetActive(true);
        buttonClaim.isEnabled = true;
        // Close starts hidden and is revealed only after a claim, and only if an ad can still be
        // offered.
        buttonClose.gameObject.SetActive(false);
        buttonClaimDouble.gameObject.SetActive(true);

        // The bonus button is visible but disabled when no ad is ready.
        if (GlobalVars.Ads.IsGiftAdAvailable(videoId))
        {
            buttonClaimDouble.isEnabled = true;
        }
        else
        {
            buttonClaimDouble.isEnabled = false;
        }

        ShowReward();
    }

    private void OnClickClaim()
    {
        if(!isClickClaim)
        {
            isClickClaim = true;
            // Rewards are fetched again here rather than reusing ShowReward's list. The sent
            // rewards and the fly animation use the same list, so item ids, slot transforms and
            // values stay in matching order.
            rewards = ChasingManager.Instance.GetRewardItems();
            ChasingManager.Instance.SendRewards(rewards);

            HudManager.Instance.PlayFlyItems(rewards.Select(x => x.ItemId).ToList(), spriteItems.ToList(), rewards.Select(x => x.Value).ToList(), delegate 
                {
                    // After the fly animation's callback, waits 0.2 seconds before deciding
                    // whether the window stays open.
                    Timer.AddDelayFunc(0.2f, delegate 
                        {
                            // If the bonus was already started, there is nothing left to offer and
                            // the window closes. Otherwise it stays open, with claim disabled,
                            // only while an ad is available.
                            if (isClickClaimDouble)
                            {
                                LoginState.Instance.ClosePopUpWindow(true);
                            }
                            else
                            {
                                if (GlobalVars.Ads.IsGiftAdAvailable(videoId))
                                {
                                    buttonClaim.isEnabled = false;
                                    buttonClose.gameObject.SetActive(true);
                                    buttonClaimDouble.gameObject.SetActive(true);
                                    buttonClaimDouble.isEnabled = true;
                                }
                                else
                                {
                                    LoginState.Instance.ClosePopUpWindow(true);
                                }
                            }

                        });
                });
        }
    }

    private void OnClickClaimDouble()
    {
		// The coin fly effect starts at coinFrom, and the coins are added right away rather than
		// waiting for the animation.
		HudManager.Instance.PlayFlyEffect (HudFlyEffect.Gold, coinFrom, adsCoins);

		PaymentManager.GetInstance ().AddCoins (adsCoins);

        buttonClaimDouble.isEnabled = false;
        // The window closes by itself after 0.5 seconds only in the Finish state. In other states
        // it stays open with the bonus button disabled.
        if (ChasingManager.Instance.State == ChasingManager.ChasingState.Finish)
        {
            Timer.AddDelayFunc(0.5f, delegate
                {
                    LoginState.Instance.ClosePopUpWindow(true);
                });
        }

        GA_Wrapper.AddDesignEvent("reindeer:ads_reindeer");
        AnalyticsEvent.Custom("reindeer:ads_reindeer");
    }

    public void ShowReward()
    {
        List<GameRewards.RewardValue> rewards = ChasingManager.Instance.GetRewardItems();

        // Slots beyond the reward count are hidden and rewards beyond five are not shown. For
        // example, three rewards show Item1 to Item3 and hide Item4 and Item5.
        for (int i = 0; i < spriteItems.Length; i++)
        {
            if (i < rewards.Count)
            {
                if (rewards[i].Type == GameRewardType.Gold)
                {
                    spriteItems[i].GetComponent<UISprite>().spriteName = "BoxGold";
                    labelItems[i].text = "x" + rewards[i].Value.ToString();
                    spriteItemsLimit[i].alpha = 0;
                }
                else if (rewards[i].Type == GameRewardType.Item)
                {
                    // Infinite hearts show their duration in minutes instead of a count, using a
                    // fixed sprite variant.
                    if (rewards[i].ItemId == PurchasedItem.Item_InfiniteHeart)
                    {
                        spriteItems[i].GetComponent<UISprite>().spriteName = PurchasedItem.Item_InfiniteHeart + "_3";
                        labelItems[i].text = "+" + rewards[i].TimeLimit.ToString() + "min";
                        spriteItemsLimit[i].alpha = 0;
                    }
                    else if (rewards[i].ItemId == PurchasedItem.ItemPreGame_AddEatColor && rewards[i].TimeLimit > 0)
                    {
                        spriteItems[i].GetComponent<UISprite>().spriteName = PurchasedItem.ItemPreGame_AddEatColor + "_1";
                        labelItems[i].text = "+" + rewards[i].TimeLimit.ToString() + "min";
                        spriteItemsLimit[i].alpha = 0;
                    }
                    else
                    {
                        // Generic items use the item id as the sprite name. The limit overlay
                        // marks time-limited items, while the label still shows the count.
                        if (rewards[i].TimeLimit > 0)
                        {
                            spriteItemsLimit[i].alpha = 1;
                        }
                        else
                        {
                            spriteItemsLimit[i].alpha = 0;
                        }

                        spriteItems[i].GetComponent<UISprite>().spriteName = rewards[i].ItemId.ToString();
                        labelItems[i].text = "x" + rewards[i].Value.ToString();
                    }
                }

                spriteItems[i].gameObject.SetActive(true);
            }
            else
            {
                spriteItems[i].gameObject.SetActive(false);
            }
        }

        // Asks the table to lay out again so hidden slots leave no gaps.
        this.GetChildComponent<UITable>("Table").repositionNow = true;
    }
}
