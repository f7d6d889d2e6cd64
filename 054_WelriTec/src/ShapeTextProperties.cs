/// <summary>
/// Collects a shape's text-path settings one property id at a time and later writes them out as one
/// element. ApplyProperty maps each numeric id to a field: some hold raw strings, some are
/// formatted through ValueConverter or ShapeEnumFormatter, and boolean flags store a fixed string
/// only when true. WriteProperties then opens an element on the shared ClipboardDataWriter, writes
/// a few values directly, and packs the font and layout fields into a PropertyBag that becomes one
/// string value. All ApplyProperty calls must come before WriteProperties, because the writer reads
/// only the stored fields.
/// </summary>
internal class ShapeTextProperties
{
    private ClipboardDataWriter writer;

    /// <summary>
    /// Counts every ApplyProperty call, including ids the switch ignores and boolean ids passed
    /// false; WriteProperties writes nothing while this is zero.
    /// </summary>
    private int propertyCount;

    private object textPathOn;

    private string stretch;

    private string shrinkFit;

    private string bestFit;

    private string measureWidth;

    private string text;

    private string fontFamily;

    private string fontSize;

    private string bold;

    private string italic;

    private string smallCaps;

    private string alignment;

    private string spacing;

    private string reverseRows;

    private string vertical;

    private string kern;

    private string tight;

    private string normalize;

    private string shadow;

    private string textDecoration;

    internal ShapeTextProperties(ClipboardDataWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// The runtime type of value must match the id: string for 192 and 197, TextPathAlignment for
    /// 194, int for 195 and 196, and bool for 244 and 250 through 255. Any other type makes the
    /// cast throw InvalidCastException after propertyCount has already been incremented.
    /// </summary>
    internal void ApplyProperty(int propertyId, object value)
    {
        // The same key is passed to every GetString call in this method.
        int stringKey = 4;
        propertyCount++;
        switch (propertyId)
        {
            case 192:
                text = (string)value;
                break;
            case 193:
                break;
            case 194:
                alignment = ShapeEnumFormatter.FormatAlignment((WelriTec.Fields.Shape.TextPathAlignment)value);
                break;
            case 195:
                // The formatted number gets a fixed suffix from GetString. For example, 36 becomes
                // FormatNumber(36) followed by that suffix.
                fontSize = ValueConverter.FormatNumber((int)value) + Spire.CompoundFile.Doc.ClipboardData.GetString("\u0002", stringKey);
                break;
            case 196:
                spacing = ValueConverter.FormatNumber((int)value);
                break;
            case 197:
                fontFamily = (string)value;
                break;
            case 240:
                reverseRows = ValueConverter.FormatValue(value);
                break;
            case 241:
                textPathOn = ValueConverter.FormatValue(value);
                break;
            case 242:
                vertical = ValueConverter.FormatValue(value);
                break;
            case 243:
                kern = ValueConverter.FormatValue(value);
                break;
            case 244:
                // The boolean flags here and below are set only when true. A false value leaves
                // the field as it was (null unless set earlier), so a later false never clears an
                // earlier true.
                if ((bool)value)
                {
                    tight = Spire.CompoundFile.Doc.ClipboardData.GetString("\u0001", stringKey);
                }
                break;
            case 245:
                stretch = ValueConverter.FormatValue(value);
                break;
            case 246:
                shrinkFit = ValueConverter.FormatValue(value);
                break;
            case 247:
                bestFit = ValueConverter.FormatValue(value);
                break;
            case 248:
                normalize = ValueConverter.FormatValue(value);
                break;
            case 249:
                measureWidth = ValueConverter.FormatValue(value);
                break;
            case 250:
                if ((bool)value)
                {
                    bold = Spire.CompoundFile.Doc.ClipboardData.GetString("\u0001", stringKey);
                }
                break;
            case 251:
                if ((bool)value)
                {
                    italic = Spire.CompoundFile.Doc.ClipboardData.GetString("\u0001", stringKey);
                }
                break;
            case 252:
                if ((bool)value)
                {
                    textDecoration = Spire.CompoundFile.Doc.ClipboardData.GetString("\u0001", stringKey);
                }
                break;
            case 253:
                if ((bool)value)
                {
                    shadow = Spire.CompoundFile.Doc.ClipboardData.GetString("\u0001", stringKey);
                }
                break;
            case 254:
                if ((bool)value)
                {
                    smallCaps = Spire.CompoundFile.Doc.ClipboardData.GetString("\u0001", stringKey);
                }
                break;
            case 255:
                if ((bool)value)
                {
                    // Ids 252 and 255 both assign the same string to textDecoration, so either one
                    // arriving true sets it.
                    textDecoration = Spire.CompoundFile.Doc.ClipboardData.GetString("\u0001", stringKey);
                }
                break;
        }
    }

    internal void WriteProperties()
    {
        int stringKey = 9;
        // Returns without opening any element when ApplyProperty was never called. A single call
        // with any id, even an unhandled one, is enough to write the element.
        if (propertyCount <= 0)
        {
            return;
        }
        writer.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.GetString("\u001f", stringKey));
        writer.WriteValueIfChanged(Spire.CompoundFile.Doc.ClipboardData.GetString(" ", stringKey), textPathOn, Spire.CompoundFile.Doc.ClipboardData.GetString("#", stringKey));
        // Gathers the font and layout values into one bag, which is written below as a single
        // string value instead of as separate values.
        PropertyBag style = new PropertyBag();
        // Only fontFamily is checked for text and wrapped in a format string. The other entries
        // are passed to SetEncoded as they are, even when they are still null.
        if (StringUtil.HasText(fontFamily))
        {
            style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0001", stringKey), string.Format(Spire.CompoundFile.Doc.ClipboardData.GetString("\u001d", stringKey), fontFamily));
        }
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\t", stringKey), fontSize);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\n", stringKey), bold);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u000b", stringKey), italic);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\f", stringKey), smallCaps);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\r", stringKey), alignment);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u000e", stringKey), spacing);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u000f", stringKey), reverseRows);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0010", stringKey), vertical);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0011", stringKey), kern);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0012", stringKey), tight);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0013", stringKey), normalize);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0014", stringKey), shadow);
        style.SetEncoded(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0015", stringKey), textDecoration);
        // The bag is converted with ValueConverter.FormatValue only after every entry is set, so
        // any new style entry must be added before this call.
        writer.WriteStringValue(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0016", stringKey), ValueConverter.FormatValue(style));
        // Like textPathOn, stretch goes through WriteValueIfChanged with an extra second string,
        // while the four values after it use WriteObject.
        writer.WriteValueIfChanged(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0017", stringKey), stretch, Spire.CompoundFile.Doc.ClipboardData.GetString("\u0018", stringKey));
        writer.WriteObject(Spire.CompoundFile.Doc.ClipboardData.GetString("\u0019", stringKey), shrinkFit);
        writer.WriteObject(Spire.CompoundFile.Doc.ClipboardData.GetString("\u001a", stringKey), bestFit);
        writer.WriteObject(Spire.CompoundFile.Doc.ClipboardData.GetString("\u001b", stringKey), measureWidth);
        writer.WriteObject(Spire.CompoundFile.Doc.ClipboardData.GetString("\u001c", stringKey), text);
        // Closes the element opened at the start. Every path past the count check opens and closes
        // exactly one element.
        writer.WriteEndElement();
    }
}
