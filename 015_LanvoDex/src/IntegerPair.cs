/*
 * Holds a fixed pair of numbers, a long First and an int Second, with value equality and a text
 * form that Save writes to a PdfWriter. A pair is built from two numbers or parsed from two
 * strings. The IToggle members Status, IsEnabled and Level are plain mutable properties that take
 * no part in equality or hashing.
 */
using LanvoDex.Actions;
using LanvoDex.IO;
using System;
using System.Globalization;

internal class IntegerPair : IToggle
{
    public readonly long First;

    public readonly int Second;

    private PrimitiveStatus status;

    private bool isEnabled;

    private int level;

    public PrimitiveStatus Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    public IntegerPair(long A_0, int A_1)
    {
        First = A_0;
        Second = A_1;
    }

    /// <summary>
    /// Each string must parse as an integer in invariant culture, which allows an optional sign and
    /// surrounding whitespace but no decimal point, or an ArgumentException is thrown. Both parsed
    /// doubles are then cast to int, so First receives an int value here.
    /// </summary>
    public IntegerPair(string A_0, string A_1)
    {
        double result = default(double);
        double result2 = default(double);
        if (!double.TryParse(A_0, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        {
            throw new ArgumentException(PdfNamedAction.b("桃潲∠愯牧浵湥⁴畭獳⁴敢愠湮⁥楮整敧⁲慷汵", 5), PdfNamedAction.b("祜祥湳崰⁹假星♛潆⁵攠潳档潰敩", 5));
        }

        if (!double.TryParse(A_1, NumberStyles.Integer, CultureInfo.InvariantCulture, out result2))
        {
            throw new ArgumentException(PdfNamedAction.b("桃潲∠愯牧浵湥⁴畭獳⁴敢愠湮⁥楮整敧⁲慷汵", 5), PdfNamedAction.b("祜祥湳崰⁹假星♛潆⁵攠潳档潰敩", 5));
        }

        First = (int)result;
        Second = (int)result2;
    }

    public override string ToString()
    {
        // The format pattern comes from PdfNamedAction.b, and First and Second are passed to it as
        // format arguments.
        return string.Format(PdfNamedAction.b("丣%d 堥%d豒", 14), First, Second);
    }

    public override bool Equals(object A_0)
    {
        IntegerPair pair = A_0 as IntegerPair;
        if (pair == null)
        {
            return false;
        }

        if (pair.First != First)
        {
            return false;
        }

        return pair.Second == Second;
    }

    /// <summary>
    /// Addition binds tighter than &lt;&lt;, so the sum is shifted: (1, 2) gives 3 &lt;&lt; 24 =
    /// 50331648. Only the low eight bits of the sum survive the cast to int, so pairs whose sums
    /// differ by 256 share a hash, while equal pairs always hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return (int)(First + Second << 24);
    }

    public static bool operator ==(IntegerPair A_0, IntegerPair A_1)
    {
        // Casting to object makes the null test a reference comparison and avoids calling this
        // operator again. Two nulls are equal, and one null never equals a pair.
        object obj = A_0;
        object obj2 = A_1;
        if (obj == null || obj2 == null)
        {
            return obj == obj2;
        }

        if (A_0.First != A_1.First)
        {
            return false;
        }

        return A_0.Second == A_1.Second;
    }

    public static bool operator !=(IntegerPair A_0, IntegerPair A_1)
    {
        return !(A_0 == A_1);
    }

    public void Save(PdfWriter A_0)
    {
        A_0.Write(ToString());
    }
}
