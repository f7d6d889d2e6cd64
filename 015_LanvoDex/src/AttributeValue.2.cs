/*
 * Independent static helpers for float comparison, rectangle geometry, byte splitting, color
 * matching and array filling. They share no state, and the nested comparer orders boxed ints from
 * largest to smallest.
 */
using System;
using System.Collections;
using System.Drawing;

internal class AttributeValue
{
    private const int ColorTolerance = 1;

    /// <summary>
    /// If either argument is NaN the comparison fails, so first is returned; Max behaves the same
    /// way.
    /// </summary>
    internal static float Min(float first, float second)
    {
        if (!(first > second))
        {
            return first;
        }

        return second;
    }

    internal static float Max(float first, float second)
    {
        if (!(first < second))
        {
            return first;
        }

        return second;
    }

    /// <summary>
    /// RectangleF.IsEmpty is true when width or height is not positive, and such a rectangle raises
    /// an exception; for example, (10,20,4,6) gives (12,23).
    /// </summary>
    internal static PointF GetCenter(RectangleF rectangle)
    {
        if (!rectangle.IsEmpty)
        {
            PointF location = rectangle.Location;
            return new PointF(location.X + rectangle.Width / 2f, location.Y + rectangle.Height / 2f);
        }

        throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Array.Sort reorders the caller's array in place, carrying indices along, so indices[k] is
    /// the original position of the k-th smallest; for example, {3,1,2} gives {1,2,0}.
    /// </summary>
    internal static int[] GetSortedIndices(float[] values)
    {
        int[] indices = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            indices[i] = i;
        }

        Array.Sort(values, indices, 0, values.Length);
        return indices;
    }

    /// <summary>
    /// Masks with 0xFF00 and shifts, so 0x1234 gives 0x12 and bits above 15 are dropped.
    /// </summary>
    internal static byte GetHighByte(int value)
    {
        return (byte)((value & 65280) >> 8);
    }

    internal static byte GetLowByte(int value)
    {
        return (byte)(value & 255);
    }

    internal static void Swap(ref float first, ref float second)
    {
        float temp = first;
        first = second;
        second = temp;
    }

    internal static void DrawBorder(Graphics graphics, Pen pen, RectangleF rectangle)
    {
        graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// With ColorTolerance at 1, R, G and B must match exactly; alpha is never compared.
    /// </summary>
    internal static bool ColorsApproxEqual(Color first, Color second)
    {
        if (Math.Abs(first.R - second.R) >= ColorTolerance)
        {
            return false;
        }

        if (Math.Abs(first.G - second.G) >= ColorTolerance)
        {
            return false;
        }

        return Math.Abs(first.B - second.B) < ColorTolerance;
    }

    internal static IComparer CreateComparer()
    {
        return new AttributeValue.IntComparer();
    }

    internal static void FillArray(bool[] array, bool value)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = value;
        }
    }

    /// <summary>
    /// Compare(5,3) returns -1, so larger values sort first; arguments that are not boxed ints fail
    /// the cast.
    /// </summary>
    private class IntComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            int first = (int)x;
            int second = (int)y;
            if (first > second)
            {
                return -1;
            }

            if (first < second)
            {
                return 1;
            }

            return 0;
        }
    }
}
