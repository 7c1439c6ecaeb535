/*
 * Shows a popup with two tabs: a list of recommended players fetched from CloudStore, each with a
 * button that sends a friend request, and a panel where the player types another player's numeric
 * id to send a request by number. OnCreate builds a pool of twenty list rows from one template and
 * wires every button. ShowAddFriendUI opens the window, resets the input and fetches nominations,
 * and its callbacks pick the tab through SelectTab, which draws the chosen panel and animates the
 * tab marker. Nominations are kept in m_friendNominations, and row i of m_list shows entry i, so
 * clicks map back to data by row index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using System;

/// <summary>
/// 添加好友界面
/// </summary>
public class UIAddFriend : UIWindow
{
    /// <summary>
    /// Pooled rows in display order; a row's index here is the index of the nomination it shows,
    /// and the click handlers rely on that.
    /// </summary>
    protected List<Transform> m_list = new List<Transform>();
    private UIButton m_tab1;
    private UIButton m_tab2;
    private UIButton m_addBtn;

    private Transform m_item;
    private TweenPosition m_slidePos;
    private List<CloudFriendNomination> m_friendNominations = new List<CloudFriendNomination>();
    private UILabel m_userId;
    private UIInput m_numberIdTxt;
    private Transform m_addFriendTrans;
    private Transform m_userTrans;
    private UIPanel m_userPanel;
    private BoxCollider m_userCollider;
    /// <summary>
    /// Tab button last chosen by SelectTab, or null; its scale tween is reversed when another tab
    /// is chosen.
    /// </summary>
    private UIButton m_currentTap;

    public UIAddFriend() : base()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        m_userPanel = this.GetChildComponent<UIPanel>("List");
        m_userCollider = this.GetChildComponent<BoxCollider>("List");
        m_userTrans = this.GetChildComponent<Transform>("Users");
        m_item = this.GetChildComponent<Transform>("MessageItem");

        m_tab1 = this.GetChildComponent<UIButton>("TabBtn1");
        m_tab2 = this.GetChildComponent<UIButton>("TabBtn2");

        m_numberIdTxt = this.GetChildComponent<UIInput>("NumberIdTxt");
        m_userId = this.GetChildComponent<UILabel>("UserID");
        m_addFriendTrans = this.GetChildComponent<Transform>("AddFriend");
        m_addBtn = this.GetChildComponent<UIButton>("AddBtn");
        // Builds twenty rows: row 0 is the template itself, the rest are clones, and all start
        // hidden until RefreshNominationFriends fills them.
        for (int i = 0; i < 20; i++)
        {
            GameObject obj = null;
            if (i == 0)
            {
                obj = m_item.gameObject;
            }
            else
            {
                obj = UIToolkits.Instantiate(m_item.gameObject);
            }
            obj.gameObject.SetActive(false);
            UIButton button = UIToolkits.FindComponent<UIButton>(obj.transform, "HeartBtn");
            UIToolkits.AddChildComponentMouseClick(button.gameObject, () =>
            {
                // The row index is found by looking up the button's parent in m_list, so HeartBtn
                // has to be a direct child of the row.
                OnAddFriend(m_list.IndexOf(button.transform.parent));
            });

            
            var headImg = UIToolkits.FindComponent<Transform>(obj.transform, "SocialHead");
            UIToolkits.AddChildComponentMouseClick(headImg.gameObject, () =>
            {
                // Resolves the clicked head's row through m_list in the same way and opens the
                // user info window for that nomination's UserId.
                int index = m_list.IndexOf(UIButton.current.transform.parent);
                UIWindowManager.Singleton.GetUIWindow<UIUserInfo>().ShowDetailsByUserId(m_friendNominations[index].UserId);
            });

            m_list.Add(obj.transform);
        }
        AddChildComponentMouseClick("CancelBtn", () =>
        {
            // In the Challenge, Normal and Riddle game flows, cancelling brings up the
            // no-more-hearts window as a sub window instead of only closing this popup.
            if (GlobalVars.CurAppFlow==TAppFlow.GameMode_Challenge|| GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
            {
                Match3Application.Singleton.mCurGameState.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>());
            }
            else
            {
                LoginState.Instance.ClosePopUpWindow();
            }
        });

        AddChildComponentMouseClick("AddBtn", () =>
        {
            //最多添加二十个
            if (CloudLoginManager.Instance.CurrentUser.Friends.Count(p => string.IsNullOrEmpty(p.SocialPlateformId)) >= 20)
            {
                // Only friends whose SocialPlateformId is null or empty are counted, so socially
                // linked friends never block adding by number; at twenty or more the request stops
                // here.
                InGameNoticeManager.Instance.AddNotice("you can't add more friends");
                return;
            }
            //判断改名
            if (LocalUser.Current.NeedChangeName())
            {
                UIWindowManager.Singleton.GetUIWindow<UIChangeName>().ShowChangeNameUI(Localization.Get("UIAddFriendChangeName"), () => { });
                return;
            }
            int id;
            // Text that does not parse as an int, including empty input, gets the same
            // AddFriendMsg4 notice as an id of 10000 or less.
            if (Int32.TryParse(m_numberIdTxt.value, out id))
            {
                if (id == CloudLoginManager.Instance.CurrentUser.NumberId)
                {
                    InGameNoticeManager.Instance.AddNotice("you can't add yourself");
                    return;
                }

                // Only ids above 10000 are sent; for example 10000 itself gets AddFriendMsg4.
                if (id > 10000)
                {
                    InGameNoticeManager.Instance.AddNotice(Localization.Get("AddFriendMsg1"));
                    // The button stays disabled while the request is in flight, and both the
                    // success and failure callbacks clear the input and enable it again, so a
                    // second request can't be sent before the first one answers.
                    m_addBtn.isEnabled = false;
                    CloudStore.Instance.SendAddGameFriendRequest(id, () =>
                    {
                        m_numberIdTxt.value = string.Empty;
                        InGameNoticeManager.Instance.AddNotice(Localization.Get("AddFriendMsg2"));
                        m_addBtn.isEnabled = true;
                    }, (str) =>
                    {
                        m_numberIdTxt.value = string.Empty;
                        InGameNoticeManager.Instance.AddNotice(Localization.Get("AddFriendMsg3"));
                        m_addBtn.isEnabled = true;
                    });
                }
                else
                {
                    InGameNoticeManager.Instance.AddNotice(Localization.Get("AddFriendMsg4"));
                }
            }
            else
            {
                InGameNoticeManager.Instance.AddNotice(Localization.Get("AddFriendMsg4"));
            }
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
            // In wide mode the whole window is drawn at 80% size.
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public void SelectTab(int tabindex = 0)
    {
        // Clears the loading state that ShowAddFriendUI sets with true before fetching, so
        // whichever callback picks a tab also ends the wait.
        WindowHelper.LoadingData(this, false);
        UIButton tab = null;
        if (tabindex == 0)
        {
            tab = m_tab1;
            RefreshNominationFriends();
        }
        else if (tabindex == 1)
        {
            tab = m_tab2;
            RefreshAddFriend();
        }

        // The previously chosen tab shrinks back and becomes clickable again only once its reverse
        // tween has finished.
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

        // Any index other than 0 or 1 leaves no tab selected and skips the animation.
        if (tab == null)
        {
            return;
        }

        TweenScale tabScale = tab.GetComponent<TweenScale>();
        // The chosen tab is disabled so clicking it again does nothing until another tab is
        // picked.
        tab.enabled = false;
        m_slidePos.ResetToBeginning();
        // The marker starts where the last slide ended and moves to the new tab's x and z while
        // keeping its own y; for example a marker at x=-100 moving to a tab at x=120 slides from
        // -100 to 120.
        m_slidePos.from = m_slidePos.to;
        m_slidePos.to = new Vector3(tab.transform.localPosition.x, m_slidePos.to.y, tab.transform.localPosition.z);
        m_slidePos.PlayForward();
        // The tab's grow tween starts only after the slide finishes; EventDelegate.Set replaces
        // earlier handlers, so rapid switching leaves one pending callback.
        EventDelegate.Set(m_slidePos.onFinished, () =>
        {
            tabScale.PlayForward();
        });
    }

    public void ShowFriendUI(int tabindex = 0)
    {
        // Opens on the recommendation tab, then pushes this window through LoginState.
        SelectTab(0);

        LoginState.Instance.PopUpWindow(this);
    }

    private void RefreshAddFriend()
    {
        m_userTrans.gameObject.SetActive(false);
        m_addFriendTrans.gameObject.SetActive(true);

        // The number tab shows the player's own NumberId and starts with an empty input.
        m_userId.text = CloudLoginManager.Instance.CurrentUser.NumberId.ToString();
        m_numberIdTxt.value = string.Empty;        
    }


    public override void OnShow()
    {
        base.OnShow();
    }

    public void ShowAddFriendUI()
    {
        BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(this);

        if (m_numberIdTxt != null)
        {
            m_numberIdTxt.value = string.Empty;
        }

        if (m_addBtn != null)
        {
            m_addBtn.isEnabled = true;
        }        

        // Both panels stay hidden and the loading state stays on until GetNominationFriends
        // answers.
        m_userTrans.gameObject.SetActive(false);

        if (m_addFriendTrans != null)
        {
            m_addFriendTrans.gameObject.SetActive(false);
        }

        WindowHelper.LoadingData(this, true);
        CloudStore.Instance.GetNominationFriends(list =>
        {
            // On success the new list replaces the stored nominations and the recommendation tab
            // is drawn; on failure the number tab is shown instead and the previously stored
            // nominations are kept.
            m_friendNominations = list;
            SelectTab(0);
        }, () =>
        {
            SelectTab(1);
        });
    }

    private void RefreshNominationFriends()
    {
        m_userTrans.gameObject.SetActive(true);
        if (m_addFriendTrans != null)
        {
            m_addFriendTrans.gameObject.SetActive(false);
        }
        //推荐好友
        for (int i = 0; i < 10; i++)
        {
            // Only the first ten pooled rows are filled, so at most ten nominations are shown;
            // rows past the list's Count are hidden.
            Transform item = m_list[i];
            if (i < m_friendNominations.Count)
            {
                item.gameObject.SetActive(true);
                CloudFriendNomination friend = m_friendNominations[i];
                // Rows are stacked 110 units apart below row 0; for example row 3 sits at row 0's
                // y minus 330, and row 0 keeps its own y.
                item.LocalPositionY(m_list[0].transform.localPosition.y - i * 110);
                SocialHeadTexture head = UIToolkits.FindComponent<SocialHeadTexture>(item, "SocialHead");

                UIToolkits.FindComponent<UILabel>(item, "StageNum").text = friend.AvailabeStage.ToString();
                UIToolkits.FindComponent<UILabel>(item, "StarNum").text = friend.TotalStar.ToString();

                UIToolkits.FindComponent<UILabel>(item, "UserName").text =friend.DisplayName;
                UIToolkits.FindComponent<UILabel>(item, "Rank").text = (i + 1).ToString() + ".";

                // Once a request has been sent for this player, the State sprite replaces the
                // heart button, so it can't be sent twice from this list.
                if (friend.HasSendRequest)
                {
                    UIToolkits.FindComponent<UISprite>(item, "State").gameObject.SetActive(true);
                    UIToolkits.FindComponent<UIButton>(item, "HeartBtn").gameObject.SetActive(false);
                }
                else
                {
                    UIToolkits.FindComponent<UISprite>(item, "State").gameObject.SetActive(false);
                    UIToolkits.FindComponent<UIButton>(item, "HeartBtn").gameObject.SetActive(true);
                }
                head.TryDisplayHead(friend.HeadUrl);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (m_userPanel.gameObject.activeSelf)
        {
            // While the list is visible, the collider's center follows the panel's clip offset on
            // y, so it stays over the visible area as the list scrolls.
            m_userCollider.center = new Vector3(0, m_userPanel.clipOffset.y);
        }
    }

    public void OnAddFriend(int index)
    {

        if (LocalUser.Current.NeedChangeName())
        {
            UIWindowManager.Singleton.GetUIWindow<UIChangeName>().ShowChangeNameUI(Localization.Get("UIAddFriendChangeName"), () => { });
            return;
        }

        // The nomination is marked as sent locally before the message is uploaded and the list is
        // redrawn right away, so the row switches to its sent state without waiting for a reply;
        // index must be a valid nomination index.
        var friend = m_friendNominations[index];
        friend.HasSendRequest = true;
        CloudStore.Instance.UploadGameMessage(friend.UserId, KiiMsgType.SendFriendRequest, null);
        RefreshNominationFriends();
    }
}
