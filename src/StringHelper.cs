using System;

/// <summary>
/// Text formats shared by the windows.
/// </summary>
public static class StringHelper
{
    /// <summary>
    /// Time left as "hh:mm:ss", led by the days when there are any: 1 day 3 h 20 min 5 s gives
    /// "1d 03:20:05".
    /// </summary>
    public static string GetTimeCountDownString(int seconds)
    {
        return GetTimeCountDownString(TimeSpan.FromSeconds(seconds));
    }

    /// <summary>
    /// The number in Chinese numerals, for 1 to 99999: 12 gives "十二", 105 gives "一百零五".
    /// </summary>
    public static string GetChineseNumber(int number)
    {
        string digits = "零一二三四五六七八九";
        string[] units = { "", "十", "百", "千", "万" };
        string text = "";
        bool zero = false;
        string s = number.ToString();
        for (int i = 0; i < s.Length; i++)
        {
            int d = s[i] - '0';
            int unit = s.Length - 1 - i;
            if (d == 0)
            {
                zero = true;
                continue;
            }
            if (zero)
            {
                text += digits[0];
                zero = false;
            }
            text += digits[d] + units[unit];
        }
        return text.StartsWith("一十") ? text.Substring(1) : text;
    }

    /// <summary>
    /// The time from now to end (none left: zero); seconds: the whole seconds left; minuteOnly:
    /// under an hour is left, written "mm:ss".
    /// </summary>
    public static string GetTimeCountDownString(DateTime now, DateTime end, out long seconds, out bool minuteOnly)
    {
        TimeSpan left = end > now ? end - now : TimeSpan.Zero;
        seconds = (long)left.TotalSeconds;
        minuteOnly = left.TotalHours < 1;
        return minuteOnly ? string.Format("{0:00}:{1:00}", left.Minutes, left.Seconds) : GetTimeCountDownString(left);
    }

    public static string GetTimeCountDownString(TimeSpan span)
    {
        string time = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
        return span.Days > 0 ? span.Days + "d " + time : time;
    }
}
