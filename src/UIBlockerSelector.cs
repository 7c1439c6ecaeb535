/*
 * Builds a horizontally scrolling popup of map areas, one panel per area, each with blocker
 * buttons, a background greyed out for areas beyond the player's progress, and heads of the player
 * and cloud friends placed along the area's road by finished stage. OnCreate builds the panels
 * once and wires the area clicks. OnShow calls RefreshMaps, which re-reads progress on every
 * opening, toggles buttons, scrolls to the current area and lays out the heads. Clicking an
 * unlocked area switches the map behind a loading screen, and clicking a blocker moves to its
 * stage. RefreshRiddle works out one area's riddle target and star total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIBlockerSelector : UIWindow
{
    /// <summary>
    /// Template panel: it becomes the first area's panel and is cloned for the others, and its X is
    /// the base for every panel's position.
    /// </summary>
    private Transform m_mapItem;
    private Transform m_headItem;
    private UIPanel m_scrollView;

    /// <summary>
    /// Panels in area order. A panel's position in this list is the area index that OnGoToMap and
    /// RefreshMaps use for it.
    /// </summary>
    private List<Transform> m_maps = new List<Transform>();

    private int m_mapWidth;

    /// <summary>
    /// Taken from the template head before anything moves it, so it is the base X for every head
    /// placed in RefreshMaps.
    /// </summary>
    private float m_headStartX;

    public UIBlockerSelector()
    {
    }

    public override UIWindowManager.Anchor GetDefaultAnchor()
    {
        return UIWindowManager.Anchor.Bottom;
    }

    public override UIWindow.WindowCamera GetDefaultCamera()
    {
        return UIWindow.WindowCamera.UICamera;
    }

    public override void OnCreate()
    {
        base.OnCreate();
        m_mapItem = GetChildComponent<Transform>("MapItem");
        m_headItem = GetChildComponent<Transform>("SocialHead");
        m_scrollView = GetChildComponent<UIPanel>("BlockerList");
        m_headStartX = m_headItem.localPosition.x;

        // Areas whose end stage is past the total stage count get no panel. Area 0 reuses the
        // template, and each later area gets a clone.
        for (int i = 0; i < CapsConfig.MapAreaEndStageArray.Length; ++i)
        {
            if(CapsConfig.MapAreaEndStageArray[i] > CapsConfig.TotalStageCount)
            {
                continue;
            }
            Transform item = null;
            if (i > 0)
            {
                item = UIToolkits.Instantiate(m_mapItem.gameObject).transform;
            }
            else
            {
                item = m_mapItem;
            }
            item.name = "Map" + (i + 1);
            // The click handler sits on the panel's "Map" child, which is why OnGoToMap takes the
            // clicked button's parent to find the panel.
            UIToolkits.AddChildComponentMouseClick(UIToolkits.FindComponent<Transform>(item, "Map").gameObject, OnGoToMap);
            // Panels sit one selector width apart. With a width of 1000 and the template at X 0,
            // area index 2 lands at X 2000.
            item.LocalPositionX(m_mapItem.localPosition.x + GameEnviroment.Instance.BlockerSelectorWidth * i);
            m_maps.Add(item);
        }

        AddChildComponentMouseClick("BackGroundClick", () => {
            LoginState.Instance.ClosePopUpWindow(true);
        });
    }

    private void OnGoToMap()
    {
        // Turns the clicked panel back into an area index.
        int mapIndex = m_maps.IndexOf(UIButton.current.transform.parent);
        LoginState.Instance.ClosePopUpWindow(true);
        int playerMapIndex = MapController.Instance.GetMapAreaIndex(LocalUser.Current.StageAvailableCount);
        // The map is switched only when a different area is picked and that area is no later than
        // the one the player's available stage count falls in.
        if (MapController.Instance.CurrentMapIndex != mapIndex && mapIndex <= playerMapIndex)
        {
            // The area is changed inside the loading callback, and the loading screen is hidden
            // half a second later.
            UILoading.ShowLoading(() =>
            {
                MapController.Instance.ChangeMapArea(mapIndex);
                Timer.AddDelayFunc(0.5f, () => { UILoading.HideLoading();});
            });
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        RefreshMaps();
    }

    private void RefreshMaps()
    {
        int playerMapIndex = MapController.Instance.GetMapAreaIndex(LocalUser.Current.StageAvailableCount);
        int currMapIndex = MapController.Instance.CurrentMapIndex;
        // Puts the scroll view back at its start before it is positioned on the current area
        // further down.
        GetChildComponent<UIScrollView>("BlockerList").ResetPosition();

        List<CloudFriendData> socialData = new List<CloudFriendData>();
        var currentUserId = DB.GetString("CloudUserId");
        if (CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess)
        {
            // ToList makes a new list, so adding the local user below leaves the logged-in user's
            // friend list untouched. When not logged in, only the local user is shown.
            socialData = CloudLoginManager.Instance.CurrentUser.Friends.Select(p => p).ToList();
        }
        // The local user is added as a pseudo-friend so that their head is placed on the road by
        // the same rules as the friends' heads.
        socialData.Add(new CloudFriendData() { FriendUserId = currentUserId, FinishedStage = LocalUser.Current.StageAvailableCount, DisplayName = LocalUser.Current.GetDisplayName(), Scores = LocalUser.Current.StageScores, HeadUrl = LocalUser.Current.LocalHead });
        for (int i = 0; i < m_maps.Count; i++)
        {
            int count = 0;
            int areaStars = 0;
            // count is the number of stages in the area. With end stages 30 and 70, area 0 has 30
            // stages and area 1 has 70 - 30 = 40, starting after stage 30.
            if (i == 0)
            {
                count = CapsConfig.MapAreaEndStageArray[0];
                areaStars = LocalUser.Current.StageStars.Take(count).Sum();
                UIToolkits.FindComponent<Transform>(m_maps[i], "StartAnimation").gameObject.SetActive(GameEnviroment.Instance.useComic);
            }
            else
            {
                UIToolkits.FindComponent<Transform>(m_maps[i], "StartAnimation").gameObject.SetActive(false);
                count = CapsConfig.MapAreaEndStageArray[i] - CapsConfig.MapAreaEndStageArray[i - 1];
                areaStars = LocalUser.Current.StageStars.Skip(CapsConfig.MapAreaEndStageArray[i - 1]).Take(count).Sum();
            }

            // The p-th blocker configured for area i fills the child named BlockerItem(p+1). Its
            // sprite is named after its position in the global blocker list.
            for (int p = 0; p < CapsConfig.MapBlockers[i].Count; p++)
            {
                var blockerData = CapsConfig.MapBlockers[i][p];
                var blockerItem = UIToolkits.FindComponent<Transform>(m_maps[i].transform, "BlockerItem" + (p + 1));
                var btn = UIToolkits.FindComponent<UIButton>(blockerItem, "SelectBtn");
                int blockerIndex = CapsConfig.Blockers.IndexOf(blockerData);
                UILabel targetText = UIToolkits.FindComponent<UILabel>(btn.transform, "Level");
                btn.normalSprite = "Block" + (blockerIndex + 1);
                // Blockers in areas up to the player's current area are clickable and show a star
                // label. In later areas they are disabled and the label is cleared.
                if (i <= playerMapIndex)
                {
                    btn.isEnabled = true;
                    targetText.gameObject.SetActive(true);
                    // RefreshMaps runs on every OnShow, so the handler is added only once to avoid
                    // stacking. It keeps the blockerData from the first refresh.
                    if(btn.onClick.Count == 0)
                    {
                        UIToolkits.AddChildComponentMouseClick(btn.gameObject, () => {
                            MapController.Instance.MoveToStage(blockerData.Stage);
                            LoginState.Instance.ClosePopUpWindow(true);
                        });
                    }
                    int starCount = 0;
                    // Each blocker is treated as a 20-stage block rated against 60 stars (3 per
                    // stage), counted from the area's first stage (its end stage less its count).
                    starCount = LocalUser.Current.StageStars.Skip(CapsConfig.MapAreaEndStageArray[i] - count + 20 * p).Take(20).Sum();
                    targetText.text = string.Format(Localization.Get("BlockerGetStar"),  starCount, 60);
                }
                else
                {
                    btn.isEnabled = false;
                    targetText.text = string.Empty;
                    targetText.gameObject.SetActive(false);
                }
            }

            var riddle = m_maps[i].Find("Riddle");
            var riddleBtn = m_maps[i].Find("Riddle/SelectBtn").GetComponent<UIButton>();
            // Riddle panels are hidden on every refresh.
            riddle.gameObject.SetActive(false);

            UISprite targetBG = UIToolkits.FindComponent<UISprite>(m_maps[i], "Map");
            targetBG.spriteName = "bg" + (i + 1);
            
            if (i > playerMapIndex)
            {
                // Locked areas are tinted to 96/255 grey, and unlocked ones are reset to white
                // because the same panels are reused.
                targetBG.color = new Color(96f / 255f, 96f / 255f, 96f / 255f, 1);
            }
            else
            {
                targetBG.color = new Color(1, 1, 1, 1);
                // The panel is moved left and its clip offset is moved right by the same amount,
                // which scrolls the content. With a width of 1000 and current area 1 of 3, the
                // position is -1000 and the offset is 1000.
                if (currMapIndex == i)
                {
                    if (i == m_maps.Count - 1)
                    {
                        //歧义: 当前地图区域前面还有2个地图, 而索引是2, 滑动索引需要-1
                        m_scrollView.transform.LocalPositionX(-GameEnviroment.Instance.BlockerSelectorWidth*(i-1));
                        m_scrollView.clipOffset = new Vector2((GameEnviroment.Instance.BlockerSelectorWidth * (i-1)), 0);
                    }
                    else
                    {
                        //歧义: 个人理解为当前地图区域前面还有一个地图, 所以索引与区域偏移量为1:1的关系
                        m_scrollView.transform.LocalPositionX(-GameEnviroment.Instance.BlockerSelectorWidth * i);
                        m_scrollView.clipOffset = new Vector2((GameEnviroment.Instance.BlockerSelectorWidth * i), 0);
                    }
                }
            }

            var roadGroup = UIToolkits.FindComponent<Transform>(m_maps[i], "Road");
            var socialHead = UIToolkits.FindComponent<Transform>(m_maps[i], "SocialHead");
            socialHead.gameObject.SetActive(false);

            // Heads for this area are the users whose finished stage maps to area i, sorted
            // ascending so that later entries are further along the road.
            var showHeads = socialData.Where(p =>
            {
                return MapController.Instance.GetMapAreaIndex(p.FinishedStage) == i;
            }).OrderBy(p =>
            {
                return p.FinishedStage;
            }).ToList();

            // The loop runs to whichever is larger, the road's children or the heads. Road
            // children are reused first, and clones of the hidden SocialHead template cover the
            // extra heads.
            int stageCount = roadGroup.childCount > showHeads.Count ? roadGroup.childCount : showHeads.Count;
            for (int j = 0; j < stageCount; j++)
            {
                SocialHeadTexture head = null;
                if (j >= roadGroup.childCount)
                {
                    head = UIToolkits.Instantiate(socialHead.gameObject).GetComponent<SocialHeadTexture>();
                }
                else
                {
                    head = roadGroup.GetChild(j).GetComponent<SocialHeadTexture>();
                }

                // Every slot is hidden first, and only slots that receive a head are shown again.
                head.gameObject.SetActive(false);
                if (j < showHeads.Count)
                {
                    head.gameObject.SetActive(true);
                    
                    // X is start + (width / stages in area) * stage index - 60. With a width of
                    // 1000, 40 stages and index 10, that is start + 250 - 60 = start + 190.
                    int currIndex = MapController.Instance.GetIndexFromStageNum(showHeads[j].FinishedStage);
                    head.transform.LocalPositionX(m_headStartX + GameEnviroment.Instance.BlockerSelectorWidth / count * currIndex -60);
                    head.TryDisplayHead(showHeads[j].HeadUrl);
                    List<UIWidget> widgets = new List<UIWidget>();
                    UIToolkits.FindComponents<UIWidget>(head.transform, widgets);
                    foreach (var item in widgets)
                    {
                        // Each later head's widgets are raised by 10 per position, so heads
                        // further along draw on top of earlier ones.
                        item.depth += 10 * j;
                    }
                }
                else
                {
                    if(roadGroup.childCount > 1)
                    {
                        UnityEngine.Object.Destroy(head.gameObject);
                    }
                }
            }
        }
    }

    public void RefreshRiddle(Transform riddle, int index)
    {
        if (RiddleManager.Singleton == null)
        {
            riddle.gameObject.SetActive(false);
            return;
        }
        UILabel starCount = riddle.FindChild<UILabel>("Star");
        UIButton seclectBtn = riddle.FindChild<UIButton>("SelectBtn");
        // Stage range of the area. Index 0 covers stage 1 up to its end stage. With end stages 30
        // and 70, index 1 covers stages 31 to 70.
        int riddleStartIndex = 0;
        if (index == 0)
        {
            riddleStartIndex = 1;
        }
        else
        {
            riddleStartIndex = CapsConfig.MapAreaEndStageArray[index - 1] + 1;
        }
        int riddleEndIndex = CapsConfig.MapAreaEndStageArray[index];
        List<int> unlockRiddle = new List<int>();
        List<int> openRiddle = new List<int>();
        // Riddles are numbered from 1. A riddle belongs to the area if its open stage falls in the
        // range, and it is unlocked once that stage is no later than the finished stage count.
        for (int i = 0; i < RiddleManager.Singleton.GetRiddleTotoalCount(); i++)
        {
            int openStage = RiddleManager.Singleton.GetOpenStage(i + 1);
            if (openStage >= riddleStartIndex && openStage <= riddleEndIndex)
            {
                openRiddle.Add(i + 1);
                if (openStage <= LocalUser.Current.FinishedStageCount)
                {
                    unlockRiddle.Add(i + 1);
                }
            }
        }
        // The select button works only when at least one riddle in the area is unlocked.
        seclectBtn.isEnabled = unlockRiddle.Count > 0;
        int riddlestage = -1;

        int mainScore = 0;
        int bonusScore1 = 0;
        int bonusScore2 = 0;
        RiddleManager.LevelState state = RiddleManager.LevelState.NOT_ARRIVED;
        // The target is chosen in three passes: first the first reached riddle with any sub-level
        // under 3 stars, then the first reached riddle, then the first unlocked one.
        for (int i = 0; i < unlockRiddle.Count; i++)
        {
            state = RiddleManager.Singleton.GetLevelState(unlockRiddle[i]);
            RiddleManager.Singleton.GetSubLevelStar(unlockRiddle[i], out mainScore, out bonusScore1, out bonusScore2);
            if (state != RiddleManager.LevelState.NOT_ARRIVED && (mainScore < 3 || bonusScore1 < 3 || bonusScore2 < 3))
            {
                riddlestage = unlockRiddle[i];
                break;
            }
        }
        if (riddlestage == -1)
        {
            for (int i = 0; i < unlockRiddle.Count; i++)
            {
                state = RiddleManager.Singleton.GetLevelState(unlockRiddle[i]);
                if (state != RiddleManager.LevelState.NOT_ARRIVED)
                {
                    riddlestage = unlockRiddle[i];
                    break;
                }
            }
        }
        if (riddlestage == -1 && unlockRiddle.Count > 0)
        {
            riddlestage = unlockRiddle[0];
        }
        if (riddlestage != -1)
        {
            // Set replaces any earlier handler, so refreshing again does not stack clicks.
            EventDelegate.Set(seclectBtn.onClick, () =>
            {
                MapController.Instance.MoveToStage(RiddleManager.Singleton.GetOpenStage(riddlestage));
                BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow(true);
                CameraEffectManager.Singleton.EndBlurRapid();
            });
        }

        int totalStar = 0;
        for (int i = 0; i < openRiddle.Count; i++)
        {
            RiddleManager.Singleton.GetSubLevelStar(openRiddle[i], out mainScore, out bonusScore1, out bonusScore2);
            totalStar += mainScore + bonusScore1 + bonusScore2;
        }
        // Each open riddle has three sub-levels worth 3 stars each, so 2 open riddles give a
        // maximum of 18. A separate label is used once that maximum is reached.
        int fullTotalStar = openRiddle.Count * 3 * 3;
        if (totalStar >= fullTotalStar)
        {
            starCount.text = string.Format(Localization.Get("HudTotalStarFull"), totalStar, fullTotalStar);
        }
        else
        {
            starCount.text = string.Format(Localization.Get("HudTotalStar"), totalStar, fullTotalStar);
        }
    }
}
