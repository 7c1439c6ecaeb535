/*
 * Animates an overtaking scene in a bottom-anchored window: the player's marker runs in from the
 * left, up to five pooled competitor markers scroll left past it, and a rank label counts down
 * from a starting to a final position. Callers set the positions with SetMyPos and drive the
 * sequence through ChangeRunState, and OnShow resets it to Outside. Each frame OnUpdate moves the
 * player toward a per-state target x and sets the shared static SceneMoveSpeed as a ramp measured
 * from the time the state began. OnUpdate also advances states by itself: Passing moves to End,
 * FailedRunning moves to Failed, and Failed schedules End. AddCompetitor activates clones built in
 * OnCreate, and OnHide returns them all to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPassOthers : UIWindow
{
    /// <summary>
    /// Local x the player marker snaps to when Outside begins, left of the visible area.
    /// </summary>
    private const float OutsidePos = -450.0f;
    private const float IdlePos = -200f;
    private const float FailedPos = -100f;
    private const float FinishPos = 450.0f;
    /// <summary>
    /// Units per second the player marker moves right. Passing also compares the marker's x against
    /// this value before showing the flag.
    /// </summary>
    private const float Speed = 150f;
    /// <summary>
    /// Target x for the player marker. OnUpdate only moves it rightward, so a target to the left of
    /// the current x makes it snap there at once.
    /// </summary>
    private float m_meRunTarget;
    private UILabel m_meLabel;
    private RunState m_runState;
    private Transform m_flagTrans;
    private Transform m_cinimaTrans;
    private UILabel m_flagNum;
    private Transform m_runTrans;
    private Transform m_failedTrans;

    public UIPassOthers()
    {
    }

    public override UIWindowManager.Anchor GetDefaultAnchor()
    {
        return UIWindowManager.Anchor.Bottom;
    }

    /// <summary>
    /// Pool filled with five clones in OnCreate. AddCompetitor, OnHide and OnUpdate index 0 to 4
    /// directly, so the pool must hold at least five entries.
    /// </summary>
    private List<RunningRoles> m_competitorList = new List<RunningRoles>();

    private int m_fromPos;

    private int m_toPos;

    private int m_curShowingPos;

    private RunningRoles m_me = new RunningRoles();

    /// <summary>
    /// Time the first competitor got left of the player. Zero means not yet, and any value under
    /// 0.1 is treated as unset.
    /// </summary>
    private float m_passingStartTime;

    private float m_curStateStartTime;

    private TweenAlpha m_alphaTweener;


    /// <summary>
    /// Resets the passing clock, so the rank count restarts from the starting position on the next
    /// Passing.
    /// </summary>
    public void SetMyPos(int from, int to)
    {
        m_fromPos = from;
        m_toPos = to;
        m_curShowingPos = from;
        m_passingStartTime = 0;
    }

    public override void OnCreate()
    {
        base.OnCreate();
        m_me.name = LocalUser.Current.GetDisplayName();
        m_me.trans = GetChildComponent<Transform>("Dog");
        m_runTrans = UIToolkits.FindComponent<Transform>(m_me.trans, "Run");
        m_failedTrans = UIToolkits.FindComponent<Transform>(m_me.trans, "Failed");
        m_alphaTweener = GetChildComponent<TweenAlpha>("Cover");
        m_meLabel = UIToolkits.FindComponent<UILabel>(m_me.trans, "NoLabel");
        m_meLabel.text = "No." + m_curShowingPos;
        m_flagTrans = GetChildComponent<Transform>("Flag");
        m_flagNum = UIToolkits.FindComponent<UILabel>(m_flagTrans, "StageNumLabel");
        m_cinimaTrans = GetChildComponent<Transform>("Cinima");
        // Clones the player's marker five times to build the competitor pool. Each clone is kept
        // hidden and inactive until AddCompetitor uses it.
        for (int i = 0; i < 5; i++)
        {
            RunningRoles roles = new RunningRoles();
            roles.name = "test";
            roles.speed = UnityEngine.Random.Range(-160, -200);
            var clone = GameObject.Instantiate(m_me.trans.gameObject);
            roles.trans = clone.transform;
            // Clones hide the rank label, so only the player shows a number.
            UIToolkits.FindComponent<UILabel>(clone.transform, "NoLabel").gameObject.SetActive(false);
            roles.trans.parent = m_me.trans.parent;
            roles.trans.localPosition = m_me.trans.localPosition;
            roles.trans.localScale = m_me.trans.localScale;
            // Spawns from x 450 up to just under 850, at or beyond FinishPos on the right.
            float x = FinishPos + UnityEngine.Random.Range(0, 400);
            roles.trans.localPosition = new Vector3(x, roles.trans.localPosition.y, roles.trans.localPosition.z);

            // Slightly different frame rates put the clones' run cycles out of step with each
            // other.
            UIToolkits.FindComponent<FramedSprite>(roles.trans, "Run").frameRate = 10f + UnityEngine.Random.Range(0f, 2f);

            m_competitorList.Add(roles);
            roles.bActive = false;
            roles.trans.gameObject.SetActive(false);
        }
    }

    private void LoadMyHead()
    {
        var headTexture = UIToolkits.FindComponent<SocialHeadTexture>(m_me.trans, "SocialHead");
        headTexture.gameObject.SetActive(true);
        headTexture.TryDisplayHead(CloudLoginManager.Instance.GetUserHeadStr(null));
    }

    /// <summary>
    /// Stores the state's start time, which every speed ramp in OnUpdate measures from, then sets
    /// the marker's pose and target.
    /// </summary>
    public void ChangeRunState(RunState state)
    {
        m_runState = state;
        m_curStateStartTime = Timer.GetSysTimeSinceStartUp();
        if (state == RunState.Outside)
        {
            m_runTrans.gameObject.SetActive(true);
            m_failedTrans.gameObject.SetActive(false);
            m_alphaTweener.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
            // Outside snaps the marker offscreen and stops scene scrolling.
            m_me.trans.localPosition = new Vector3(OutsidePos, m_me.trans.localPosition.y, m_me.trans.localPosition.z);
            m_meRunTarget = OutsidePos;
            SceneMoveSpeed = 0;
        }
        else if (state == RunState.Passing)
        {
            m_runTrans.gameObject.SetActive(true);
            m_failedTrans.gameObject.SetActive(false);
            m_alphaTweener.PlayForward();
            m_meRunTarget = FinishPos;
            m_meLabel.gameObject.SetActive(true);
            LoadMyHead();
        }
        else if (state == RunState.End)
        {
            // End only reverses the cover fade. OnUpdate ramps the scene speed down from this
            // point.
            m_alphaTweener.PlayReverse();
        }
        else if (state == RunState.FailedRunning)
        {
            m_runTrans.gameObject.SetActive(true);
            m_failedTrans.gameObject.SetActive(false);
            // The fail animation is rewound here, so it starts from its first frame when Failed
            // shows it.
            var framed = m_failedTrans.GetComponent<FramedSprite>();
            framed.ResetToBeginningPos();
            m_alphaTweener.PlayForward();
            m_meRunTarget = FailedPos;
            m_meLabel.gameObject.SetActive(false);
            var head = UIToolkits.FindComponent<SocialHeadTexture>(m_me.trans, "SocialHead");
            head.gameObject.SetActive(false);

        }
        else if (state == RunState.Failed)
        {
            m_runTrans.gameObject.SetActive(false);
            m_failedTrans.gameObject.SetActive(true);
            // Two seconds after Failed begins, this stops scrolling and re-enters this method with
            // End.
            Timer.AddDelayFunc(2f, () =>
           {
               SceneMoveSpeed = 0f;
               ChangeRunState(RunState.End);
           });
        }
    }

    /// <summary>
    /// Reuses the first inactive pooled marker and sets it up as OnCreate does, but shows it.
    /// Returns its head texture for the caller to fill, or null when all five are already active.
    /// </summary>
    public SocialHeadTexture AddCompetitor(string name)
    {
        for (int i = 0; i < 5; i++)
        {
            RunningRoles roles = m_competitorList[i];
            if (!roles.bActive)
            {
                roles.name = name;
                roles.speed = UnityEngine.Random.Range(-160, -200);
                roles.trans.parent = m_me.trans.parent;
                roles.trans.localPosition = m_me.trans.localPosition;
                roles.trans.localScale = m_me.trans.localScale;

                float x = FinishPos + UnityEngine.Random.Range(0, 400);
                roles.trans.localPosition = new Vector3(x, roles.trans.localPosition.y, roles.trans.localPosition.z);

                UIToolkits.FindComponent<FramedSprite>(roles.trans, "Run").frameRate = 10f + UnityEngine.Random.Range(0f, 2f);
                roles.bActive = true;
                roles.trans.gameObject.SetActive(true);
                return UIToolkits.FindComponent<SocialHeadTexture>(roles.trans, "SocialHead");
            }    
        }
        return null;
    }

    public override void OnShow()
    {
        base.OnShow();
        ChangeRunState(RunState.Outside);
        m_flagTrans.gameObject.SetActive(false);
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            m_cinimaTrans.LocalPositionY(57f);
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        // Returns every competitor to the pool, so the next show starts with none active.
        for (int i = 0; i < 5; i++)
        {
            RunningRoles roles = m_competitorList[i];
            roles.trans.gameObject.SetActive(false);
            roles.bActive = false;
        }
    }
	
	private void ShowFlag(int stageNum)
    {
        // Shows the flag only once per show. OnShow hides it again, so a second call with another
        // number does nothing.
        if (!m_flagTrans.gameObject.activeSelf)
        {
            m_flagTrans.gameObject.SetActive(true);
            m_flagTrans.LocalPositionX(470.0f);
            m_flagNum.text = stageNum.ToString();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
		
        // Steps right at Speed per second until within 0.01 of the target, then lands exactly on
        // it; at 60 fps each step is 2.5 units.
        if (m_meRunTarget - m_me.trans.localPosition.x > 0.01f)
	    	m_me.trans.localPosition = new Vector3(m_me.trans.localPosition.x + Time.deltaTime * Speed, m_me.trans.localPosition.y, m_me.trans.localPosition.z);
        else
            m_me.trans.localPosition = new Vector3(m_meRunTarget, m_me.trans.localPosition.y, m_me.trans.localPosition.z);

        if (m_runState == RunState.Failed)
        {
            // Decays from 2 to 0 over the two seconds after Failed begins. Once the speed falls
            // below 1.3, about 0.7 s in, the flag for the next stage appears.
            SceneMoveSpeed = 2f - (Timer.GetSysTimeSinceStartUp() - m_curStateStartTime);
            if (SceneMoveSpeed < 1.3f)
            {
                ShowFlag(ChallengeManager.CurrChallengeProgress + 1);
            }
            if (SceneMoveSpeed < 0f)
                SceneMoveSpeed = 0f;
        }
        if (m_runState == RunState.End)
        {
            // Ramps down from 2 like Failed, but only while the speed is above 0.1, so the speed
            // may stay at a small positive value.
            if (SceneMoveSpeed > 0.1f)
            {
                SceneMoveSpeed =2f- (Timer.GetSysTimeSinceStartUp() - m_curStateStartTime);
                if (SceneMoveSpeed < 0f)
                    SceneMoveSpeed = 0f;
            }
        }
        if (m_runState == RunState.FailedRunning)
        {
			// Enters Failed once the marker is within 0.1 of FailedPos. Until then the scene speed
			// climbs 2 per second, capped at 2.
			if (m_me.trans.localPosition.x > FailedPos - 0.1f)
			{
				ChangeRunState(RunState.Failed);
			}
		    else
			{
				SceneMoveSpeed = (Timer.GetSysTimeSinceStartUp() - m_curStateStartTime) * 2f;
			    if (SceneMoveSpeed > 2f)
			        SceneMoveSpeed = 2f;
			}
        }
        if (m_runState == RunState.Passing)
        {
            SceneMoveSpeed = (Timer.GetSysTimeSinceStartUp() - m_curStateStartTime) * 2f;
            if (SceneMoveSpeed > 2f)
                SceneMoveSpeed = 2f;
            m_meLabel.text = "No." + m_curShowingPos;
            int finishedCount = 0;
            int aliveCount = 0;
            // Moves each active competitor left. finishedCount counts competitors still at or
            // right of the player, and aliveCount counts those not yet past x -550; competitors
            // past that point go back to the pool.
            for (int i = 0; i < 5; i++)
            {
                RunningRoles roles = m_competitorList[i];
                if (roles.bActive)
                {
                    roles.trans.localPosition = new Vector3(roles.trans.localPosition.x + Time.deltaTime * roles.speed, roles.trans.localPosition.y, roles.trans.localPosition.z);
                    if (roles.trans.localPosition.x < m_me.trans.localPosition.x)
                    {
                        // The passing clock starts with the first competitor to get left of the
                        // player.
                        if (m_passingStartTime < 0.1f)
                        {
                            m_passingStartTime = Timer.GetSysTimeSinceStartUp();
                        }
                      
                    }
                    else
                    {
                        finishedCount++;
                    }
                    if (roles.trans.localPosition.x < -550f)
                    {
                        roles.bActive = false;
                        roles.trans.gameObject.SetActive(false);    
                    }
                    else
                    {
                        aliveCount++;
                    }
                }
            }
            // The current stage's flag appears once the player passes x 150, provided no
            // overtaking has started yet.
            if (m_me.trans.localPosition.x > Speed && m_passingStartTime < 0.1f)
            {
                ShowFlag(ChallengeManager.CurrChallengeProgress);
            }
            if (m_passingStartTime > 0.1f)
            {
                if (finishedCount > 0)
                {
                    float t = Timer.GetSysTimeSinceStartUp() - m_passingStartTime;
                    // Counts linearly over one second from fromPos toward toPos plus the
                    // not-yet-passed count, e.g. from 10 to 4 with one left gives 10 + (-5 × t).
                    m_curShowingPos = m_fromPos + (int)((m_toPos + finishedCount - m_fromPos) * t / 1.0f );
                    // Keeps the count from dropping below the final rank plus the competitors not
                    // yet overtaken; in the example, 4 + 1 caps it at 5 from t = 1 on.
                    if (m_curShowingPos < m_toPos + finishedCount)
                        m_curShowingPos = m_toPos + finishedCount;
                    m_meLabel.text = "No." + m_curShowingPos;
                }
                else
                {
                    // With no one left to overtake, the label jumps straight to the final rank.
                    m_meLabel.text = "No." + m_toPos;
                }
            }
            // Passing ends only after the player reaches FinishPos and every competitor has left
            // the screen.
            if (m_me.trans.localPosition.x > FinishPos - 0.1f && aliveCount == 0)
            {
                ChangeRunState(RunState.End);    
            }
         
        }
    }

    /// <summary>
    /// Static, so all instances share one value. The code here keeps it between 0 and 2.
    /// </summary>
    public static float SceneMoveSpeed = 0;
}
