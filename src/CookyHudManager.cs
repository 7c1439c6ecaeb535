using System;

/// <summary>
/// The skin's top bar: the HudManager with the countdown of the timed gift bag (UIGiftTime).
/// </summary>
public class CookyHudManager : HudManager
{
    // When the timed gift bag's offer ends.
    public DateTime m_giftCountDownTime;
}
