using System;

/// <summary>
/// A wait screen over a server request. The request's answer comes to EndWait; when none comes
/// in the given seconds, the timeout callback runs instead.
/// </summary>
public class UIWait : UIWindow
{
    private Action<RewardState, CloudReward> m_onRewardCode;
    private int m_request;

    public void StartWaitRewardCode(int seconds, string text, Action<RewardState, CloudReward> onResult, Action onTimeout)
    {
        int request = ++m_request;
        m_onRewardCode = onResult;
        GetChildComponent<UILabel>("WaitLabel").text = text;
        ShowWindow();
        Timer.AddDelayFunc(seconds, () =>
        {
            if (request == m_request && m_onRewardCode != null)
            {
                m_onRewardCode = null;
                onTimeout();
            }
        });
    }

    public void EndWait(RewardState state, CloudReward reward)
    {
        Action<RewardState, CloudReward> onResult = m_onRewardCode;
        m_onRewardCode = null;
        HideWindow();
        if (onResult != null)
        {
            onResult(state, reward);
        }
    }
}
