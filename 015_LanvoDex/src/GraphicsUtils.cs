/*
 * Static helpers for floats, rectangles, bytes and colours used by drawing code, plus an int
 * comparer for non-generic sorts; none of them share state.
 */
using System;
using System.Drawing;

internal class GraphicsUtils
{
    internal static float Min(
      float first, 
      float second)
    {
      // A NaN first argument fails the test and is returned as is; Min(3, 2) gives 2.
      if (!(first > second))
        return first;
      return second;
    }

    internal static float Max(
      float first, 
      float second)
    {
      if (!(first < second))
        return first;
      return second;
    }

    internal static PointF CenterOf(RectangleF rect)
    {
      // An empty rectangle throws instead of giving a centre; X=10, Y=20, W=4, H=6 gives (12, 23).
      if (!rect.IsEmpty)
        return new PointF(rect.Location.X + rect.Width / 2f, rect.Location.Y + rect.Height / 2f);
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("闙妛闂尠閰属閄瀍镴暈顪閺鏓箭閬楀廍閃竆馒鏎鵋錛銘閩达厓鉅墦雿椰鏉堝選鏋嶉渾誓荤亸鎵箥颯塈i笗歝汱鐜眗", 14));
    }

internal static int[] ArgSort(float[] keys)
    {
      int[] indices = new int[keys.Length];
      for (int index = 0; index < keys.Length; ++index)
        indices[index] = index;
      // Sorts keys in place along with indices, so the caller's array ends up ordered; keys {3, 1,
      // 2} gives indices {1, 2, 0}.
      Array.Sort<float, int>(keys, indices, 0, keys.Length);
      return indices;
    }

    internal static byte HighByte(int value)
    {
      // Keeps bits 8 to 15: 0x1234 gives 0x12.
      return (byte) ((value & 65280) >> 8);
    }

    internal static byte LowByte(int value)
    {
      return (byte) (value & byte.MaxValue);
    }

    internal static void Swap(ref float first, ref float second)
    {
      float num = first;
      first = second;
      second = num;
    }

    internal static void DrawBorder(Graphics graphics, Pen pen, RectangleF rect)
    {
      graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
    }

    internal static bool AreSimilar(Color first, Color second)
    {
      // Channel differences are whole numbers, so below 1 means R, G and B are equal; alpha is not
      // compared.
      return Math.Abs(first.R - second.R) < 1 && Math.Abs(first.G - second.G) < 1 && Math.Abs(first.B - second.B) < 1;
    }

internal static System.Collections.IComparer GetComparer()
    {
      return new IntComparer();
    }

    internal static void FillArray(bool[] values, bool value)
    {
      for (int index = 0; index < values.Length; ++index)
        values[index] = value;
    }

    private class IntComparer : System.Collections.IComparer
    {
      public int Compare(object x, object y)
      {
        // Unboxing throws InvalidCastException for anything but a boxed int.
        int num1 = (int) x;
        int num2 = (int) y;
        return num1 <= num2 ? (num1 >= num2 ? 0 : -1) : 1;
      }
    }
}
