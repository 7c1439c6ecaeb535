/*
 * Shows the Halloween activity rewards in one of two modes, chosen on each show by
 * FestivalManager's isSeeReward flag: a static list of a reward set, or an animated claim
 * sequence. OnCreate caches eight reward slots by child name, along with the board, the car sprite
 * and its three anchor transforms. PlayRewardEffect fills and hides the slots, then chains
 * callbacks: the car flies in, the board scales up, items fly one by one from their effect slots
 * to their slots, and after the last one lands the car flies off and the claim button pops in.
 * OnClickGetReward sends the claim, flies the items to the HUD, then shrinks the board, whose
 * finish handler closes the popup.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Support;

public class UIHalloweenReward : UIWindow
{
    /// <summary>
    /// The three arrays are parallel and indexed by slot: slot i binds ItemEffect(i+1), Item(i+1)
    /// and the Label under Item(i+1). OnCreate sizes all three from itemEffects.Length, so they
    /// must keep the same length.
    /// </summary>
    UISprite[] itemEffects = new UISprite[8];
    UISprite[] items = new UISprite[8];
    UILabel[] itemCounts = new UILabel[8];
    UIButton buttonGetReward = null;

    Transform effectBoard = null;
    TweenScale rewardBoard = null;
    UISprite spriteCar = null;
    Transform carFrom = null;
    Transform carTo = null;
    Transform carHide = null;

    Transform rewardList;
    UIButton buttonRewardList;

    public override void OnCreate()
    {
        base.OnCreate();

        buttonGetReward = GetChildComponent<UIButton>("ButtonGetReward");
        AddChildComponentMouseClick("ButtonGetReward", OnClickGetReward);

        for (int i = 0; i < itemEffects.Length; ++i)
        {
            itemEffects[i] = GetChildComponent<UISprite>("ItemEffect" + (i + 1));
            items[i] = GetChildComponent<UISprite>("Item" + (i + 1));
            // The count label is looked up under the item's own transform, so it shows and hides
            // together with its slot sprite.
            itemCounts[i] = UIToolkits.FindComponent<UILabel>(items[i].transform, "Label");
        }

        effectBoard = GetChildComponent<Transform>("EffectBoard");
        rewardBoard = GetChildComponent<TweenScale>("RewardBoard");
        spriteCar = GetChildComponent<UISprite>("SpriteCar");
        carFrom = GetChildComponent<Transform>("CarFrom");
        carTo = GetChildComponent<Transform>("CarTo");
        carHide = GetChildComponent<Transform>("CarHide");

        rewardList = GetChildComponent<Transform>("RewardList");
        buttonRewardList = GetChildComponent<UIButton>("ButtonRewardList");
        AddChildComponentMouseClick("ButtonRewardList", OnClickRewardList);
    }
    void OnClickRewardList()
    {
        LoginState.Instance.ClosePopUpWindow(true, false);
    }
    public override void OnShow()
    {
        base.OnShow();

        // The flag is cleared as soon as it is read, so it selects list mode for this one show
        // only.
        if (FestivalManager.Instance.isSeeReward)
        {
            FestivalManager.Instance.isSeeReward = false;
            rewardList.gameObject.SetActive(true);
            effectBoard.gameObject.SetActive(false);
            rewardBoard.gameObject.SetActive(true);
            // The scale is set directly because list mode shows the board without playing its
            // scale tween.
            rewardBoard.transform.localScale = Vector3.one;
            buttonGetReward.gameObject.SetActive(false);
            ShowRewardsList();
        }
        else
        {
            rewardList.gameObject.SetActive(false);
            effectBoard.gameObject.SetActive(true);
            rewardBoard.gameObject.SetActive(false);
            buttonGetReward.gameObject.SetActive(true);
            buttonGetReward.isEnabled = true;
            PlayRewardEffect();
        }
    }
    void ShowRewardsList()
    {
        List<GameRewards.RewardValue> rewards = null;
        // The stage picks the reward set. For example, FinishedStageId 3 uses rewards[0], and 5 or
        // more uses rewards[1].
        if (FestivalManager.Instance.halloweenActivity.FinishedStageId < 5)
        {
            rewards = FestivalManager.Instance.halloweenActivity.rewards[0].rewardItems.Items;
        }
        else
        {
            rewards = FestivalManager.Instance.halloweenActivity.rewards[1].rewardItems.Items;
        }
        // Index 6 is centred at x=0 when it is the last of seven rewards. Otherwise it is put back
        // at x=-60, so a reused window does not keep the centred position.
        if (rewards.Count == 7)
        {
            items[6].transform.localPosition = new Vector3(0, 120, 0);
        }
        else
        {
            items[6].transform.localPosition = new Vector3(-60, 120, 0);
        }
        // Slots at or beyond rewards.Count are hidden, so a set of fewer than eight rewards leaves
        // the trailing slots empty.
        for (int i = 0; i < items.Length; ++i)
        {
            if (i < rewards.Count)
            {
                // In this list view gold gets an "x" prefix, for example "x500". The claim view
                // shows the bare value.
                if (rewards[i].Type == GameRewardType.Gold)
                {
                    items[i].spriteName = "BoxGold";
                    itemCounts[i].text = "x" + rewards[i].Value;
                }
                else if (rewards[i].Type == GameRewardType.Item)
                {
                    if (rewards[i].ItemId == PurchasedItem.Item_InfiniteHeart) {
						items[i].spriteName = PurchasedItem.Item_InfiniteHeart + "_3";
                    }  
                    else if (rewards[i].ItemId == PurchasedItem.ItemPreGame_AddEatColor && rewards[i].TimeLimit > 0) {
						items[i].spriteName = PurchasedItem.ItemPreGame_AddEatColor + "_1";
                    }
                    else {
                        items[i].spriteName = rewards[i].ItemId.ToString();
                    }
                    // A time-limited item shows its duration instead of a quantity. For example,
                    // TimeLimit 30 shows "30min".
                    if (rewards[i].TimeLimit > 0)
                    {
                        itemCounts[i].text = rewards[i].TimeLimit + "min";
                    }
                    else
                    {
                        itemCounts[i].text = rewards[i].Value.ToString();
                    }
                }
                items[i].gameObject.SetActive(true);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnClickGetReward()
    {
        // The button is disabled at once so repeated clicks cannot start a second claim. OnShow
        // enables it again.
        buttonGetReward.isEnabled = false;

        // GetRewardItems(-1) is read twice to build parallel id and value lists. Their order must
        // match the items array, so that each fly starts from the slot showing that reward.
        List<PurchasedItem> itemIds = FestivalManager.Instance.halloweenActivity.GetRewardItems(-1).Select(p=>p.ItemId).ToList();
        List<int> itemValues = FestivalManager.Instance.halloweenActivity.GetRewardItems(-1).Select(p => p.Value).ToList();
        // When the HUD fly finishes, a 0.3 delay runs before the HUD items are hidden, the board
        // is closed and the map's ChangeMap is called.
        HudManager.Instance.PlayFlyItems(itemIds, items.Select(p => p.transform).ToList(), itemValues, delegate()
            {
                Timer.AddDelayFunc(0.3f, delegate()
                {
                    HudManager.Instance.HideAllItem(true);
                    CloseRewardBoard();
                    UIWindowManager.Singleton.GetUIWindow<UIHalloweenMap>().ChangeMap();
                });
            });

        // The claim is sent right after the fly starts and does not wait for the animation.
        FestivalManager.Instance.halloweenActivity.SendReward();
        HudManager.Instance.JustShowMainMenu();
    }

    /// <summary>
    /// Stored in a field so that both the arrival flight and the return flight of the car, inside
    /// the nested callbacks, use the same sprite.
    /// </summary>
    string carSpriteName;
    void PlayRewardEffect()
    {
        // For example, FinishedStageId 6 picks gift_2, while 5 or lower picks gift_1.
        if (FestivalManager.Instance.halloweenActivity.FinishedStageId > 5)
        {
            carSpriteName = "gift_2";
        }
        else
        {
            carSpriteName = "gift_1";
        }
        spriteCar.spriteName = carSpriteName;
        spriteCar.MakePixelPerfect();

        // This list is captured by the callbacks below. Its Count drives the item flights and the
        // last-index check.
        List<GameRewards.RewardValue> rewards = FestivalManager.Instance.halloweenActivity.GetRewardItems(-1);
        for (int i = 0; i < items.Length; ++i)
        {
            if (i < rewards.Count)
            {
                if (rewards[i].Type == GameRewardType.Gold)
                {
                    items[i].spriteName = "BoxGold";
                    itemEffects[i].spriteName = "BoxGold";
                    itemCounts[i].text = rewards[i].Value.ToString();
                }
                else if (rewards[i].Type == GameRewardType.Item)
                {
                    if (rewards[i].ItemId == PurchasedItem.Item_InfiniteHeart)
                    {
						items[i].spriteName = PurchasedItem.Item_InfiniteHeart + "_3";
						itemEffects[i].spriteName = PurchasedItem.Item_InfiniteHeart + "_3";
                    }
                    else if (rewards[i].ItemId == PurchasedItem.ItemPreGame_AddEatColor && rewards[i].TimeLimit > 0)
                    {
						items[i].spriteName = PurchasedItem.ItemPreGame_AddEatColor + "_1";
						itemEffects[i].spriteName = PurchasedItem.ItemPreGame_AddEatColor + "_1";
                    }
                    else
                    {
                        items[i].spriteName = rewards[i].ItemId.ToString();
                        itemEffects[i].spriteName = rewards[i].ItemId.ToString();
                    }
                    if (rewards[i].TimeLimit > 0)
                    {
                        itemCounts[i].text = rewards[i].TimeLimit + "min";
                    }
                    else
                    {
                        itemCounts[i].text = rewards[i].Value.ToString();
                    }
                }
            }
            // Every slot starts hidden whatever its reward, so each one appears only when its own
            // flight lands.
            itemEffects[i].gameObject.SetActive(false);
            items[i].gameObject.SetActive(false);
        }
        spriteCar.gameObject.SetActive(false);
        if (rewards.Count == 7)
        {
            items[6].transform.localPosition = new Vector3(0, 120, 0);
        }
        else
        {
            items[6].transform.localPosition = new Vector3(-60, 120, 0);
        }

        Timer.AddDelayFunc(0.2f, delegate()
        {
            // Screen positions are computed inside the delayed callback, relative to CurCamera.
            Vector2 from = UIToolkits.GetUIObjectScreenPos(carFrom, CurCamera);
            Vector2 to = UIToolkits.GetUIObjectScreenPos(carTo, CurCamera);
            // The car flies from carFrom to carTo. On arrival the resting car sprite is shown and
            // the board starts scaling up.
            FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UIActivitySpriteOnUI, carSpriteName, "HalloweenRewardMove2", "ScoreGetStar", from, to, 0, 0, () =>
            {
                spriteCar.gameObject.SetActive(true);
                ShowRewardBoard();
                Timer.AddDelayFunc(0.5f, delegate()
                {
                    for (int i = 0; i < rewards.Count; ++i)
                    {
                        // A copy is needed because a C# for-loop variable is shared across
                        // iterations. Without it, every callback would see the final value,
                        // rewards.Count.
                        int tmpIndex = i;

                        // Both positions are read before the sprites are hidden. The i * 0.2
                        // argument staggers the flights: 0, 0.2, 0.4 and so on.
                        Vector2 itemFrom = UIToolkits.GetUIObjectScreenPos(itemEffects[i].transform, CurCamera);
                        Vector2 itemTo = UIToolkits.GetUIObjectScreenPos(items[i].transform, CurCamera);
                        itemEffects[i].gameObject.SetActive(false);
                        items[i].gameObject.SetActive(false);

                        FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, itemEffects[i].spriteName, "HalloweenRewardFly", "ScoreGetStar", itemFrom, itemTo, 0, i * 0.2f, () =>
                        {
                            items[tmpIndex].gameObject.SetActive(true);
                            if (tmpIndex == rewards.Count - 1) //第一段飞行结束后，收回小车         
                            {
                                // The resting car is hidden and a flying copy moves from carTo to
                                // carHide. Its completion callback does nothing.
                                spriteCar.gameObject.SetActive(false);
                                Vector2 hideFrom = UIToolkits.GetUIObjectScreenPos(carHide, CurCamera);
                                FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UIActivitySpriteOnUI, carSpriteName, "HalloweenRewardMove2", "ScoreGetStar", to, hideFrom, 0, 0, () =>
                                {

                                });
                                buttonGetReward.gameObject.SetActive(true);
                                // Zero scale plus a reset tween make the button grow from nothing
                                // on every run.
                                buttonGetReward.transform.localScale = Vector3.zero;
                                buttonGetReward.GetComponent<TweenScale>().ResetToBeginning();
                                buttonGetReward.GetComponent<TweenScale>().PlayForward();
                            }
                        });

                    }

                });
            });

        });
    }

    public void ShowRewardBoard()
    {
        // The claim button stays hidden while the board grows. It returns only after the last item
        // lands.
        buttonGetReward.gameObject.SetActive(false);
        rewardBoard.gameObject.SetActive(true);
        // This clears the close handler that CloseRewardBoard may have added on an earlier run.
        // Without it, the board finishing its scale-up would close the popup.
        rewardBoard.onFinished.Clear();
        rewardBoard.PlayForward();
    }
    public void CloseRewardBoard()
    {
        // The handler is attached before the reverse play, so the popup closes only once the board
        // has shrunk.
        rewardBoard.AddOnFinished(delegate()
        {
            LoginState.Instance.ClosePopUpWindow(true, false);
        });
        rewardBoard.PlayReverse();
    }
}
