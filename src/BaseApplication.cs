using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// The application behaviour: screen figures, the state machine (one cached object per state),
/// the per-frame loop of the state, the windows and the delayed calls, and background work.
/// </summary>
public abstract class BaseApplication : MonoBehaviour
{
    public static BaseApplication BaseSingleton { get; private set; }

    public int Width { get; private set; }
    public int Height { get; private set; }
    /// <summary>
    /// True when the screen is wider than the 640x1136 design (e.g. a tablet).
    /// </summary>
    public bool IsWideMode { get; private set; }
    /// <summary>
    /// World size of one UI pixel: the UI root spans 2 world units over the screen height.
    /// </summary>
    public float Factor3D { get; private set; }

    public State mCurGameState;
    private int m_curState = -1;
    private int m_nextState = -1;
    private Dictionary<int, State> m_states = new Dictionary<int, State>();

    protected float m_startAppTime;
    protected float m_playTime;

    private ConcurrentQueue<Action> m_asyncDone = new ConcurrentQueue<Action>();

    public BaseApplication()
    {
        BaseSingleton = this;
    }

    public StateEnum CurStateEnum
    {
        get { return (StateEnum)m_curState; }
    }

    protected void CalcWH()
    {
        Width = Screen.width;
        Height = Screen.height;
        IsWideMode = Width * 1136 > Height * 640;
        Factor3D = 2.0f / Height;
    }

    protected abstract State DoCreateState(int statEnum);

    public virtual void Init()
    {
    }

    protected virtual void Start()
    {
        Init();
    }

    /// <summary>
    /// The old state is de-initialised, the new one is made and created on its first use, then
    /// initialised.
    /// </summary>
    public void ChangeState(int state)
    {
        if (mCurGameState != null)
        {
            mCurGameState.DoDeInitState();
        }
        m_curState = state;
        State newState;
        if (m_states.TryGetValue(state, out newState))
        {
            mCurGameState = newState;
        }
        else
        {
            newState = DoCreateState(state);
            m_states[state] = newState;
            mCurGameState = newState;
            newState.OnCreate();
        }
        newState.DoInitState();
    }

    public void ChangeStateNextFrame(StateEnum state)
    {
        m_nextState = (int)state;
    }

    protected virtual void Update()
    {
        if (m_nextState != -1)
        {
            int state = m_nextState;
            m_nextState = -1;
            ChangeState(state);
        }

        Action done;
        while (m_asyncDone.TryDequeue(out done))
        {
            done();
        }

        Timer.Update();

        if (mCurGameState != null)
        {
            mCurGameState.Update();
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                mCurGameState.OnBackKey();
            }
        }

        if (UIWindowManager.Singleton != null)
        {
            UIWindowManager.Singleton.Update();
        }
    }

    protected virtual void FixedUpdate()
    {
        DoFixedUpdate();
    }

    protected virtual void DoFixedUpdate()
    {
        if (mCurGameState != null)
        {
            mCurGameState.FixedUpdate();
        }
    }

    /// <summary>
    /// The work runs on a pool thread; done runs on the main thread in a later frame.
    /// </summary>
    public void RunAsync(Action work, Action done)
    {
        Task.Run(() =>
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            m_asyncDone.Enqueue(done);
        });
    }

    /// <summary>
    /// Seconds played over all runs: the stored time plus this run's.
    /// </summary>
    public float GetPlayTime()
    {
        return m_playTime + Time.realtimeSinceStartup - m_startAppTime;
    }

    public virtual void OnApplicationQuit()
    {
        DB.SetFloat("PlayTime", GetPlayTime());
        DB.Save();
    }

    public virtual void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
            DB.SetFloat("PlayTime", GetPlayTime());
            DB.Save();
        }
    }
}
