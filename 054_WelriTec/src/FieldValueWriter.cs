/*
 * Turns typed formatting values (bools, colours, numbers, strings, dates, byte arrays, borders and
 * preferred widths) into text and hands them to the ArchiveStreamWriter base, skipping values that
 * are null, empty or equal to a given default. There are two families of writers. The Write…Text
 * family brackets each value between ᜊ(name) and ᜐ() and gives it to ᜇ under the name's prefix
 * plus a fixed suffix. The WriteTypedValue family gives the value straight to ᜇ under the name
 * itself. WriteElement and WriteBorders group several name/value pairs inside one ᜊ/ᜐ bracket, and
 * a small counter tracks nesting for callers.
 */
using System;
using System.Xml;
using System.Drawing;
using System.IO;
using System.Text;

using WelriTec.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Documents.Converters;

internal class FieldValueWriter : ArchiveStreamWriter
{
    /// <summary>
    /// Chooses which pair of boolean strings WriteBoolValue and WriteBoolFlag emit.
    /// </summary>
    readonly bool compactBooleans;
    /// <summary>
    /// Raised by EnterNested and lowered by ExitNested; only its sign is read, by IsNested.
    /// </summary>
    private int nestingDepth;

    /// <summary>
    /// Builds the writer over a raw stream with the given encoding; baseFlag goes to the base
    /// unchanged.
    /// </summary>
    public FieldValueWriter(System.IO.Stream stream, Encoding encoding, bool baseFlag, bool compactBooleans) : base(stream, encoding, baseFlag)
    {
        this.compactBooleans = compactBooleans;
    }

    /// <summary>
    /// Builds the writer on top of an existing MarkupWriter; baseFlag goes to the base unchanged.
    /// </summary>
    public FieldValueWriter(MarkupWriter writer, bool baseFlag, bool compactBooleans)
        : base(writer, baseFlag)
    {
        this.compactBooleans = compactBooleans;
    }

    /// <summary>
    /// Sends the value to the Write…Text family by its runtime type, so a null value writes
    /// nothing. Any type that is not handled here falls back to ToString, and a ToString result
    /// that is empty also writes nothing, because WriteText skips it.
    /// </summary>
    internal void WriteValue(string name, object value)
    {
        if (value == null)
            return;

        if (value is bool)
        {
            bool flag = (bool)value;
            this.WriteFlag(name, flag);
        }
        else if (value is System.Drawing.Color)
        {
            System.Drawing.Color color = (System.Drawing.Color)value;
            this.WriteColor(name, color);
        }
        else if (value is int)
        {
            int number = (int)value;
            this.WriteInt(name, number);
        }
        else if (value is string)
        {
            string text = (string)value;
            this.WriteText(name, text);
        }
        else
        {
            string converted = value.ToString();
            this.WriteText(name, converted);
        }
    }

    /// <summary>
    /// The value must be a boxed float, because the cast is an unboxing cast and any other boxed
    /// type throws InvalidCastException. The product is rounded to the nearest int by
    /// Convert.ToInt32, for example 1.5f with factor 3 gives 4.5, which becomes 4 under banker's
    /// rounding.
    /// </summary>
    internal object ScaleValue(object value, float factor)
    {
        if (value != null)
            return System.Convert.ToInt32((float)value * factor);

        return null;
    }

    /// <summary>
    /// A null or empty value writes nothing at all, neither ᜊ nor ᜐ, so the bracket is never left
    /// half-open. The attribute name keeps the element's prefix, so "w:color" produces "w:ascii".
    /// </summary>
    internal void WriteText(string name, string value)
    {
        if (CommonHelper.IsNotNullOrEmpty(value))
        {
            this.ᜊ(name);
            this.ᜇ(GetPrefix(name) + "ascii", value);
        }
        else
            return;

        this.ᜐ();
    }

    /// <summary>
    /// Differs from WriteText only in skipping null alone, so an empty string is still written,
    /// under prefix + "val".
    /// </summary>
    internal void WriteOptionalText(string name, string value)
    {
        if (value != null)
        {
            this.ᜊ(name);
            this.ᜇ(GetPrefix(name) + "val", value);
        }
        else
            return;

        this.ᜐ();
    }

    /// <summary>
    /// Throws InvalidOperationException instead of silently skipping a null or empty value.
    /// </summary>
    internal void WriteRequiredText(string name, string value)
    {
        if (!CommonHelper.IsNotNullOrEmpty(value))
            throw new System.InvalidOperationException(WTextBox.ᜀ(95429));

        this.WriteText(name, value);
    }

