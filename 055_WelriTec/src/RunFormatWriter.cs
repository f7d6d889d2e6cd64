/*
 * Serializes a character format's key/value entries into elements through the ElementWriter held
 * by a DocumentWriterContext, either as a plain run format or together with a tracked format
 * revision. WriteFormat works in two passes: it first scans the format's entries into local
 * variables and counts the ones that will produce output, then emits those variables in a fixed
 * order. It leaves the element or elements it starts open and returns whether it wrote anything,
 * and both entry points call EndElement only after a write that returned true. The context's
 * extended mode decides which keys are counted, which attribute groups are written and which
 * optional groups are skipped.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Holds only static members, and the constructor is private, so the class is used without creating
/// an instance.
/// </summary>
internal class RunFormatWriter
{
    private RunFormatWriter()
    {
    }

    /// <summary>
    /// Returns false only on the path without a revision, when WriteFormat wrote nothing. On the
    /// revision path it always returns true, because the accepted properties are written even when
    /// they are empty.
    /// </summary>
    internal static bool WriteFormatWithRevisions(CharacterFormat format, IRunAttrSource source,
        bool writeStyle, DocumentWriterContext context)
    {
        // Fetched once here because both branches below call EndElement on the same writer after
        // WriteFormat has used it.
        ElementWriter writer = context.GetWriter();

        // Without a pending format revision, the format is written once with the wrapper element
        // and with the style allowed.
        if (format.FormatRevision == null)
        {
            // A false result means no element was started, so returning here keeps EndElement from
            // closing an element that was never opened.
            if (!WriteFormat(format, source, true, writeStyle, false, context, false))
            {
                return false;
            }

            writer.EndElement(ColumnCollection.DecodeString("", 19));
            return true;
        }

        // AcceptFormatRevision is called on the object returned by CloneFormat rather than on
        // format, so format.FormatRevision is still available to StartFormatRevision and to the
        // second WriteFormat below.
        CharacterFormat acceptedFormat = (CharacterFormat)format.CloneFormat();
        acceptedFormat.AcceptFormatRevision();
        // writeWhenEmpty is true here, so the accepted properties are emitted even if no entry
        // counts; the return value is ignored for the same reason.
        WriteFormat(acceptedFormat, source, true, writeStyle, true, context, false);

        // Starts the revision block after the accepted properties, so in the output the revision
        // follows them inside the same outer element.
        writer.StartFormatRevision(format.FormatRevision, ColumnCollection.DecodeString("", 19), context.GetRevisionContext());

        // Writes the original format inside the revision with writeStyle false, so key 50 is
        // dropped, and with isRevisionFormat true, so keys 12 and 14 count and the paragraph
        // insert and delete revisions are not written. Its element is closed only if something was
        // written.
        if (WriteFormat(format, source, true, false, false, context, true))
        {
            writer.EndElement(ColumnCollection.DecodeString("", 19));
        }

        // These two EndElement calls run on every revision path, whether or not the inner block
        // above was written.
        writer.EndElement();
        writer.EndElement(ColumnCollection.DecodeString("", 19));
        return true;
    }

    /// <summary>
    /// Writes the properties without the wrapper element and without a style, and ends the element
    /// only when at least one entry counted. If nothing counted, it writes nothing.
    /// </summary>
    internal static void WriteRunFormat(CharacterFormat format, IRunAttrSource source,
        DocumentWriterContext context)
    {
        if (WriteFormat(format, source, false, false, false, context, false))
        {
            context.GetWriter().EndElement(ColumnCollection.DecodeString("", 16));
        }
    }

    /// <summary>
    /// Returns false, having written nothing, when format is null or when no entry counted and
    /// writeWhenEmpty is false. Otherwise it starts one element, or two when writeWrapper is true,
    /// writes the collected values, and leaves those elements for the caller to end.
    /// </summary>
    private static bool WriteFormat(CharacterFormat format, IRunAttrSource source,
        bool writeWrapper, bool writeStyle, bool writeWhenEmpty, DocumentWriterContext context, bool isRevisionFormat)
    {
        if (format == null)
        {
            return false;
        }

        // Read once and used both while classifying keys and while choosing which groups to emit.
        bool extended = context.IsExtendedMode();
        // Starts at zero and goes up by one for each entry. It goes back down for each entry that
        // will not be written, so it ends as the number of entries that produce output.
        int propertyCount = 0;

        // Each local stays null when its key is absent, and the emit phase below passes these
        // nulls to the writer unchanged.
        string styleId = null;
        string asciiFont = null;
        string eastAsiaFont = null;
        string highAnsiFont = null;
        string complexFont = null;
        string fontHint = null;
        string asciiThemeFont = null;
        string eastAsiaThemeFont = null;
        string highAnsiThemeFont = null;
        string complexThemeFont = null;
        object bold = null;
        object boldComplex = null;
        object italic = null;
        object italicComplex = null;
        object caps = null;
        object smallCaps = null;
        object strike = null;
        object doubleStrike = null;
        object outline = null;
        object shadow = null;
        object emboss = null;
        object imprint = null;
        object noProof = null;
        object snapToGrid = null;
        object vanish = null;
        object webHidden = null;
        object color = null;
        object themeColor = null;
        object themeTint = null;
        object themeShade = null;
        object spacing = null;
        object widthScale = null;
        object kerning = null;
        object position = null;
        object fontSize = null;
        object complexFontSize = null;
        string highlight = null;
        string underlineStyle = null;
        string underlineColor = null;
        string textEffect = null;
        Border border = null;
        ColorProperty shading = null;
        string fitTextValue = null;
        string fitTextId = null;
        string verticalAlignment = null;
        object rightToLeft = null;
        object complexScript = null;
        string emphasis = null;
        string hyphenValue = null;
        string hyphenRule = null;
        string language = null;
        string eastAsiaLanguage = null;
        string bidiLanguage = null;
        AsianLayoutInfo asianLayout = null;
        object specialVanish = null;
        object legacyValue = null;
        object legacyFirst = null;
        object legacySecond = null;
        bool hasMarker = false;

        // Called before the loop reads Count and the entries, so the loop sees the format as it is
        // after this call.
        format.ApplyProperty();

        // Entries are read by index in storage order. If a key appears more than once, the later
        // value overwrites the earlier one in its local.
        for (int i = 0; i < format.Count; i++)
        {
            int key = format.GetKeyAt(i);
            object value = format.GetValueAt(i);
            propertyCount++;

            switch (key)
            {
                case 10:
                    specialVanish = value;
                    break;
                case 12:
                case 14:
                    // Keys 12 and 14 count only under the condition that also guards the insert
                    // and delete revision writes below, or when writing a revision format.
                    // Otherwise they are discounted so that they cannot force an element to be
                    // written.
                    if (!isRevisionFormat && !(source is Paragraph))
                    {
                        propertyCount--;
                    }
                    break;
                case 20:
                    // The cast to Color, like the other casts in this switch, unboxes and throws
                    // InvalidCastException if the boxed value has a different type.
                    highlight = AttributeValueConverter.ToAttributeValue((Color)value, extended);
                    break;
                // With writeStyle false, the style id is dropped and the entry is discounted, so a
                // format that holds only a style produces no output in WriteRunFormat.
                case 50:
                    if (writeStyle)
                    {
                        styleId = context.GetStyleId((int)value);
                    }
                    else
                    {
                        styleId = null;
                        propertyCount--;
                    }
                    break;
                case 60:
                    bold = value;
                    break;
                case 70:
                    italic = value;
                    break;
                case 80:
                    strike = value;
                    break;
                case 90:
                    outline = value;
                    break;
                case 100:
                    shadow = value;
                    break;
                case 110:
                    smallCaps = value;
                    break;
                case 120:
                    caps = value;
                    break;
                case 130:
                    vanish = value;
                    break;
                case 132:
                    webHidden = value;
                    break;
                case 140:
                    underlineStyle = AttributeValueConverter.ToAttributeValue((UnderlineStyle)value, extended);
                    break;
                case 150:
                    // A zero value is counted but leaves spacing null. Otherwise it is multiplied
                    // by 20 and truncated toward zero: 1.5 gives 30, -0.07 gives -1.
                    if ((float)value != 0f)
                    {
                        spacing = (int)((float)value * 20f);
                    }
                    break;
                case 160:
                    color = value;
                    break;
                case 170:
                    emboss = value;
                    break;
                case 180:
                    imprint = value;
                    break;
                case 190:
                    fontSize = value;
                    break;
                case 200:
                    // Kept as a float: a value of 3 becomes 6. Kerning below uses the same
                    // doubling.
                    position = (float)value * 2f;
                    break;
                case 210:
                    verticalAlignment = AttributeValueConverter.ToAttributeValue((SubSuperScript)value);
                    break;
                case 220:
                    kerning = (float)value * 2f;
                    break;
                case 230:
                    asciiFont = (string)value;
                    break;
                case 235:
                    highAnsiFont = (string)value;
                    break;
                case 240:
                    eastAsiaFont = (string)value;
                    break;
                case 250:
                    boldComplex = value;
                    break;
                case 260:
                    italicComplex = value;
                    break;
                case 265:
                    rightToLeft = value;
                    break;
                case 268:
                    complexScript = value;
                    break;
                case 270:
                    complexFont = (string)value;
                    break;
                case 290:
                    widthScale = value;
                    break;
                case 300:
                    doubleStrike = value;
                    break;
                case 310:
                    textEffect = AttributeValueConverter.ToAttributeValue((TextEffect)value, extended);
                    break;
                case 330:
                    snapToGrid = value;
                    break;
                case 340:
                    // The value is unboxed as short and then widened, because a boxed short cannot
                    // be unboxed straight to int. If the converter returns a string with no text,
                    // the entry is discounted.
                    bidiLanguage = AttributeValueConverter.ToAttributeValue((int)(short)value, extended);
                    if (!RunTextHelper.HasText(bidiLanguage))
                    {
                        propertyCount--;
                    }
                    break;
                case 350:
                    complexFontSize = value;
                    break;
                case 360:
                    border = (Border)value;
                    break;
                case 370:
                    shading = (ColorProperty)value;
                    break;
                case 380:
                    language = AttributeValueConverter.ToAttributeValue((int)(short)value, extended);
                    if (!RunTextHelper.HasText(language))
                    {
                        propertyCount--;
                    }
                    break;
                case 390:
                    eastAsiaLanguage = AttributeValueConverter.ToAttributeValue((int)(short)value, extended);
                    if (!RunTextHelper.HasText(eastAsiaLanguage))
                    {
                        propertyCount--;
                    }
                    break;
                case 400:
                    // Enum.ToObject converts the boxed integral value to CharacterCategory
                    // whatever integral type it holds, which a direct enum cast on the object
                    // would not do.
                    fontHint = AttributeValueConverter.ToAttributeValue(
                        (CharacterCategory)Enum.ToObject(typeof(CharacterCategory), value), extended);
                    break;
                case 440:
                    noProof = value;
                    break;
                case 450:
                    // Stored as the hex string from ColorFormatter rather than as the Color, and
                    // later written as an attribute next to the underline style.
                    underlineColor = ColorFormatter.ToHexString((Color)value);
                    break;
                case 460:
                    // The reverse of the theme keys below: this key counts and is converted only
                    // when not in extended mode.
                    if (extended)
                    {
                        propertyCount--;
                    }
                    else
                    {
                        hyphenRule = AttributeValueConverter.ToAttributeValue((HyphenRule)value);
                    }
                    break;
                case 500:
                    // The theme color, tint and shade are kept only in extended mode and are
                    // otherwise discounted, so they never force output in the other mode.
                    if (extended)
                    {
                        themeColor = value;
                    }
                    else
                    {
                        propertyCount--;
                    }
                    break;
                case 510:
                    if (extended)
                    {
                        themeTint = value;
                    }
                    else
                    {
                        propertyCount--;
                    }
                    break;
                case 520:
                    if (extended)
                    {
                        themeShade = value;
                    }
                    else
                    {
                        propertyCount--;
                    }
                    break;
                case 521:
                case 522:
                case 523:
                    // These keys set no local and are never written, but in extended mode they
                    // still count toward propertyCount.
                    if (!extended)
                    {
                        propertyCount--;
                    }
                    break;
                case 530:
                    if (extended)
                    {
                        asciiThemeFont = (string)value;
                    }
                    else
                    {
                        propertyCount--;
                    }
                    break;
                case 540:
                    if (extended)
                    {
                        eastAsiaThemeFont = (string)value;
                    }
                    else
                    {
                        propertyCount--;
                    }
                    break;
                case 550:
                    if (extended)
                    {
                        highAnsiThemeFont = (string)value;
                    }
                    else
                    {
                        propertyCount--;
                    }
                    break;
                case 560:
                    if (extended)
                    {
                        complexThemeFont = (string)value;
                    }
                    else
                    {
                        propertyCount--;
                    }
                    break;
                case 760:
                    // Counted in both modes, but the flag is written only in extended mode.
                    hasMarker = true;
                    break;
                case 770:
                    emphasis = AttributeValueConverter.ToAttributeValue((Emphasis)value, extended);
                    break;
                case 780:
                    asianLayout = (AsianLayoutInfo)value;
                    break;
                // Counted but sets nothing, so this entry alone is enough to make the element be
                // written.
                case 10010:
                    break;
                // Any key not listed is ignored and discounted.
                default:
                    propertyCount--;
                    break;
            }
        }

        // writeWhenEmpty lets the revision path emit an element even when no entry counted.
        if (propertyCount == 0 && !writeWhenEmpty)
        {
            return false;
        }

        ElementWriter writer = context.GetWriter();

        // The wrapper is started before the inner element, so with writeWrapper true the caller
        // has two elements open.
        if (writeWrapper)
        {
            writer.StartElement(ColumnCollection.DecodeString("", 13));
        }
        writer.StartElement(ColumnCollection.DecodeString("", 13));

        // The insert and delete revisions are written before any property, and only for a
        // Paragraph source outside a revision format.
        if (!isRevisionFormat && source is Paragraph)
        {
            if (format.HasInsertRevision)
            {
                writer.WriteRevision(format.InsertRevision, context.GetRevisionContext());
            }
            if (format.HasDeleteRevision)
            {
                writer.WriteRevision(format.DeleteRevision, context.GetRevisionContext());
            }
        }

        // Written even when styleId is null, since the style local keeps that value when key 50 is
        // absent or dropped.
        writer.WriteStringValue(ColumnCollection.DecodeString("", 13), styleId);

        // The extended font attribute group adds the four theme font values and the marker flag.
        // The other mode writes only the four fonts and the hint.
        if (extended)
        {
            writer.WriteFlag(ColumnCollection.DecodeString("", 13), hasMarker);
            writer.WriteAttributes(ColumnCollection.DecodeString("", 13), new object[]
            {
                ColumnCollection.DecodeString("", 13), asciiFont,
                ColumnCollection.DecodeString("", 13), highAnsiFont,
                ColumnCollection.DecodeString("", 13), eastAsiaFont,
                ColumnCollection.DecodeString("", 13), asciiThemeFont,
                ColumnCollection.DecodeString("", 13), highAnsiThemeFont,
                ColumnCollection.DecodeString("", 13), eastAsiaThemeFont,
                ColumnCollection.DecodeString("", 13), complexFont,
                ColumnCollection.DecodeString("", 13), complexThemeFont,
                ColumnCollection.DecodeString("", 13), fontHint
            });
        }
        else
        {
            writer.WriteAttributes(ColumnCollection.DecodeString("", 13), new object[]
            {
                ColumnCollection.DecodeString("", 13), asciiFont,
                ColumnCollection.DecodeString("", 13), highAnsiFont,
                ColumnCollection.DecodeString("", 13), eastAsiaFont,
                ColumnCollection.DecodeString("", 13), complexFont,
                ColumnCollection.DecodeString("", 13), fontHint
            });
        }

        // The write order below is fixed and does not depend on the order of entries in the
        // format.
        writer.WriteValue(ColumnCollection.DecodeString("", 13), bold);
        writer.WriteValue(extended ? ColumnCollection.DecodeString("", 13) : ColumnCollection.DecodeString("", 13), boldComplex);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), italic);
        writer.WriteValue(extended ? ColumnCollection.DecodeString("", 13) : ColumnCollection.DecodeString("", 13), italicComplex);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), caps);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), smallCaps);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), strike);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), doubleStrike);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), outline);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), shadow);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), emboss);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), imprint);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), noProof);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), snapToGrid);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), vanish);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), webHidden);

        // In extended mode the color is written in one attribute group together with the theme
        // color, tint and shade. Otherwise only the color is written.
        if (extended)
        {
            writer.WriteAttributes(ColumnCollection.DecodeString("", 13), new object[]
            {
                ColumnCollection.DecodeString("", 13), color,
                ColumnCollection.DecodeString("", 13), themeColor,
                ColumnCollection.DecodeString("", 13), themeTint,
                ColumnCollection.DecodeString("", 13), themeShade
            });
        }
        else
        {
            writer.WriteValue(ColumnCollection.DecodeString("", 13), color);
        }

        writer.WriteValue(ColumnCollection.DecodeString("", 13), spacing);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), widthScale);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), kerning);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), position);
        // Both font sizes go through writer.Scale with factor 2 at write time, unlike spacing,
        // position and kerning, which were scaled during the scan.
        writer.WriteValue(ColumnCollection.DecodeString("", 13), writer.Scale(fontSize, 2f));
        writer.WriteValue(extended ? ColumnCollection.DecodeString("", 13) : ColumnCollection.DecodeString("", 13), writer.Scale(complexFontSize, 2f));
        writer.WriteValue(ColumnCollection.DecodeString("", 13), highlight);
        writer.WriteAttributes(ColumnCollection.DecodeString("", 13), new object[]
        {
            ColumnCollection.DecodeString("", 13), underlineStyle,
            ColumnCollection.DecodeString("", 13), underlineColor
        });
        writer.WriteStringValue(ColumnCollection.DecodeString("", 13), textEffect);
        // The border is given the mode so that WriteBorder can vary its output. The shading is
        // written through WriteColorProperty without a name.
        writer.WriteBorder(ColumnCollection.DecodeString("", 13), border, extended);
        writer.WriteColorProperty(shading);
        writer.WriteAttributes(ColumnCollection.DecodeString("", 13), new object[]
        {
            ColumnCollection.DecodeString("", 13), fitTextValue,
            ColumnCollection.DecodeString("", 13), fitTextId
        });
        writer.WriteStringValue(ColumnCollection.DecodeString("", 13), verticalAlignment);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), rightToLeft);
        writer.WriteValue(ColumnCollection.DecodeString("", 13), complexScript);
        writer.WriteStringValue(ColumnCollection.DecodeString("", 13), emphasis);

        // The hyphenation attributes are written only outside extended mode, matching key 460,
        // which is converted only in that mode.
        if (!extended)
        {
            writer.WriteAttributes(ColumnCollection.DecodeString("", 13), new object[]
            {
                ColumnCollection.DecodeString("", 13), hyphenValue,
                ColumnCollection.DecodeString("", 13), hyphenRule
            });
        }

        writer.WriteAttributes(ColumnCollection.DecodeString("", 13), new object[]
        {
            ColumnCollection.DecodeString("", 13), language,
            extended ? ColumnCollection.DecodeString("", 13) : ColumnCollection.DecodeString("", 13), eastAsiaLanguage,
            ColumnCollection.DecodeString("", 13), bidiLanguage
        });

        // The Asian layout group is written only when key 780 supplied a value, unlike the groups
        // above, which are always passed to the writer.
        if (asianLayout != null)
        {
            WriteAsianLayout(writer, asianLayout, extended);
        }

        writer.WriteValue(ColumnCollection.DecodeString("", 13), specialVanish);

        // These trailing values and attributes are written only outside extended mode.
        if (!extended)
        {
            writer.WriteValue(ColumnCollection.DecodeString("", 13), legacyValue);
            writer.WriteAttributes(ColumnCollection.DecodeString("", 13), new object[]
            {
                ColumnCollection.DecodeString("", 13), legacyFirst,
                ColumnCollection.DecodeString("", 13), legacySecond
            });
        }

        // Returns true with the element or elements started above still open.
        return true;
    }

    /// <summary>
    /// Writes one attribute group holding the layout's id, combine, vertical and vertical compress
    /// values, followed by its bracket type converted through AttributeValueConverter.
    /// </summary>
    private static void WriteAsianLayout(ElementWriter writer, AsianLayoutInfo layout, bool extended)
    {
        writer.WriteAttributes(extended ? ColumnCollection.DecodeString("", 18) : ColumnCollection.DecodeString("", 18), new object[]
        {
            ColumnCollection.DecodeString("", 18), layout.GetId(),
            ColumnCollection.DecodeString("", 18), layout.GetCombine(),
            extended ? ColumnCollection.DecodeString("", 18) : ColumnCollection.DecodeString("", 18), layout.GetVertical(),
            ColumnCollection.DecodeString("", 18), layout.GetVerticalCompress(),
            extended ? ColumnCollection.DecodeString("", 18) : ColumnCollection.DecodeString("", 18),
            AttributeValueConverter.ToAttributeValue(layout.GetBracketType())
        });
    }
}
