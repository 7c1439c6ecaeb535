/*
 * Shows the achievement list in two tabs, Normal and Special, with a badge on each tab counting
 * rewards ready to claim. OnCreate builds one row per achievement in ArchivementManager.
 * RefreshAchivements filters by type, puts claimable entries first, fills rows through RefreshItem
 * and hides the rest. A row's claim button only sets flags, and OnUpdate redraws the list on the
 * next frame, while SelectTab draws a tab and runs the slide and scale animation for the tab
 * marker.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class UIArchivement : UIWindow
{
    /// <summary>
    /// One pooled row per achievement, enough for whichever type has the most entries.
    /// </summary>
    List<Transform> m_list = new List<Transform>();
    UIScrollView m_scrollview;
    UIButton m_tab1;
    UIButton m_tab2;

    Transform m_item;
    TweenPosition m_slidePos;
    UIButton m_currentTap;
    /// <summary>
    /// Set by a successful claim; OnUpdate redraws the list for m_ArchivementType and then clears
    /// it.
    /// </summary>
    bool m_needRefreshList;
    ArchivementType m_ArchivementType;

    public override void OnCreate()
    {
        base.OnCreate();
        m_scrollview = this.GetChildComponent<UIScrollView>("List");
        m_item = this.GetChildComponent<Transform>("Item");
        m_tab1 = this.GetChildComponent<UIButton>("TabBtn1");
        m_tab2 = this.GetChildComponent<UIButton>("TabBtn2");

        //先全部创建出来
        for (int i = 0; i < ArchivementManager.Instance.ArchivementList.Count; i++)
        {
            GameObject go = null;
            if (i == 0)
            {
                go = m_item.gameObject;
            }
            else
            {
                // Clones go under the template's parent with its scale and position;
                // RefreshAchivements later moves them to their final y.
                Transform item = UnityEngine.Object.Instantiate(m_item.gameObject).transform;
                item.parent = m_item.parent;
                item.localScale = m_item.localScale;
                item.localPosition = m_item.localPosition;
                go = item.gameObject;
            }
            m_list.Add(go.transform);
        }

        AddChildComponentMouseClick("CancelBtn", () =>
        {
            LoginState.Instance.ClosePopUpWindow();

        });

        AddChildComponentMouseClick("TabBtn1", () =>
        {
            SelectTab(0);
        });

        AddChildComponentMouseClick("TabBtn2", () =>
        {
            SelectTab(1);
        });

        m_slidePos = this.GetChildComponent<TweenPosition>("SlideBtn");

        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public void SelectTab(int tabindex = 0)
    {
        UIButton tab = null;
        if (tabindex == 0)
        {
            tab = m_tab1;
            // Refreshing here also updates this tab's badge count.
            RefreshAchivements(ArchivementType.Normal, m_tab1);
        }
        else if (tabindex == 1)
        {
            tab = m_tab2;
            RefreshAchivements(ArchivementType.Special, m_tab2);
        }

        if (m_currentTap != null && m_currentTap != tab)
        {
            UIButton currentBt = m_currentTap;
            TweenScale tabBg = m_currentTap.GetComponent<TweenScale>();
            tabBg.PlayReverse();
            EventDelegate.Set(tabBg.onFinished, () =>
            {
                currentBt.enabled = true;
            });
        }
        m_currentTap = tab;

        TweenScale tabScale = tab.GetComponent<TweenScale>();
        tab.enabled = false;
        m_slidePos.ResetToBeginning();
        m_slidePos.from = m_slidePos.to;
        // The marker keeps its y and slides from its last target to the new tab's x.
        m_slidePos.to = new Vector3(tab.transform.localPosition.x, m_slidePos.from.y, tab.transform.localPosition.z);
        m_slidePos.PlayForward();
        EventDelegate.Set(m_slidePos.onFinished, () =>
        {
            tabScale.PlayForward();
        });
    }

    private void RefreshAchivements(ArchivementType type, UIButton tab)
    {
        // The scroll view is reset before the rows are refilled.
        m_scrollview.ResetPosition();
        // OrderByDescending on a bool puts claimable achievements first, and because the sort is
        // stable the others keep the manager's order; for example A(Finished), B(CanGetReward),
        // C(Finished) becomes B, A, C.
        List<ArchivementData> archivements = ArchivementManager.Instance.ArchivementList.Where(p => p.type == type).OrderByDescending(p => p.state == ArchivementState.CanGetReward).ToList();
        int canGetRewardCount = archivements.Count(p => p.state == ArchivementState.CanGetReward);
        UILabel countImg = UIToolkits.FindComponent<UILabel>(tab.transform, "Count");

        // The badge is the Count label's parent and is hidden when nothing is claimable.
        if (canGetRewardCount > 0)
        {
            countImg.transform.parent.gameObject.SetActive(true);
            countImg.text = canGetRewardCount.ToString();
        }
        else
        {
            countImg.transform.parent.gameObject.SetActive(false);
        }

        // Runs over every pooled row; rows beyond the filtered list are hidden.
        for (int i = 0; i < ArchivementManager.Instance.ArchivementList.Count; i++)
        {
            if (archivements.Count > i)
            {
                UIButton bt = UIToolkits.FindComponent<UIButton>(m_list[i], "GetRewardBtn");
                ArchivementData data = archivements[i];
                // data and saveType are copied per iteration, so each handler claims its own
                // achievement and remembers which type to redraw.
                ArchivementType saveType = type;
                UIToolkits.AddChildComponentMouseClick(bt.gameObject, () =>
                {
                    // Claiming needs a network connection; without one only a notice is shown.
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        InGameNoticeManager.Instance.AddNotice(Localization.Get("NoticeNeedInternet"));
                        return;
                    }
                    GameRewards.RewardValue reward = null;
                    if (ArchivementManager.Instance.GetArchivementReward(data.id, out reward))
                    {
                        // The reward sprite in the clicked row is the start point of the fly
                        // effect.
                        Transform target = UIButton.current.transform.parent;
                        UISprite rewardImg = UIToolkits.FindComponent<UISprite>(target, "RewardImg");
                        if (reward.Type == GameRewardType.Gold)
                        {
                            PaymentManager.CoinsEvent = "Achievement";
                            HudManager.Instance.PlayFlyEffect(HudFlyEffect.Gold, rewardImg, reward.Value);
                        }
                        if (reward.Type == GameRewardType.PetPoint)
                        {
                            HudManager.Instance.PlayFlyEffect(HudFlyEffect.PetPoint, rewardImg, reward.Value);

                        }
                        if (reward.Type == GameRewardType.Item)
                        {
                            GameUserItemManager.ItemEvent = "Achievement";
                            GameUserItemManager.Instance.AddItem(reward.ItemId, reward.Value, reward.TimeLimit);
                        }
                        // The list is not redrawn inside the click handler; these flags hand the
                        // redraw to OnUpdate.
                        m_needRefreshList = true;
                        m_ArchivementType = saveType;
                    }
                });


                // Rows are 140 units apart starting at the template's y; for example row 2 sits
                // 280 below it.
                m_list[i].LocalPositionY(m_item.localPosition.y - 140 * i);
                RefreshItem(archivements[i], m_list[i]);
            }
            else
            {
                m_list[i].gameObject.SetActive(false);
            }
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        // The Special list is drawn first so its tab badge is correct, then tab 0 draws the Normal
        // list, which is what stays shown.
        RefreshAchivements(ArchivementType.Special, m_tab2);
        SelectTab(0);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (m_needRefreshList)
        {
            // m_currentTap supplies the tab whose badge gets updated.
            RefreshAchivements(m_ArchivementType, m_currentTap);
            m_needRefreshList = false;
        }
    }

    private void RefreshItem(ArchivementData data, Transform item)
    {
        item.gameObject.SetActive(true);
        //星星
        for (int i = 0; i < 5; i++)
        {
            // Up to five stars, one per target level; stars past targets.Count are hidden.
            UISprite star = UIToolkits.FindComponent<UISprite>(item, "star" + (i + 1));
            star.spriteName = "starComment1";
            if (data.targets.Count > i)
            {
                star.gameObject.SetActive(true);
                // With several targets, star i lights once currentProgress passes it, and the star
                // at the last target also lights when that target is Finished; for example 3
                // targets at progress 2 and Finished lights stars 0, 1 and 2, while progress 1
                // lights only star 0.
                if (data.targets.Count > 1)
                {
                    if (data.currentProgress > i)
                    {
                        star.spriteName = "starComment";
                    }
                    else if (data.currentProgress == data.targets.Count - 1 && data.state == ArchivementState.Finished)
                    {
                        star.spriteName = "starComment";
                    }
                    else
                    {
                        star.spriteName = "starComment1";

                    }
                }
                else
                {
                    // A single-target achievement lights its one star only when Finished.
                    if (data.state != ArchivementState.Finished)
                    {
                        star.spriteName = "starComment1";
                    }
                    else
                    {
                        star.spriteName = "starComment";
                    }
                }

            }
            else
            {
                star.gameObject.SetActive(false);
            }
        }

        UIButton bt = UIToolkits.FindComponent<UIButton>(item, "GetRewardBtn");
        // Unfinished achievements show the claim button, enabled only when a reward is ready;
        // finished ones show the Done sprite instead.
        if (data.state != ArchivementState.Finished)
        {
            bt.gameObject.SetActive(true);
            UIToolkits.FindComponent<UISprite>(item, "Done").gameObject.SetActive(false);
            bt.gameObject.SetActive(true);

            if (data.state == ArchivementState.CanGetReward)
            {
                bt.isEnabled = true;
            }
            else
            {
                bt.isEnabled = false;
            }
        }
        else
        {
            bt.gameObject.SetActive(false);
            UIToolkits.FindComponent<UISprite>(item, "Done").gameObject.SetActive(true);
        }

        UILabel countLabel = UIToolkits.FindComponent<UILabel>(item, "TargetCount");
        countLabel.gameObject.SetActive(true);
        // The text comes from the key "Archivement" plus the numeric id, formatted with the
        // current target; for example id 3 uses "Archivement3".
        UIToolkits.FindComponent<UILabel>(item, "CollectInfo").text = string.Format(Localization.Get("Archivement" + (int)data.id), data.targets[data.currentProgress]);
        if (data.showProgress)
        {
            if (data.state == ArchivementState.CanGetReward)
            {
                // NGUI color tags: the count turns green when claimable inside an outer black
                // color, and each [-] closes one color.
                countLabel.text = "[000000][34ab1e]" + data.getNum + "[-]" + "/" + data.targets[data.currentProgress] + "[-]";
            }
            else
            {
                countLabel.text = "[000000]" + data.getNum + "/" + data.targets[data.currentProgress] + "[-]";
            }
        }
        else
        {
            countLabel.gameObject.SetActive(false);
        }

        UISprite targetImg = UIToolkits.FindComponent<UISprite>(item, "CollectImg");
        targetImg.spriteName = data.targetImg;
        // The sprite is first set to its native size, then fixed to width 38 with the height
        // following its aspect ratio.
        targetImg.MakePixelPerfect();
        targetImg.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        targetImg.width = 38;
        // A target image named "None" gets no shadow.
        if (data.targetImg == "None")
        {
            UIToolkits.FindChild(targetImg.transform, "shadow").gameObject.SetActive(false);
        }
        else
        {
            UIToolkits.FindChild(targetImg.transform, "shadow").gameObject.SetActive(true);
        }

        string img = string.Empty;
        // The reward shown is the one for the current target level, at the same index as in
        // targets.
        var reward = data.rewards.Items[data.currentProgress];
        switch (reward.Type)
        {
            case GameRewardType.Gold:
                img = "IconCoin";
                UIToolkits.FindComponent<UISprite>(item, "RewardImg").spriteName = img;
                UIToolkits.FindComponent<UILabel>(item, "RewardCount").text = reward .Value.ToString();
                break;
            case GameRewardType.PetPoint:
                img = "IconCP";
                UIToolkits.FindComponent<UISprite>(item, "RewardImg").spriteName = img;
                UIToolkits.FindComponent<UILabel>(item, "RewardCount").text = reward.Value.ToString();
                break;
            case GameRewardType.Item:

                // Item rewards use the item id as the sprite name.
                img = reward.ItemId.ToString();
                UIToolkits.FindComponent<UISprite>(item, "RewardImg").spriteName = img;
                UIToolkits.FindComponent<UILabel>(item, "RewardCount").text = reward.Value.ToString();
                break;
        }
    }
}