    internal void WriteColor(string name, System.Drawing.Color color)
    {
        this.WriteText(name, HtmlColorCodec.ColorToHex(color));
    }

    internal void WriteInt(string name, int value)
    {
        this.WriteText(name, sprẬ.FormatIntegerDefault(value));
    }

    /// <summary>
    /// A null or zero-length array writes nothing; otherwise the bytes go through WriteText as
    /// delimited hex.
    /// </summary>
    internal void WriteBytes(string name, byte[] data)
    {
        if (data == null || data.Length <= 0)
            return;

        this.WriteText(name, HtmlColorCodec.ToDelimitedHex(data));
    }

    /// <summary>
    /// Zero and negative values are dropped, so only counts of 1 or more reach WriteText.
    /// </summary>
    internal void WritePositiveInt(string name, int value)
    {
        if (value <= 0)
            return;

        this.WriteText(name, sprẬ.FormatIntegerDefault(value));
    }

    /// <summary>
    /// A true value goes to ᜌ with just the name, while a false value is written explicitly as
    /// text, so both states appear in the output.
    /// </summary>
    internal virtual void WriteFlag(string name, bool value)
    {
        if (value)
            this.ᜌ(name);
        else
            this.WriteText(name, WTextBox.ᜀ(-922562));
    }

    /// <summary>
    /// Unlike WriteFlag, a false value writes nothing.
    /// </summary>
    internal void WriteFlagIfTrue(string name, bool value)
    {
        if (value)
            this.ᜌ(name);
    }

    /// <summary>
    /// Omits the value when it matches the default, for example value 0 with default 0 writes
    /// nothing.
    /// </summary>
    internal void WriteIntIfDifferent(string name, int value, int defaultValue)
    {
        if (value == defaultValue)
            return;

        this.WriteInt(name, value);
    }

    /// <summary>
    /// The closing ᜐ() is called only when WriteNamedValues returned true, which is exactly when it
    /// called ᜊ, so the bracket stays balanced.
    /// </summary>
    internal void WriteElement(string name, params object[] namesAndValues)
    {
        if (!this.WriteNamedValues(name, namesAndValues))
            return;

        this.ᜐ();
    }

    /// <summary>
    /// namesAndValues alternates name, value, name, value; a trailing odd element is ignored
    /// because count is Length / 2. The first pass only checks whether any value is neither null
    /// nor "". For example ("a", null, "b", "") returns false and writes nothing. Callers must call
    /// ᜐ() themselves when this returns true.
    /// </summary>
    internal bool WriteNamedValues(string name, params object[] namesAndValues)
    {
        int count = namesAndValues.Length / 2;
        bool hasValue = false;

        for (int index = 0; index < count; index++)
        {
            object candidate = namesAndValues[index * 2 + 1];

            if (candidate == null || ((candidate is string) && ((string)candidate) == ""))
                continue;

            hasValue = true;
            break;
        }

        if (!hasValue)
            return false;

        this.ᜊ(name);

        // Every pair is passed on, including null or empty ones, and WriteTypedValue skips those
        // itself; each name must be a string or the cast throws.
        for (int index = 0; index < count; index++)
        {
            string attributeName = (string)namesAndValues[index * 2];
            object attributeValue = namesAndValues[index * 2 + 1];

            this.WriteTypedValue(attributeName, attributeValue);
        }

        return true;
    }

    /// <summary>
    /// Uses Equals, so a default of a different boxed type never matches, for example boxed int 1
    /// against boxed long 1.
    /// </summary>
    internal void WriteValueIfChanged(string name, object value, object defaultValue)
    {
        if (value == null || value.Equals(defaultValue))
            return;

        this.WriteObject(name, value);
    }

    /// <summary>
    /// Handles bools and colours differently from WriteTypedValue: bools pick between two xsi
    /// strings regardless of compactBooleans, and colours go through ColorParser.FormatColor. Every
    /// other type goes to WriteTypedValue.
    /// </summary>
    internal void WriteObject(string name, object value)
    {
        if (value is bool)
        {
            this.WriteNonEmptyText(name, (bool)value ? xsi.ᜁ(-922546) : xsi.ᜈ(-922562));
            return;
        }
        if (value is System.Drawing.Color)
        {
            this.WriteNonEmptyText(name, ColorParser.FormatColor((System.Drawing.Color)value));
            return;
        }

        this.WriteTypedValue(name, value);
    }

