using System;

/// <summary>
/// Conversions of the stored and enum values to int.
/// </summary>
public static class TypeExtend
{
    /// <summary>
    /// The number in the text; throws when it is not one.
    /// </summary>
    public static int ToInt(this string s)
    {
        return int.Parse(s);
    }

    public static int ToInt(this Enum e)
    {
        return Convert.ToInt32(e);
    }

    public static int Sum(this int[] values)
    {
        int sum = 0;
        foreach (int v in values)
        {
            sum += v;
        }
        return sum;
    }
}
