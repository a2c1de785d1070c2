using System;

public static class IComparableExtension
{
    /// <returns>True if value is greater than from and smaller than to</returns>
    public static bool InRange<T>(this T value, T from, T to) where T : IComparable<T>
    {
        return value.CompareTo(from) >= 1 && value.CompareTo(to) < 0;
    }
}
