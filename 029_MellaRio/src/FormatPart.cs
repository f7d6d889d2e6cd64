/*
 * Abstract base for every token of the format parser. Each part parses itself from a format string
 * at a given position and returns the next position. It keeps the matched text in Text and renders
 * a number, passed by ref so digit parts can consume it, or a string through ApplyFormat. The
 * regex and list helpers advance only when a match begins exactly at the start position.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal abstract class FormatPart : ICloneable
{
    #region Fields
    protected const RegexOptions PatternOptions = RegexOptions.Compiled;
    #endregion

    #region Properties
    protected virtual void OnTokenChanged()
    {
        return;
    }

    public virtual String FormatText(String value)
    {
        return ApplyFormat(value, false);
    }

    /// <summary>
    /// Passes null culture and number format, so overrides that rely on those arguments may fail
    /// through this path.
    /// </summary>
    public virtual String FormatNumber(ref Double value)
    {
        return ApplyFormat(ref value, false, null, null);
    }

    /// <summary>
    /// Shallow copy: reference fields such as Text are shared, not duplicated.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }

    protected int Match(Regex pattern, String format, int start)
    {
        Match match;
        return Match(pattern, format, start, out match);
    }

    /// <summary>
    /// Regex.Match searches forward from start, so a match found later in the string is ignored
    /// rather than consumed. A zero-length match makes SetToken throw. Otherwise the position
    /// advances by the matched length, because Text was just set to match.Value.
    /// </summary>
    protected int Match(Regex pattern, String format, int start, out Match match)
    {
        if (pattern == null) throw new ArgumentNullException();
        if (format == null) throw new ArgumentNullException();

        Int32 length = format.Length;
        if (length == 0) throw new ArgumentException();

        if (start < 0 || length - 1 < start) throw new ArgumentOutOfRangeException();
        match = pattern.Match(format, start);
        if (match.Success && match.Index == start)
        {
            SetToken(match.Value);
            start += Text.Length;
        }
        return start;
    }

    /// <summary>
    /// Returns the index of the first entry that prefixes format at start, compared under the
    /// current culture, or -1. Entries earlier in the array take priority, so a shorter entry
    /// listed first shadows a longer one.
    /// </summary>
    public int FindIndex(String[] values, String format, int start, Boolean ignoreCase)
    {
        if (format == null) throw new ArgumentNullException();

        Int32 length = format.Length;
        if (length == 0) throw new ArgumentException();

        if (start < 0 || length - 1 < start) throw new ArgumentOutOfRangeException();
        for (int i = 0; i < values.Length; i++)
        {
            String value = values[i];
            StringComparison comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            if (String.Compare(format, start, value, 0, value.Length, comparison) == 0)
                return i;
        }
        return -1;
    }

    public String GetToken()
    {
        return Text;
    }

    public void SetToken(String value)
    {
        if (value == null) throw new ArgumentNullException();
        if (value.Length == 0) throw new ArgumentException();
        // Assigning an unchanged value returns early, so OnTokenChanged fires only on a real
        // change.
        if (Text == value) return;
        Text = value;
        OnTokenChanged();
    }
    #endregion

    #region Abstract methods

    public abstract int Parse(String format, int start);

    public abstract String ApplyFormat(ref Double value, Boolean ignoreTrailingZeroes, CultureInfo ci, NumberFormat2 numberFormat);

    public abstract String ApplyFormat(String format, Boolean ignoreTrailingZeroes);

    internal abstract TokenType TokenType { get; }
    #endregion

    #region Attributes

    /// <summary>
    /// Token text recorded by Parse or SetToken; it stays null until one of them runs.
    /// </summary>
    protected String Text;
    #endregion 
}
