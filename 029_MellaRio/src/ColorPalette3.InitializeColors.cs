/*
 * Keeps a twelve-slot color palette, fills each slot from GetDefaultColor on construction, and
 * lets LoadColors replace the slots with caller colors. Names such as "Accent 3" are turned into
 * slot indexes by GetColorIndex and read through GetColorByName. BuildPalette takes the six accent
 * slots, picks a base set by style number modulo 8, and passes it to BuildShades. BuildShades
 * darkens with ScaleLightness and then lightens with AdjustBrightness, both of which convert
 * through linear light with ToLinear and ToSrgb. Every palette result is then forced fully opaque.
 */
using System;
using System.Drawing;
using System.Globalization;

internal partial class ColorPalette3
{
    /// <summary>
    /// Always twelve entries; GetColorIndex only yields 0 to 11, so name lookups stay in range.
    /// </summary>
    private Color[] colors = new Color[12];

    public ColorPalette3()
    {
        InitializeColors();
    }
    private void InitializeColors()
    {
        for (int i = 0; i < this.colors.Length; i++)
            this.colors[i] = this.GetDefaultColor(i);
    }
    /// <summary>
    /// Any index outside 0 to 11 falls through to the same result as case 1.
    /// </summary>
    private Color GetDefaultColor(int A_0)
    {
        switch (A_0)
        {
            case 1:
                return ParseHexColor("Text 1");
            case 0:
                return ParseHexColor("Background 1");
            case 3:
                return ParseHexColor("Text 2");
            case 2:
                return ParseHexColor("Background 2");
            case 4:
                return ParseHexColor("Accent 1");
            case 5:
                return ParseHexColor("Accent 2");
            case 6:
                return ParseHexColor("Accent 3");
            case 7:
                return ParseHexColor("Accent 4");
            case 8:
                return ParseHexColor("Accent 5");
            case 9:
                return ParseHexColor("Accent 6");
            case 10:
                return ParseHexColor("Hyperlink");
            case 11:
                return ParseHexColor("Followed Hyperlink");
        }
        return ParseHexColor("Text 1");
    }
    /// <summary>
    /// Reads the string as a hexadecimal integer in the invariant culture, then sets alpha to 255
    /// whatever the parsed top byte was.
    /// </summary>
    private static Color ParseHexColor(string A_0)
    {
        int num = int.Parse(A_0, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        Color color = Color.FromArgb(num);
        color = Color.FromArgb(255, color);
        return color;
    }
    /// <summary>
    /// A null or empty array leaves the palette unchanged. Input entries past slot 11 are ignored,
    /// and slots the input does not reach are reset to defaults. Entries that ColorHelper.IsEmpty
    /// reports get the default for their slot, and all others keep RGB with alpha forced to 255.
    /// </summary>
    public void LoadColors(Color[] A_0)
    {
        if (A_0 == null || A_0.Length <= 0)
            return;
        int index = 0;
        for (; index < A_0.Length && index < this.colors.Length; ++index)
        {
            if (ColorHelper.IsEmpty(A_0[index]))
                this.colors[index] = this.GetDefaultColor(index);
            else
                this.colors[index] = Color.FromArgb(byte.MaxValue, A_0[index].R, A_0[index].G, A_0[index].B);
        }
        for (; index < this.colors.Length; ++index)
            this.colors[index] = this.GetDefaultColor(index);
    }
    internal Color GetColorByName(string A_0)
    {
        int num = this.GetColorIndex(A_0);
        return this.colors[num];
    }
    /// <summary>
    /// Two aliases map to each of slots 0 to 3, and any unknown name maps to slot 11, the same as
    /// "Followed Hyperlink".
    /// </summary>
    private int GetColorIndex(string A_0)
    {
        int num;
        switch (A_0)
        {
            case "Text 1":
            case "Dark 1":
                num = 0;
                break;
            case "Background 1":
            case "Light 1":
                num = 1;
                break;
            case "Text 2":
            case "Dark 2":
                num = 2;
                break;
            case "Background 2":
            case "Light 2":
                num = 3;
                break;
            case "Accent 1":
                num = 4;
                break;
            case "Accent 2":
                num = 5;
                break;
            case "Accent 3":
                num = 6;
                break;
            case "Accent 4":
                num = 7;
                break;
            case "Accent 5":
                num = 8;
                break;
            case "Accent 6":
                num = 9;
                break;
            case "Hyperlink":
                num = 10;
                break;
            case "Followed Hyperlink":
                num = 11;
                break;
            default:
                num = 11;
                break;
        }
        return num;
    }
    /// <summary>
    /// A_1 is the number of colors wanted, and a count of zero or less returns null. A negative A_0
    /// gives a negative remainder, which reaches the default branch, and BuildShades then returns
    /// null.
    /// </summary>
    public Color[] BuildPalette(int A_0, int A_1)
    {
        if (A_1 <= 0)
            return null;
        Color[] colorArray1 = new Color[6];
        for (int i = 1; i <= 6; i++)
            colorArray1[i - 1] = this.GetColorByName("Accent " + i);
        // Style 0 uses Accent 6 alone, styles 3 to 7 use Accents 1 to 5 alone, and style 2 uses
        // all six accents.
        int num = A_0 % 8;
        Color[] result;
        switch (num)
        {
            case 0:
                Color[] colorArray2 = new Color[1] { colorArray1[5] };
                result = this.BuildShades(colorArray2, num, A_1);
                break;
            case 1:
                // "White, Background 1" is not among GetColorIndex's cases, so this resolves to
                // slot 11. The six accents are then replaced by that one color lightened by six
                // different amounts.
                Color color = this.GetColorByName("White, Background 1");
                // 41 % 8 is 1, so only this exact value gets the alternate factor set.
                if (A_0 == 41)
                {
                    double[] numArray2 = new double[6]
                    {
        0.05,
        0.55,
        0.78,
        0.15,
        0.7,
        0.3
                    };
                    for (int i = 0; i < 6; i++)
                        colorArray1[i] = this.AdjustBrightness(color, numArray2[i]);
                    return this.BuildShades(colorArray1, num, A_1);
                }
                double[] numArray1 = new double[6]
                {
        0.88,
        0.55,
        0.78,
        0.92,
        0.7,
        0.3
                };
                for (int i = 0; i < 6; i++)
                    colorArray1[i] = this.AdjustBrightness(color, numArray1[i]);
                result = this.BuildShades(colorArray1, num, A_1);
                break;
            case 2:
                result = this.BuildShades(colorArray1, num, A_1);
                break;
            case 3:
                Color[] colorArray3 = new Color[1] { colorArray1[0] };
                result = this.BuildShades(colorArray3, num, A_1);
                break;
            case 4:
                Color[] colorArray4 = new Color[1] { colorArray1[1] };
                result = this.BuildShades(colorArray4, num, A_1);
                break;
            case 5:
                Color[] colorArray5 = new Color[1] { colorArray1[2] };
                result = this.BuildShades(colorArray5, num, A_1);
                break;
            case 6:
                Color[] colorArray6 = new Color[1] { colorArray1[3] };
                result = this.BuildShades(colorArray6, num, A_1);
                break;
            case 7:
                Color[] colorArray7 = new Color[1] { colorArray1[4] };
                result = this.BuildShades(colorArray7, num, A_1);
                break;
            default:
                result = this.BuildShades(colorArray1, num, A_1);
                break;
        }
        // MakeOpaque returns without doing anything when BuildShades returned null.
        this.MakeOpaque(result);
        return result;
    }
    /// <summary>
    /// A_0 holds either six base colors (modes 1 and 2) or one base color (other non-negative
    /// modes), and anything else returns null. For six colors with fewer than six requested, the
    /// first A_2 are returned unchanged. In a single-color mode above 2, a count of 1 returns the
    /// base color itself.
    /// </summary>
    private Color[] BuildShades(Color[] A_0, int A_1, int A_2)
    {
        Color[] colorArray1 = new Color[A_2];
        int index = 0;
        if (A_1 == 1 || A_1 == 2)
        {
            if (A_0.Length != 6)
                return null;
            if (A_2 < A_0.Length)
            {
                for (; index < A_2; ++index)
                    colorArray1[index] = A_0[index];
                return colorArray1;
            }
        }
        else
        {
            if (A_1 < 0 || A_0.Length != 1)
                return null;
            if (A_1 > 2 && A_2 == 1)
            {
                colorArray1[0] = A_0[0];
                return colorArray1;
            }
        }
        // num1 is the number of steps: A_2/6+1 for six bases, since each step emits up to six
        // colors, and A_2 for one base. Half of the steps, rounded up, are dark.
        int num1 = A_0.Length == 6 ? A_2 / 6 + 1 : A_2;
        int num2 = (int)(num1 / 2.0 + 0.5);
        int level = 1;
        for (; level < num2 + 1 && index < A_2; ++level)
        {
            // Dark factors rise toward 1 with each level. For one base and A_2 = 4, num1 is 4 and
            // num2 is 2, giving factors floor(58)/100 = 0.58 and floor(86)/100 = 0.86.
            double num3 = Math.Floor(30.0 + 140.0 * level / (num1 + 1.0)) / 100.0;
            if (A_0.Length == 6)
            {
                for (int i = 0; i < 6 && index < A_2; ++i)
                    colorArray1[index++] = this.ScaleLightness(A_0[i], num3);
            }
            else
            {
                colorArray1[index++] = this.ScaleLightness(A_0[0], num3);
            }
        }
        for (; level < num1 + 1 && index < A_2; ++level)
        {
            // Light factors fall as level grows, mirroring the dark ones. Continuing the example,
            // levels 3 and 4 give ceil(86)/100 = 0.86 and ceil(58)/100 = 0.58. With six bases and
            // A_2 = 8, num1 is 2, so level 1 (0.76) fills six entries and level 2 (0.77) fills the
            // last two.
            double num4 = Math.Ceiling(170.0 - 140.0 * level / (num1 + 1.0)) / 100.0;
            if (A_0.Length == 6)
            {
                for (int i = 0; i < 6 && index < A_2; ++i)
                    colorArray1[index++] = this.AdjustBrightness(A_0[i], num4);
            }
            else
            {
                colorArray1[index++] = this.AdjustBrightness(A_0[0], num4);
            }
        }
        return colorArray1;
    }
    /// <summary>
    /// Works per channel in linear light. A positive A_1 blends toward white by 1 - A_1, so 0.7
    /// moves a channel 30% of the way to full. A zero or negative A_1 scales toward black, so -0.25
    /// keeps 75%. Alpha is left at 255 by Color.FromArgb.
    /// </summary>
    internal Color AdjustBrightness(Color A_0, double A_1)
    {
        int[] numArray = new int[3]
        {
    A_0.R,
    A_0.G,
    A_0.B
        };
        if (A_1 > 0.0)
        {
            for (int index = 0; index < 3; ++index)
            {
                double num = this.ToLinear(numArray[index]);
                double d = num * (1.0 - (1.0 - A_1)) + (1.0 - A_1);
                numArray[index] = this.ToSrgb(d);
            }
        }
        else
        {
            for (int index = 0; index < 3; ++index)
            {
                double num = this.ToLinear(numArray[index]);
                double d = num * (1.0 + A_1);
                numArray[index] = this.ToSrgb(d);
            }
        }
        return Color.FromArgb(numArray[0], numArray[1], numArray[2]);
    }
    internal Color ScaleLightness(Color A_0, double A_1)
    {
        int[] numArray = new int[3]
        {
    A_0.R,
    A_0.G,
    A_0.B
        };
        for (int index = 0; index < 3; ++index)
        {
            // The product is clamped to 0 to 1 before converting back, so factors above 1 saturate
            // a channel at 255.
            double num = this.ToLinear(numArray[index]) * A_1;
            double d;
            if (num < 0.0)
            {
                d = 0.0;
            }
            else
            {
                d = 1.0;
                if (num <= 1.0)
                    d = num;
            }
            numArray[index] = this.ToSrgb(d);
        }
        return Color.FromArgb(numArray[0], numArray[1], numArray[2]);
    }
    /// <summary>
    /// Applies the sRGB decoding curve to a 0 to 255 byte, returning a value from 0 to 1, with the
    /// linear segment at or below 0.04045.
    /// </summary>
    private double ToLinear(int A_0)
    {
        double num = (double)A_0 / (double)byte.MaxValue;
        double d = 0.0;
        if (num < 0.0)
            d = 0.0;
        else if (num <= 0.04045)
        {
            d = num / 12.92;
        }
        else
        {
            if (num <= 1.0)
                d = Math.Pow((num + 0.055) / 1.055, 2.4);
            else
                d = 1.0;
        }
        return d;
    }
    /// <summary>
    /// Applies the sRGB encoding curve (0.4166... is 1/2.4), clamps to 0 to 1, and rounds half away
    /// from zero to a byte.
    /// </summary>
    private int ToSrgb(double A_0)
    {
        double num;
        if (A_0 < 0.0)
        {
            num = 0.0;
        }
        else
        {
            if (A_0 <= 0.0031308)
            {
                num = A_0 * 12.92;
            }
            else
            {
                if (A_0 < 1.0)
                    num = 1.055 * Math.Pow(A_0, 0.4166666666666667) - 0.055;
                else
                    num = 1.0;
            }
        }
        return (int)Math.Round(num * byte.MaxValue, 0, MidpointRounding.AwayFromZero);
    }
    /// <summary>
    /// Rewrites each entry in place with alpha 255 and the same RGB.
    /// </summary>
    private void MakeOpaque(Color[] A_0)
    {
        if (A_0 == null)
            return;
        for (int index = 0; index < A_0.Length; ++index)
        {
            Color color = A_0[index];
            A_0[index] = Color.FromArgb(byte.MaxValue, color);
        }
    }
    /// <summary>
    /// The accessors come in pairs for slots 0 to 3, where both members of a pair return the same
    /// slot. Slots 4 to 11 each have a single accessor.
    /// </summary>
    internal Color PrimaryPaletteColor() => this.colors[0];
    internal Color AlternatePaletteColor() => this.colors[0];
    internal Color PaletteColor2() => this.colors[1];
    internal Color AlternatePaletteColor2() => this.colors[1];
    internal Color PaletteColor3() => this.colors[2];
    internal Color AlternatePaletteColor3() => this.colors[2];
    internal Color PaletteColor4() => this.colors[3];
    internal Color AlternatePaletteColor4() => this.colors[3];
    internal Color PaletteColor5() => this.colors[4];
    internal Color PaletteColor6() => this.colors[5];
    internal Color PaletteColor7() => this.colors[6];
    internal Color PaletteColor8() => this.colors[7];
    internal Color PaletteColor9() => this.colors[8];
    internal Color PaletteColor10() => this.colors[9];
    internal Color PaletteColor11() => this.colors[10];
    internal Color PaletteColor12() => this.colors[11];
}
