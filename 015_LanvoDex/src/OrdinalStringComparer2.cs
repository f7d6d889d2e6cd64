using System;
using System.Collections.Generic;


internal class OrdinalStringComparer2 : IComparer<string>, System.Collections.IComparer
{

    #region IComparer Members

    /// <summary>
    /// Compares the specified objects ordinally when both are strings.
    /// </summary>
    /// <param name="x">The first object.</param>
    /// <param name="y">The second object.</param>
    /// <returns>System.Int32.</returns>
    public int Compare(object x, object y)
    {
        string left = x as string;
        string right = y as string;

        if (left != null && right != null)
        {
            return string.CompareOrdinal(left, right);
        }

        return 0;
    }
    #endregion

    #region IComparer<string> Members

    /// <summary>
    /// Compares the specified strings ordinally.
    /// </summary>
    /// <param name="x">The first string.</param>
    /// <param name="y">The second string.</param>
    /// <returns>System.Int32.</returns>
    int IComparer<string>.Compare(string x, string y)
    {
        if (x != null && y != null)
        {
            return string.CompareOrdinal(x, y);
        }

        return 0;
    }
    #endregion
}
