/*
 * Stores a named theme color and keeps its Color and Hex values in step: setting Color rewrites
 * Hex from the RGB channels, and setting Hex parses the string back into Color. Parsing accepts a
 * leading '#', three-digit short forms, and strings that are too short or too long. When the
 * digits are not valid hex, parsing falls back to HTML color parsing and then to Color.Empty.
 */
using System;
using WelriTec;

internal class ThemeColor
{
    private string name;
    private ThemeColorTypes themeType;
    private System.Drawing.Color color;
    private string text;
    private string hex;
    public System.Drawing.Color Color
    {
        get{return this.color;} 
        set
        {
            this.color = value;
            // Alpha is not kept in the hex text; only red, green and blue are written, each in
            // uppercase hexadecimal.
            this.UpdateHex(value);
        }
    }
    public string Text
    {
        get{return this.text;} 
        internal set{this.text = value;}
    }
    public string Hex
    {
        get{return this.hex;} 
        internal set
        {
            this.hex = value;
            // A null, empty or blank string is stored in Hex but leaves Color unchanged, so the
            // two can disagree until Color is next set.
            this.UpdateColor(this.hex);
        }
    }
    public string Name
    {
        get{return this.name;} 
        set{this.name = value;} 
    }
    public ThemeColorTypes ThemeType
    {
        get{return this.themeType;} 
        set{this.themeType = value;}
    }
    public ThemeColor()
    {
    }
    internal ThemeColor Clone()
    {
        // Shallow copy, but every field is a string, enum or Color, so the copy can be changed
        // without affecting the original.
        return (ThemeColor)this.MemberwiseClone();
    }
    private void UpdateHex(System.Drawing.Color A_0)
    {
        this.hex = A_0.R.ToString("X") + A_0.G.ToString("X") + A_0.B.ToString("X");
    }
    private void UpdateColor(string A_0)
    {
        if (string.IsNullOrEmpty(A_0))
        {
            return;
        }
        if (string.IsNullOrEmpty(A_0.Trim()))
        {
            return;
        }
        this.color = ParseHex(A_0);
    }
    private System.Drawing.Color ParseHex(string A_0)
    {
        A_0 = A_0.Replace("#", string.Empty);
        // Longer input keeps only its first six characters, so an eight-digit value such as
        // 11223344 parses as 112233.
        if (A_0.Length > 6)
        {
            A_0 = A_0.Substring(0, 6);
        }
        else if (A_0.Length == 3)
        {
            // Three digits are each doubled in place: "abc" becomes "aabc", then "aabbc", then
            // "aabbcc".
            A_0 = A_0.Insert(0, A_0[0].ToString());
            char c = A_0[2];
            A_0 = A_0.Insert(2, c.ToString());
            char ch2 = A_0[4];
            A_0 = A_0.Insert(4, ch2.ToString());
        }
        else if (A_0.Length < 6)
        {
            // Other short input is left-padded with zeros, so "ff" becomes "0000ff", which is pure
            // blue.
            int missing = 6 - A_0.Length;
            for (int i = 0; i < missing; i++)
            {
                A_0 = A_0.Insert(0, "0");
            }
        }
        try
        {
            string str = A_0.Substring(0, 2);
            string str2 = A_0.Substring(2, 2);
            string str3 = A_0.Substring(4, 2);
            int red = int.Parse(str, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            int green = int.Parse(str2, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            int blue = int.Parse(str3, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            return System.Drawing.Color.FromArgb(red, green, blue);
        }
        catch
        {
            // Reached when a pair is not valid hex; the normalized text is passed to the HTML
            // parser instead.
            return this.FromHtml(A_0);
        }
    }
    private System.Drawing.Color FromHtml(string A_0)
    {
        int indexOf = A_0.IndexOf("#");
        if (indexOf != -1)
        {
            A_0 = A_0.Remove(indexOf, A_0.Length - indexOf);
            A_0 = A_0.Trim();
        }
        try
        {
            return System.Drawing.ColorTranslator.FromHtml(A_0);
        }
        catch
        {
            // Any text that ColorTranslator cannot read yields Color.Empty instead of an
            // exception.
            return System.Drawing.Color.Empty;
        }
    }
}
