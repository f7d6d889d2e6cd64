/*
 * Abstract base for format-string tokens, which subclasses implement through Parse, both
 * ApplyFormat overloads and TokenType. TryParseRegex is the shared parsing step: it checks its
 * arguments, accepts a regex match only if it begins exactly at the given index, stores the
 * matched text through Text and returns the index just past it. Text rejects null and empty values
 * and calls the OnFormatChanged hook only when the text actually changes. FindString finds which
 * of several candidate strings appears in a format at a position.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.FormatParser.FormatTokens;

internal abstract class FormatPartBase : ICloneable
{
    protected const RegexOptions DefaultRegexOptions = RegexOptions.Compiled;
    protected string FormatText;

    public abstract int Parse(string format, int index);

    public abstract string ApplyFormat(string value, bool showReservedSymbols);

    public abstract string ApplyFormat(ref double value, bool showReservedSymbols, CultureInfo culture, NumberFormat2 options);

    internal abstract TokenType TokenType { get; }

    protected int TryParseRegex(Regex regex, string format, int index)
    {
        return TryParseRegex(regex, format, index, out var _);
    }

    protected int TryParseRegex(Regex regex, string format, int index, out Match match)
    {
        if (regex == null)
        {
            throw new ArgumentNullException("regex");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        int length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException("Format string cannot be empty.", "format");
        }

        if (index < 0)
        {
            throw new ArgumentOutOfRangeException("index", "Index should be zero or positive.");
        }

        // Index must fall inside the string, so an index equal to the length is rejected and
        // callers must stop before the end.
        if (index > length - 1)
        {
            throw new ArgumentOutOfRangeException("index", "Index should be a integer between <0, length(string) - 1>");
        }

        match = regex.Match(format, index);
        // Regex.Match can find a match further along, so only a match starting at index counts:
        // with "0.00" and a regex for "0" at index 1, the match at 2 is rejected and 1 is returned
        // unchanged.
        if (match.Success && match.Index == index)
        {
            // A regex that matches an empty string makes the Text setter throw an
            // ArgumentException here.
            Text = match.Value;
            index += FormatText.Length;
        }

        return index;
    }

    public virtual string FormatNumber(ref double value)
    {
        // Culture and options are passed as null, so each override must accept nulls.
        return ApplyFormat(ref value, showReservedSymbols: false, null, null);
    }

    public virtual string FormatString(string value)
    {
        return ApplyFormat(value, showReservedSymbols: false);
    }

    public object Clone()
    {
        // MemberwiseClone makes a shallow copy, so reference-type fields of subclasses are shared
        // between the clone and the original.
        return MemberwiseClone();
    }

    public string Text
    {
        get
        {
            return FormatText;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (value.Length == 0)
            {
                throw new ArgumentException("String length cant be 0", "value");
            }

            if (FormatText != value)
            {
                FormatText = value;
                OnFormatChanged();
            }
        }
    }

    /// <summary>
    /// Returns the position in values of the first candidate whose full text occurs in format at
    /// startIndex, or -1; with values {"AM", "A"} and format "A/P" at index 0, "AM" fails and 1 is
    /// returned, so longer candidates should come first.
    /// </summary>
    public int FindString(string[] values, string format, int startIndex, bool ignoreCase)
    {
        if (format == null)
        {
            throw new ArgumentNullException("val");
        }

        int num = format.Length;
        if (num == 0)
        {
            throw new ArgumentException("String length cant be 0", "val");
        }

        if (startIndex < 0)
        {
            throw new ArgumentOutOfRangeException("start", "Index should be a integer between <0,length(string) - 1>");
        }

        if (startIndex > num - 1)
        {
            throw new ArgumentOutOfRangeException("start", "Index should be a integer between <0,length(string) - 1>");
        }

        for (int i = 0; i < values.Length; i++)
        {
            string text = values[i];
            // The comparison is culture-sensitive and uses the current culture.
            StringComparison comparisonType = (ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
            if (string.Compare(format, startIndex, text, 0, text.Length, comparisonType) == 0)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// No-op here; derived classes override it to react to a new Text.
    /// </summary>
    protected virtual void OnFormatChanged()
    {
    }
}
