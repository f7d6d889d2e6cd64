using System;

/// <summary>
/// Double type of extra methods.
/// </summary>
internal class HashHelper
{
    private HashHelper() { }

    /// <summary>
    /// Gets the hash code of a double value.
    /// </summary>
    public static int GetDoubleHash(double value)
    {
        return value.GetHashCode();
    }
}
