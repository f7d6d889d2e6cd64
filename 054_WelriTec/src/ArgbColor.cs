/*
 * Holds ARGB channel values set one at a time and converts them to a System.Drawing.Color,
 * returning Color.Empty until any setter has been called.
 */
using System.Drawing;

internal class ArgbColor
{
    #region Fields
    private int red;
    private int green;
    private int blue;
    private int alpha;
    /// <summary>
    /// Cleared by every setter; only while it stays true do both ToColor overloads yield
    /// Color.Empty.
    /// </summary>
    private bool isEmpty = true;
    #endregion

    #region Properties
    public int Red()
    {
        return red;
    }

    public void Red(int A_0)
    {
        red = A_0;
        isEmpty = false;
        // A channel set while alpha is still 0 makes the color opaque, so calling Alpha(0) then
        // Red(10) ends with alpha 255; set Alpha last to keep it transparent.
        if (alpha == 0)
        {
            alpha = 255;
        }
    }

    public int Green()
    {
        return green;
    }

    public void Green(int A_0)
    {
        green = A_0;
        isEmpty = false;
        if (alpha == 0)
        {
            alpha = 255;
        }
    }

    public int Blue()
    {
        return blue;
    }

    public void Blue(int A_0)
    {
        blue = A_0;
        isEmpty = false;
        if (alpha == 0)
        {
            alpha = 255;
        }
    }

    public int Alpha()
    {
        return alpha;
    }

    public void Alpha(int A_0)
    {
        alpha = A_0;
        isEmpty = false;
    }

    public bool IsEmpty()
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

    public static Color ToColor(ArgbColor A_0)
    {
        if (A_0.IsEmpty())
        {
            return Color.Empty;
        }

        return Color.FromArgb(A_0.Alpha(), A_0.Red(), A_0.Green(), A_0.Blue());
    }
    #endregion
}
