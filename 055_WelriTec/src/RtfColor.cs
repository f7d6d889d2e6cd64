/*
 * Holds an RGBA colour as separate channels plus a flag that stays set until any channel is
 * written, and converts the result to a System.Drawing.Color.
 */
using System.Drawing;

internal partial class RtfColor
{
    int red;

    int green;

    int blue;

    int alpha;

    /// <summary>
    /// Stays true until any setter runs, and while true ToColor returns Color.Empty instead of a
    /// black colour.
    /// </summary>
    bool isEmpty = true;

    public int GetRed()
    {
        return red;
    }

    /// <summary>
    /// Writing a colour channel raises an alpha of 0 to 255 so a colour built from channels alone
    /// is opaque; e.g. SetRed(200) on a new instance makes ToColor return A=255, R=200, G=0, B=0.
    /// SetGreen and SetBlue do the same.
    /// </summary>
    public void SetRed(int A_0)
    {
        red = A_0;
        isEmpty = false;
        if (alpha == 0)
        {
            alpha = 255;
        }
    }

    public int GetGreen()
    {
        return green;
    }

    public void SetGreen(int A_0)
    {
        green = A_0;
        isEmpty = false;
        if (alpha == 0)
        {
            alpha = 255;
        }
    }

    public int GetBlue()
    {
        return blue;
    }

    public void SetBlue(int A_0)
    {
        blue = A_0;
        isEmpty = false;
        if (alpha == 0)
        {
            alpha = 255;
        }
    }

    public int GetAlpha()
    {
        return alpha;
    }

    /// <summary>
    /// Alpha is stored as given, even 0, and a later channel setter then raises a 0 to 255.
    /// </summary>
    public void SetAlpha(int A_0)
    {
        alpha = A_0;
        isEmpty = false;
    }

    public bool GetIsEmpty()
    {
        return isEmpty;
    }

    public Color ToColor()
    {
        if (isEmpty)
        {
            return Color.Empty;
        }
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Unlike ToColor this ignores the empty flag, so an untouched instance gives black with alpha
    /// 0; Color.FromArgb throws ArgumentException if any channel is outside 0–255.
    /// </summary>
    public static Color ConvertToColor(RtfColor A_0)
    {
        return Color.FromArgb(A_0.GetAlpha(), A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue());
    }
}
