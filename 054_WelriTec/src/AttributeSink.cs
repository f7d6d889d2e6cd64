/*
 * Turns typed property values into named attributes on top of the inherited ArchiveStreamWriter.
 * Most single-value writers and the grouping methods (TryWriteFields, WriteBorderFields,
 * WriteStringList) call WriteText with the entry name, add attributes, then call EndLine. The bare
 * attribute writers (WriteRaw, WriteObject, WriteIntValue and the like) only call WriteAttribute,
 * so they run between those two calls. The grouping methods first scan their values and write
 * nothing when none is present. The alternate-format flag and a nesting counter are the only state
 * this class adds, and subclasses fill in borders, tab nodes and nesting support through virtual
 * hooks.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class AttributeSink : ArchiveStreamWriter
{
    /// <summary>
    /// Set once in the constructors and read only by the bool attribute writers to pick between two
    /// literal pairs.
    /// </summary>
    private readonly bool useAlternateFormat;
    /// <summary>
    /// Depth counter changed only by EnterNesting and ExitNesting; it starts at zero, so a new sink
    /// reports not nested.
    /// </summary>
    private int nestingLevel;

    public AttributeSink(Stream outputStream, Encoding encoding, bool usesImages, bool useAlternateFormat)
        : base(outputStream, encoding, usesImages)
    {
        this.useAlternateFormat = useAlternateFormat;
    }

    public AttributeSink(XmlContentWriter contentWriter, bool usesImages, bool useAlternateFormat)
        : base(contentWriter, usesImages)
    {
        this.useAlternateFormat = useAlternateFormat;
    }

    /// <summary>
    /// Checks the types in order (bool, string, int, Color) and sends anything else through
    /// ToString; a null value writes nothing.
    /// </summary>
    internal void WriteValue(string name, object value)
    {
        if (value == null)
            return;
        if (value is bool)
        {
            // A bool is not skipped when false: WriteBoolIfTrue writes false as a string entry.
            WriteBoolIfTrue(name, (bool)value);
            return;
        }
        if (value is string)
        {
            WriteString(name, (string)value);
            return;
        }
        if (value is int)
        {
            WriteInt(name, (int)value);
            return;
        }
        if (value is System.Drawing.Color)
        {
            WriteColor(name, (System.Drawing.Color)value);
            return;
        }
        WriteString(name, value.ToString());
    }

    /// <summary>
    /// The non-null value must be a boxed float, because unboxing to any other type throws
    /// InvalidCastException. Convert.ToInt32 rounds half to even, so 1.5f with factor 3 gives 4.5
    /// and then 4.
    /// </summary>
    internal object ScaleToInt(object value, float factor)
    {
        if (value == null)
        {
            return null;
        }
        return Convert.ToInt32((float)value * factor);
    }

    /// <summary>
    /// The attribute name takes the entry's prefix before the colon plus a fixed suffix, so "w:x"
    /// gets an attribute starting with "w:". Values that fail SupportUtils.HasText write nothing,
    /// not even the entry name.
    /// </summary>
    internal void WriteString(string name, string value)
    {
        if (!SupportUtils.HasText(value))
            return;
        WriteText(name);
        WriteAttribute(GetPrefix(name) + WelriTec.BookmarkStart.b("", 11), value);
        EndLine();
    }

    /// <summary>
    /// Unlike WriteString, only null is skipped, so an empty string still produces an entry.
    /// </summary>
    internal void WriteStringIfNotNull(string name, string value)
    {
        if (value == null)
            return;
        WriteText(name);
        WriteAttribute(GetPrefix(name) + WelriTec.BookmarkStart.b("", 10), value);
        EndLine();
    }

    /// <summary>
    /// Throws before anything is written, so a missing value leaves no half-written entry.
    /// </summary>
    internal void WriteRequiredString(string name, string value)
    {
        if (!SupportUtils.HasText(value))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 5));
        }
        WriteString(name, value);
    }

    internal void WriteColor(string name, System.Drawing.Color color)
    {
        WriteString(name, ByteReader2.FormatColorHex(color));
    }

    internal void WriteInt(string name, int value)
    {
        WriteString(name, ValueConverter.ades(value));
    }

    /// <summary>
    /// Null and zero-length arrays are skipped here, while WriteBytesValue writes without checking.
    /// </summary>
    internal void WriteBytes(string name, byte[] bytes)
    {
        if (bytes == null || bytes.Length <= 0)
            return;
        WriteString(name, ByteReader2.FormatByteArray(bytes));
    }

    /// <summary>
    /// Zero and negative values are both skipped.
    /// </summary>
    internal void WriteIntIfPositive(string name, int value)
    {
        if (value > 0)
        {
            WriteString(name, ValueConverter.ades(value));
        }
    }

    internal virtual void WriteBoolIfTrue(string name, bool value)
    {
        if (value)
        {
            WriteValue(name);
            return;
        }
        WriteString(name, WelriTec.BookmarkStart.b("", 7));
    }

    internal void WriteBoolIfSet(string name, bool value)
    {
        if (value)
        {
            WriteValue(name);
        }
    }

    internal void WriteIntIfDifferent(string name, int value, int defaultValue)
    {
        if (value != defaultValue)
        {
            WriteInt(name, value);
        }
    }

    /// <summary>
    /// EndLine runs only when TryWriteFields has opened the entry, so calls stay paired.
    /// </summary>
    internal void WriteFields(string name, params object[] keyValue)
    {
        if (TryWriteFields(name, keyValue))
        {
            EndLine();
        }
    }

    /// <summary>
    /// keyValue alternates name and value; with an odd length the last item is ignored by the
    /// integer division. Only null and "" count as absent, so 0 or false makes the group appear.
    /// Each name must be a string or the cast throws.
    /// </summary>
    internal bool TryWriteFields(string name, params object[] keyValue)
    {
        int number = keyValue.Length / 2;
        bool hasValue = false;
        for (int index = 0; index < number; index++)
        {
            object value = keyValue[index * 2 + 1];
            if (value == null)
                continue;
            if (value is string && (string)value == "")
                continue;
            hasValue = true;
            break;
        }
        if (!hasValue)
            return false;

        // Every pair is passed on once the group is open, and WriteObject skips the absent ones
        // itself.
        WriteText(name);
        for (int i = 0; i < number; i++)
        {
            WriteObject((string)keyValue[i * 2], keyValue[i * 2 + 1]);
        }
        return true;
    }

    /// <summary>
    /// Equals compares the boxed types, so an int 5 against a long default of 5 is not equal and
    /// gets written.
    /// </summary>
    internal void WriteIfNotEqual(string name, object value, object defaultValue)
    {
        if (value == null)
            return;
        if (value.Equals(defaultValue))
            return;
        WriteTypedValue(name, value);
    }

    /// <summary>
    /// Bool and Color are formatted here differently from WriteObject, with Color going through
    /// ColorConverter2 rather than FormatColorHex.
    /// </summary>
    internal void WriteTypedValue(string name, object value)
    {
        if (value is bool)
        {
            WriteRaw(name, (bool)value ? WelriTec.BookmarkStart.b("", 14) : WelriTec.BookmarkStart.b("", 14));
            return;
        }
        if (value is System.Drawing.Color)
        {
            WriteRaw(name, ColorConverter2.ryo((System.Drawing.Color)value));
            return;
        }
        WriteObject(name, value);
    }

    /// <summary>
    /// Writes directly with WriteAttribute, and only when the value differs from its default.
    /// </summary>
    internal void WriteFlag(string name, bool value, bool defaultValue)
    {
        if (value != defaultValue)
        {
            WriteAttribute(name, value ? WelriTec.BookmarkStart.b("", 4) : WelriTec.BookmarkStart.b("", 4));
        }
    }

    /// <summary>
    /// Mirrors WriteValue but writes bare attributes: a short is widened to the int path, and a
    /// float uses its own ToString while a double goes through the converter.
    /// </summary>
    internal void WriteObject(string name, object value)
    {
        if (value == null)
            return;
        if (value is string)
        {
            WriteRaw(name, (string)value);
            return;
        }
        if (value is int)
        {
            WriteIntValue(name, (int)value);
            return;
        }
        if (value is short)
        {
            WriteIntValue(name, (short)value);
            return;
        }
        if (value is float)
        {
            WriteRaw(name, value.ToString());
            return;
        }
        if (value is double)
        {
            WriteDouble(name, (double)value);
            return;
        }
        if (value is bool)
        {
            WriteBoolAttribute(name, (bool)value);
            return;
        }
        if (value is System.Drawing.Color)
        {
            WriteRaw(name, ByteReader2.FormatColorHex((System.Drawing.Color)value));
            return;
        }
        if (value is DateTime)
        {
            WriteRaw(name, ValueConverter.adek((DateTime)value));
            return;
        }
        WriteRaw(name, value.ToString());
    }

    /// <summary>
    /// A null value is replaced by the default; if both are null, WriteObject writes nothing.
    /// </summary>
    internal void WriteObjectOrDefault(string name, object value, object defaultValue)
    {
        if (value == null)
        {
            value = defaultValue;
        }
        WriteObject(name, value);
    }

    /// <summary>
    /// The conditional base for most bare writes, dropping values that fail SupportUtils.HasText.
    /// </summary>
    internal void WriteRaw(string name, string value)
    {
        if (SupportUtils.HasText(value))
        {
            WriteAttribute(name, value);
        }
    }

    internal void WriteIfDifferent(string name, string value, string defaultValue)
    {
        if (value != defaultValue)
        {
            WriteRaw(name, value);
        }
    }

    /// <summary>
    /// This and the following Value writers call WriteAttribute with no emptiness check.
    /// </summary>
    internal void WriteColorValue(string name, System.Drawing.Color color)
    {
        WriteAttribute(name, ByteReader2.FormatColorHex(color));
    }

    internal void WriteIntValue(string name, int value)
    {
        WriteAttribute(name, ValueConverter.ades(value));
    }

    internal void WriteBytesValue(string name, byte[] bytes)
    {
        WriteAttribute(name, ByteReader2.FormatByteArray(bytes));
    }

    internal void WriteDouble(string name, double value)
    {
        WriteAttribute(name, ValueConverter.adeo(value));
    }

    internal virtual void WriteBoolAttribute(string name, bool value)
    {
        if (useAlternateFormat)
        {
            WriteAttribute(name, value ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18));
            return;
        }
        WriteAttribute(name, value ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18));
    }

    /// <summary>
    /// Only true is written; false leaves the attribute out.
    /// </summary>
    internal virtual void WriteBoolValue(string name, bool value)
    {
        if (value)
        {
            WriteAttribute(name, useAlternateFormat ? WelriTec.BookmarkStart.b("", 19) : WelriTec.BookmarkStart.b("", 19));
        }
    }

    /// <summary>
    /// Returns a boxed true or null, so a false value is dropped by writers that skip null, such as
    /// WriteObject and TryWriteFields.
    /// </summary>
    protected static object ToNullableBool(bool value)
    {
        if (value)
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Keeps the text up to and including the first colon: "w:val" gives "w:". A colon at index 0
    /// or no colon gives "".
    /// </summary>
    internal static string GetPrefix(string name)
    {
        int position = name.IndexOf(':');
        if (position > 0)
        {
            return name.Substring(0, position + 1);
        }
        return "";
    }

    /// <summary>
    /// Every value must be a Border or null, since each is cast before being checked. The group
    /// opens only if at least one border is non-null and not IsDefault.
    /// </summary>
    internal void WriteBorderFields(string name, bool isTableBorder, params object[] keyValue)
    {
        int number = keyValue.Length / 2;
        bool hasBorder = false;
        for (int index = 0; index < number; index++)
        {
            Border borderValue = (Border)keyValue[index * 2 + 1];
            if (borderValue == null || borderValue.IsDefault)
                continue;
            hasBorder = true;
            break;
        }
        if (!hasBorder)
            return;

        WriteText(name);
        for (int i = 0; i < number; i++)
        {
            WriteBorder((string)keyValue[i * 2], (Border)keyValue[i * 2 + 1], isTableBorder);
        }
        EndLine();
    }

    /// <summary>
    /// An unchanged border of type None is skipped, and a Cleared border is written as a single
    /// fixed pair.
    /// </summary>
    internal void WriteBorder(string name, Border borderValue, bool isTableBorder)
    {
        if (borderValue == null)
            return;
        if (!borderValue.IsChanged && borderValue.BorderType == BorderStyle.None)
            return;
        if (borderValue.BorderType == BorderStyle.Cleared)
        {
            WriteFields(name, WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
            return;
        }
        WriteBorderCore(name, borderValue, isTableBorder);
    }

    /// <summary>
    /// Empty in this class, so non-cleared borders produce only the entry name unless a subclass
    /// overrides it.
    /// </summary>
    protected virtual void WriteBorderCore(string name, Border borderValue, bool isTableBorder)
    {
    }

    internal virtual void WriteNode(TabInfo tab)
    {
    }

    /// <summary>
    /// Each call writes its own complete group through WriteStringPair, so inside WriteStringList
    /// these groups sit between the outer WriteText and EndLine.
    /// </summary>
    internal void WriteStringAttribute(string name, string value)
    {
        if (SupportUtils.HasText(value))
        {
            WriteStringPair(name, value, WelriTec.BookmarkStart.b("", 14));
        }
    }

    protected void WriteStringPair(string name, string first, string second)
    {
        WriteFields(name, WelriTec.BookmarkStart.b("", 5), first, WelriTec.BookmarkStart.b("", 5), second);
    }

    /// <summary>
    /// Skipped only when all four parts fail HasText; each part that passes becomes its own
    /// sub-group.
    /// </summary>
    internal void WriteStringList(string name, string first, string second, string third, string fourth)
    {
        if (!SupportUtils.HasText(first) && !SupportUtils.HasText(second)
            && !SupportUtils.HasText(third) && !SupportUtils.HasText(fourth))
            return;
        WriteText(name);
        WriteStringAttribute(WelriTec.BookmarkStart.b("", 11), first);
        WriteStringAttribute(WelriTec.BookmarkStart.b("", 11), second);
        WriteStringAttribute(WelriTec.BookmarkStart.b("", 11), third);
        WriteStringAttribute(WelriTec.BookmarkStart.b("", 11), fourth);
        EndLine();
    }

    /// <summary>
    /// TrimEnd removes any trailing commas, so "a,," becomes "a", and WriteRaw then drops a result
    /// that is empty.
    /// </summary>
    internal void WriteFormattedPair(string name, string first, string second)
    {
        string text = string.Format(WelriTec.BookmarkStart.b("", 10), (object)first, (object)second);
        WriteRaw(name, text.TrimEnd(','));
    }

    internal void WriteFormattedTriple(string name, string first, string second, string third)
    {
        string text = string.Format(WelriTec.BookmarkStart.b("", 18), (object)first, (object)second, (object)third);
        WriteRaw(name, text.TrimEnd(','));
    }

    /// <summary>
    /// Percentage is multiplied by 50, so 25 becomes 1250, and Twip by 20, so 12.5 becomes 250.
    /// Auto becomes 0, and any other unit is truncated as is.
    /// </summary>
    internal void WriteMeasure(string name, PreferredWidth width)
    {
        if (width == null)
            return;
        int value = (int)width.WidthValue;
        switch (width.ResolvedWidthType)
        {
            case WidthUnit2.Auto:
                value = 0;
                break;
            case WidthUnit2.Percentage:
                value = (int)(width.WidthValue * 50f);
                break;
            case WidthUnit2.Twip:
                value = (int)(width.WidthValue * 20f);
                break;
        }
        WriteStringPair(name, ValueConverter.ades(value), EmptyMarker.WidthTypeName((WelriTec.WidthType)width.ResolvedWidthType));
    }

    /// <summary>
    /// Same as WriteMeasure except that Twip is not scaled, only truncated, so 12.5 becomes 12.
    /// </summary>
    internal void WriteMeasureValue(string name, PreferredWidth width)
    {
        if (width == null)
            return;
        int value = (int)width.WidthValue;
        switch (width.ResolvedWidthType)
        {
            case WidthUnit2.Auto:
                value = 0;
                break;
            case WidthUnit2.Percentage:
                value = (int)(width.WidthValue * 50f);
                break;
            case WidthUnit2.Twip:
                value = (int)width.WidthValue;
                break;
        }
        WriteStringPair(name, ValueConverter.ades(value), EmptyMarker.WidthTypeName((WelriTec.WidthType)width.ResolvedWidthType));
    }

    /// <summary>
    /// Returns false here; subclasses that nest override it.
    /// </summary>
    internal virtual bool SupportsNesting()
    {
        return false;
    }

    /// <summary>
    /// Calls must pair with ExitNesting, because the counter has no lower bound and one extra exit
    /// makes IsNested false even after a later enter.
    /// </summary>
    internal void EnterNesting()
    {
        nestingLevel++;
    }

    internal void ExitNesting()
    {
        nestingLevel--;
    }

    internal bool IsNested()
    {
        return nestingLevel > 0;
    }
}
