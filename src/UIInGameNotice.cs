/*
 * Drives a top-anchored in-game notice window that holds five boards: achievement, mission, plain
 * notice, map notice and collection progress. Each Pop method activates its own board, deactivates
 * the rest, fills that board's labels and shows the window, so only the latest popup stays
 * visible. Board references are looked up once in OnCreate, so the Pop methods depend on OnCreate
 * having run. The collect board may be missing, and every Pop method except PopCollectBoard checks
 * for null before hiding it.
 */
using UnityEngine;

public class UIInGameNotice : UIWindow
{
	private UILabel m_missionTitleLabel;
	private Transform m_missionBoard;
	private Transform m_achivementBoard;
	private Transform m_noticeBoard;
	private Transform m_noticeMap;
	private Transform m_showEffect;
	private Transform m_collectBoard;

    public override UIWindowManager.Anchor GetDefaultAnchor()
    {
        return UIWindowManager.Anchor.Top;
    }

	public override void OnCreate ()
	{
		base.OnCreate ();

		m_missionBoard = this.GetChildComponent<Transform>("MissionBoard");
		m_achivementBoard = this.GetChildComponent<Transform>("AchivementBoard");
		m_noticeBoard = this.GetChildComponent<Transform>("NoticeBoard");
		m_noticeMap = this.GetChildComponent<Transform>("NoticeMap");
		m_missionTitleLabel = this.GetChildComponent<UILabel>("MissionTitle");
		m_showEffect = this.GetChildComponent<Transform>("ArchivmentUIShowEffect");
		m_collectBoard = this.GetChildComponent<Transform>("CollectBoard");
	}

	public void PopArchivement(ArchivementData data)
	{
        ShowWindow();

		m_achivementBoard.gameObject.SetActive(true);
		m_missionBoard.gameObject.SetActive(false);
		m_noticeBoard.gameObject.SetActive(false);
		if (m_collectBoard != null)
		{
			m_collectBoard.gameObject.SetActive(false);
		}
		m_noticeMap.gameObject.SetActive(false);

		// The achievement text is the localized string keyed by the id, formatted with the target
		// at the current progress index as its first argument; both branches produce the same
		// text.
		UILabel text = UIToolkits.FindComponent<UILabel>(m_achivementBoard, "Content");
		if (data.type == ArchivementType.Normal)
		{
			text.text = string.Format(Localization.Get("Archivement" + data.id.ToInt()), data.targets[data.currentProgress]);
		}
		else
		{
			text.text = string.Format(Localization.Get("Archivement" + data.id.ToInt()), data.targets[data.currentProgress]);
		}
	}

	public void PopMission()
	{
        ShowWindow();
		m_achivementBoard.gameObject.SetActive(false);
		m_missionBoard.gameObject.SetActive(true);
		m_noticeBoard.gameObject.SetActive(false);

		if (m_collectBoard != null)
		{
			m_collectBoard.gameObject.SetActive (false);
		}

		m_noticeMap.gameObject.SetActive(false);

		// The title label comes from the mission manager, while the body is a fixed localized
		// completion string.
		m_missionTitleLabel.text = MissionManager.Instance.GetCurMissionTitle();

		UILabel text = UIToolkits.FindComponent<UILabel>(m_missionBoard, "Content");
		text.text = Localization.Get("TxtMissionCompelete");
	}

	public void PopNotice(string str)
	{
        ShowWindow();
		m_achivementBoard.gameObject.SetActive(false);
		m_missionBoard.gameObject.SetActive(false);
		m_noticeBoard.gameObject.SetActive(true);
		if (m_collectBoard != null)
		{
			m_collectBoard.gameObject.SetActive (false);
		}
		m_noticeMap.gameObject.SetActive(false);

		UILabel text = UIToolkits.FindComponent<UILabel>(m_noticeBoard, "Content");
		text.text = str;
	}

	/// <summary>
	/// The board is filled before ShowWindow is called, unlike the other Pop methods, which show
	/// the window first.
	/// </summary>
	public void PopNoticeInMap(string str)
	{
		m_achivementBoard.gameObject.SetActive(false);
		m_missionBoard.gameObject.SetActive(false);
		if (m_collectBoard != null)
		{
			m_collectBoard.gameObject.SetActive (false);
		}
		m_noticeBoard.gameObject.SetActive(false);
		m_noticeMap.gameObject.SetActive(true);

		UILabel text = UIToolkits.FindComponent<UILabel>(m_noticeMap, "Content");
		text.text = str;

		ShowWindow ();
	}

	public void PopCollectBoard()
	{
		// The collect board is dereferenced without a null check, so it must exist before this
		// method is called.
		m_collectBoard.gameObject.SetActive(true);
		m_achivementBoard.gameObject.SetActive(false);
		m_missionBoard.gameObject.SetActive(false);
		m_noticeBoard.gameObject.SetActive(false);
		m_noticeMap.gameObject.SetActive(false);

		GetChildComponent<UISprite> ("IconCollect").spriteName = CollectionManager.Instance.GetCollectionIcon ();

		var sliderCollect = GetChildComponent<UISlider> ("SliderCollect");
		// The slider only animates when its current value differs from GetCollectProcess(false):
		// it jumps to GetCollectProcess(true), then after 0.2 seconds tweens over 0.5 seconds to
		// GetCollectProcess(false).
		if (sliderCollect.value != CollectionManager.Instance.GetCollectProcess(false))
		{
			sliderCollect.value = CollectionManager.Instance.GetCollectProcess (true);
			Timer.AddDelayFunc (0.2f, () => 
				{
					TweenSlider.Begin(sliderCollect, 0.5f, CollectionManager.Instance.GetCollectProcess (true), CollectionManager.Instance.GetCollectProcess (false));
				}); 
		}
			
		// When the count reaches the required number, the label reads "Finish" and the finish
		// sprite appears; otherwise it shows count/required, for example 3 of 5 as "3/5".
		if (CollectionManager.Instance.CollectCount >= CollectionManager.Instance.GetRewardNeedCount ())
		{
			GetChildComponent<UILabel> ("LabelCollectCount").text = "Finish";
			GetChildComponent<UISprite> ("SpriteCollectFinish").gameObject.SetActive (true);
		}
		else
		{
			GetChildComponent<UILabel> ("LabelCollectCount").text = CollectionManager.Instance.CollectCount + "/" + CollectionManager.Instance.GetRewardNeedCount ();
			GetChildComponent<UISprite> ("SpriteCollectFinish").gameObject.SetActive (false);
		}


        ShowWindow();
    }
}
