/*
 * Reads and writes bitmap pixels by one long index instead of x and y, and flattens a bitmap into
 * an array of packed RGB integers by passing each index through GetPixelAt and then ColorToHex.
 */
using System;
using System.Drawing;

internal class BitmapPixels
{
    internal static Color GetPixelAt(Bitmap A_0, long A_1)
    {
        // The row is the index divided by the width, rounded to the nearest whole number with ties
        // going to the even neighbour, and x counts back from the right edge: with width 10 and
        // index 34 the row is 3 and x is 7.
        int num = A_0.Width - Convert.ToInt32(Math.Round((decimal) A_1 / (decimal) A_0.Width, 0));
        int num1 = Convert.ToInt32(Math.Round((decimal) A_1 / (decimal) A_0.Width, 0));
        if (num1 >= A_0.Width)
        {
            return Color.Gray;
        }

        if (num >= A_0.Height)
        {
            return Color.Gray;
        }

        return A_0.GetPixel(num, num1);
    }

    internal static void SetPixelAt(ref Bitmap A_0, long A_1, Color A_2)
    {
        int num = A_0.Width - Convert.ToInt32(Math.Round((decimal) A_1 / (decimal) A_0.Width, 0));
        int num1 = Convert.ToInt32(Math.Round((decimal) A_1 / (decimal) A_0.Width, 0));
        if (num >= A_0.Width)
        {
            return;
        }

        if (num1 >= A_0.Height)
        {
            return;
        }

        A_0.SetPixel(num, num1, A_2);
    }

    internal static int ColorToHex(Color A_0)
    {
        string str;
        int num = 1;
        // Each channel is formatted with the string from PdfNamedAction.b, and the three pieces
        // are joined and parsed as one hexadecimal number.
        str = string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), A_0.R) +
              string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), A_0.G) +
              string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), A_0.B);
        return int.Parse(str, System.Globalization.NumberStyles.HexNumber);
    }

    internal static int[] ToPixelArray(Bitmap A_0)
    {
        int[] numArray = new int[A_0.Width * A_0.Height];
        for (int num = 0; num < A_0.Width; num++)
        {
            for (int num1 = 0; num1 < A_0.Width; num1++)
            {
                long num2 = num * A_0.Width + num1;
                numArray[num2] = ColorToHex(GetPixelAt(A_0, num2));
            }
        }

        return numArray;
    }
}