    /// <summary>
    /// Writes through ᜇ directly without the WriteNonEmptyText check, and only when value differs
    /// from defaultValue.
    /// </summary>
    internal void WriteBoolIfChanged(string name, bool value, bool defaultValue)
    {
        if (value == defaultValue)
            return;

        this.ᜇ(name, value ? xsi.ᜁ(-922546) : xsi.ᜈ(-922562));
    }

    /// <summary>
    /// Picks a formatter by runtime type, and every branch goes to ᜇ directly with the name itself,
    /// never with a prefixed name. A short is widened to int, a double is formatted with three
    /// decimals, and a float uses ToString and so depends on the current culture. Empty text
    /// results are dropped by WriteNonEmptyText.
    /// </summary>
    internal void WriteTypedValue(string name, object value)
    {
        if (value == null)
            return;

        if (value is bool)
        {
            bool flag = (bool)value;
            this.WriteBoolValue(name, flag);
        }
        else if (value is double)
        {
            double real = (double)value;
            this.WriteDouble(name, real);
        }
        else if (value is int)
        {
            int number = (int)value;
            this.WriteIntElement(name, number);
        }
        else if (value is short)
        {
            short shortNumber = (short)value;
            this.WriteIntElement(name, shortNumber);
        }
        else if (value is string)
        {
            string text = (string)value;
            this.WriteNonEmptyText(name, text);
        }
        else if (value is System.DateTime)
        {
            System.DateTime date = (System.DateTime)value;
            this.WriteNonEmptyText(name, sprẬ.FormatDateTimeCompact(date));
        }
        else if (value is float)
        {
            string text = value.ToString();
            this.WriteNonEmptyText(name, text);
        }
        else if (value is System.Drawing.Color)
        {
            System.Drawing.Color color = (System.Drawing.Color)value;
            this.WriteNonEmptyText(name, HtmlColorCodec.ColorToHex(color));
        }
        else
        {
            string text = value.ToString();
            this.WriteNonEmptyText(name, text);
        }
    }

    /// <summary>
    /// The default is used only when the value is null; if both are null, nothing is written.
    /// </summary>
    internal void WriteWithDefault(string name, object value, object defaultValue)
    {
        if (value == null)
            value = defaultValue;

        if (value != null)
            this.WriteTypedValue(name, value);
    }

    internal void WriteNonEmptyText(string name, string value)
    {
        if (CommonHelper.IsNotNullOrEmpty(value))
            this.ᜇ(name, value);
    }

    /// <summary>
    /// String == compares by content, and two nulls count as equal; a differing empty string is
    /// still skipped by WriteNonEmptyText.
    /// </summary>
    internal void WriteStringIfChanged(string name, string value, string defaultValue)
    {
        if (value == defaultValue)
            return;

        this.WriteNonEmptyText(name, value);
    }

    /// <summary>
    /// Unlike WriteColor, writes through ᜇ under the plain name with no ᜊ/ᜐ bracket.
    /// </summary>
    internal void WriteColorElement(string name, System.Drawing.Color color)
    {
        this.ᜇ(name, HtmlColorCodec.ColorToHex(color));
    }

    internal void WriteIntElement(string name, int value)
    {
        this.ᜇ(name, sprẬ.FormatIntegerDefault(value));
    }

    /// <summary>
    /// Has no null or empty check, unlike WriteBytes, so callers must pass a usable array.
    /// </summary>
    internal void WriteBytesElement(string name, byte[] data)
    {
        this.ᜇ(name, HtmlColorCodec.ToDelimitedHex(data));
    }

    internal void WriteDouble(string name, double value)
    {
        this.ᜇ(name, sprẬ.FormatDoubleThreeDecimals(value));
    }

    /// <summary>
    /// With compactBooleans set, both results come from xsi.ᜁ; otherwise both come from xsi.ᜈ, with
    /// the same arguments in each case.
    /// </summary>
    internal virtual void WriteBoolValue(string name, bool value)
    {
        if (compactBooleans)
            this.ᜇ(name, value ? xsi.ᜁ(-922546) : xsi.ᜁ(-922562));
        else
            this.ᜇ(name, value ? xsi.ᜈ(-922546) : xsi.ᜈ(-922562));
    }

    /// <summary>
    /// A false value writes nothing; a true value writes one of two xsi strings chosen by
    /// compactBooleans.
    /// </summary>
    internal virtual void WriteBoolFlag(string name, bool value)
    {
        if (!value)
            return;

        this.ᜇ(name, compactBooleans ? xsi.ᜈ(-922554) : xsi.ᜈ(-922546));
    }

