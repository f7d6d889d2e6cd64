/*
 * Holds text fields; Clone makes a shallow member-wise copy sharing string references.
 */
using System;

internal class TextValues : ICloneable
{
    public virtual object Clone()
    {
        return base.MemberwiseClone();
    }
    internal string HeaderText = "";
    internal string FooterText = "";
    internal string TitleText = "";
    internal string LabelText = "";
    internal string CaptionText = "";
    /// <summary>
    /// These four start null, unlike the empty strings above.
    /// </summary>
    internal string KeyText;
    internal string ValueText;
    internal string Prefix;
    internal string Suffix;
}