    /// <summary>
    /// Boxing false to null lets callers pass optional flags to WriteElement, whose pairs skip null
    /// values, so a false flag is simply omitted.
    /// </summary>
    protected static object NullIfFalse(bool value)
    {
        if (value)
            return value;
        else
            return null;
    }

    /// <summary>
    /// Returns the text up to and including the first colon, for example "w:b" gives "w:". A name
    /// with no colon, or with the colon at index 0, gets "". A null name throws.
    /// </summary>
    internal static string GetPrefix(string name)
    {
        int colonIndex = name.IndexOf(':');

        if (colonIndex > 0)
            return name.Substring(0, colonIndex + 1);
        else
            return "";
    }

    /// <summary>
    /// Same two-pass shape as WriteNamedValues, but each odd slot must be a Border (or null), or
    /// the cast throws. The bracket opens only if at least one border is non-null and not
    /// IsDefault.
    /// </summary>
    internal void WriteBorders(string name, bool isTable, params object[] namesAndBorders)
    {
        int count = namesAndBorders.Length / 2;
        bool hasBorder = false;

        for (int index = 0; index < count; index++)
        {
            WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)namesAndBorders[index * 2 + 1];

            if (border == null || border.IsDefault)
                continue;

            hasBorder = true;
            break;
        }

        if (!hasBorder)
            return;

        this.ᜊ(name);

        for (int index = 0; index < count; index++)
            this.WriteBorder((string)namesAndBorders[index * 2], (WelriTec.Formatting.Border)namesAndBorders[index * 2 + 1], isTable);

        this.ᜐ();
    }

    /// <summary>
    /// A None border is skipped only when it is unchanged, so a None border that was explicitly set
    /// still reaches OnWriteBorder. A Cleared border becomes a single-pair element.
    /// </summary>
    internal void WriteBorder(string name, WelriTec.Formatting.Border border, bool isTable)
    {
        if (border == null)
            return;

        if ((border.BorderType == WelriTec.Documents.BorderStyle.None) && !border.IsChanged)
            return;
        else if (border.BorderType == WelriTec.Documents.BorderStyle.Cleared)
            this.WriteElement(name, WTextBox.ᜀ(-922482), WTextBox.ᜀ(-922482));
        else
            this.OnWriteBorder(name, border, isTable);
    }

    /// <summary>
    /// Empty here, so nothing is emitted for an ordinary border unless a derived writer overrides
    /// this.
    /// </summary>
    protected virtual void OnWriteBorder(string name, WelriTec.Formatting.Border border, bool isTable)
    {
    }

    internal virtual void VisitNode(AttributeValue node)
    {
    }

    /// <summary>
    /// The pair is written only when the value is non-null and non-empty.
    /// </summary>
    internal void WriteAttributeIfPresent(string name, string value)
    {
        if (CommonHelper.IsNotNullOrEmpty(value))
            this.WriteAttributePair(name, value, xsi.ᜈ(-922530));
        else
            return;
    }

    protected void WriteAttributePair(string name, string firstValue, string secondValue)
    {
        this.WriteElement(name, xsi.ᜈ(-922530), firstValue, xsi.ᜈ(-922530), secondValue);
    }

    /// <summary>
    /// The bracket is opened only if at least one of the four strings is non-empty, and inside it
    /// each empty string is skipped individually.
    /// </summary>
    internal void WriteNonEmptyAttributes(string name, string first, string second, string third, string fourth)
    {
        if (CommonHelper.IsNotNullOrEmpty(first) || CommonHelper.IsNotNullOrEmpty(second) || CommonHelper.IsNotNullOrEmpty(third) || CommonHelper.IsNotNullOrEmpty(fourth))
        {
            this.ᜊ(name);
            this.WriteAttributeIfPresent(xsi.ᜈ(-922530), first);
            this.WriteAttributeIfPresent(xsi.ᜈ(-922530), second);
            this.WriteAttributeIfPresent(xsi.ᜈ(-922530), third);
            this.WriteAttributeIfPresent(xsi.ᜈ(-922530), fourth);
            this.ᜐ();
        }
    }

    /// <summary>
    /// Trailing commas are trimmed from the formatted text before the emptiness check, so a result
    /// made only of commas writes nothing.
    /// </summary>
    internal void WriteCommaPair(string name, string first, string second)
    {
        this.WriteNonEmptyText(name, string.Format(WTextBox.ᜀ(-922418), first, second).TrimEnd(','));
    }

    internal void WriteCommaTriple(string name, string first, string second, string third)
    {
        this.WriteNonEmptyText(name, string.Format(WTextBox.ᜀ(-922482), first, second, third).TrimEnd(','));
    }

    /// <summary>
    /// Converts the width according to its resolved type before writing it with the type name. Auto
    /// gives 0, Percentage multiplies by 50 (for example 100 gives 5000), and Point multiplies by
    /// 20 (for example 12.75 gives 255 after truncation). Any other type keeps the truncated raw
    /// value.
    /// </summary>
    internal void WritePreferredWidth(string name, PreferredWidth preferredWidth)
    {
        int width;

        if (preferredWidth == null)
            return;
        else
        {
            width = (int)preferredWidth.WidthValue;

            switch (preferredWidth.ResolvedWidthType)
            {
                case WelriTec.FtsWidth.Auto:
                    width = 0;
                    break;
                case WelriTec.FtsWidth.Percentage:
                    width = (int)(preferredWidth.WidthValue * 50);
                    break;
                case WelriTec.FtsWidth.Point:
                    width = (int)(preferredWidth.WidthValue * 20);
                    break;
            }
        }

        this.WriteAttributePair(name, sprẬ.FormatIntegerDefault(width), EmptyMarker.WidthTypeName((WelriTec.WidthType)preferredWidth.ResolvedWidthType));
    }

    /// <summary>
    /// Same as WritePreferredWidth except that a Point width is not scaled, so 12.75 is written as
    /// 12.
    /// </summary>
    internal void WriteTableWidth(string name, PreferredWidth preferredWidth)
    {
        int width;

        if (preferredWidth == null)
            return;
        else
        {
            width = (int)preferredWidth.WidthValue;

            switch (preferredWidth.ResolvedWidthType)
            {
                case WelriTec.FtsWidth.Auto:
                    width = 0;
                    break;
                case WelriTec.FtsWidth.Percentage:
                    width = (int)(preferredWidth.WidthValue * 50);
                    break;
                case WelriTec.FtsWidth.Point:
                    width = (int)(preferredWidth.WidthValue);
                    break;
            }
        }

        this.WriteAttributePair(name, sprẬ.FormatIntegerDefault(width), EmptyMarker.WidthTypeName((WelriTec.WidthType)preferredWidth.ResolvedWidthType));
    }

    /// <summary>
    /// The revision, index and finishing hooks below throw NotSupportedException in this class; a
    /// derived writer must override each one it needs.
    /// </summary>
    internal virtual void WriteRunProperty(FormatRevision2 revision, string name, int value)
    {
        throw new System.NotSupportedException(WTextBox.ᜀ(95364));
    }

    internal virtual void WriteElementIndex(RevisionMark mark, int index)
    {
        throw new System.NotSupportedException(WTextBox.ᜀ(95353));
    }

    internal virtual void WriteElementFlag(RevisionMark mark, string name, bool value)
    {
        throw new System.NotSupportedException(WTextBox.ᜀ(95383));
    }

    internal virtual void Finish()
    {
        throw new System.NotSupportedException(WTextBox.ᜀ(95420));
    }

    internal virtual void WriteRevision(WelriTec.Formatting.Revisions.EditRevisionType revisionType, bool value)
    {
        throw new System.NotSupportedException(WTextBox.ᜀ(95402));
    }

    internal virtual void WriteListLevelIndex(CountTarget level, int index)
    {
        throw new System.NotSupportedException(WTextBox.ᜀ(95315));
    }

    internal virtual void WriteIndexed(RevisionMark mark, int index)
    {
        throw new System.NotSupportedException(WTextBox.ᜀ(95335));
    }

    internal virtual void WriteNamedFlag(RevisionMark mark, string name, bool value)
    {
        throw new System.NotSupportedException(WTextBox.ᜀ(95383));
    }

    /// <summary>
    /// Returns false by default, so nothing is suppressed unless a derived writer overrides this.
    /// </summary>
    internal virtual bool IsSuppressed()
    {
        return false;
    }

    /// <summary>
    /// EnterNested and ExitNested must be called in balanced pairs for IsNested to reflect the
    /// current depth.
    /// </summary>
    internal void EnterNested()
    {
        nestingDepth = nestingDepth + 1;
    }

    internal void ExitNested()
    {
        nestingDepth = nestingDepth - 1;
    }

    /// <summary>
    /// Returns true for any depth of 1 or more.
    /// </summary>
    internal bool IsNested()
    {
        return nestingDepth > 0;
    }
}
