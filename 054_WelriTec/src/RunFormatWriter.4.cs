/// <summary>
/// Writes a character format's attributes through an AttributeWriter taken from an AttributeSource,
/// with two entry points built on the private WriteFormatAttributes. That method scans every stored
/// key and value of the format into locals, counting those that will produce output, and only then
/// emits them in one fixed sequence, so output order never depends on storage order. The flag from
/// source.__nd4735e3a265e16eee03f5971 selects between two output flavours, which keep different
/// keys and use different names in places. WriteRunFormat also handles a pending FormatRevision by
/// writing the accepted format, then the revision, then the format itself.
/// </summary>
internal class RunFormatWriter
{
    /// <summary>
    /// The constructor is private and every member is static, so the class is used only through its
    /// static methods.
    /// </summary>
    private RunFormatWriter()
    {
    }

    /// <summary>
    /// Returns false only when there is no FormatRevision and nothing was written. When a
    /// FormatRevision exists it always returns true, because the accepted format is written with
    /// forceWrite set.
    /// </summary>
    internal static bool WriteRunFormat(WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.IRunAttrSource run, bool writeWrapper, AttributeSource source)
    {
        int stringKey = 8;
        // The same writer instance is fetched again inside WriteFormatAttributes, so the omf calls
        // here follow the writes made there.
        AttributeWriter writer = source.__n6b86b273ff34fce19d6b804e();
        if (format.FormatRevision == null)
        {
            // Without a revision, writing is not forced. A format whose keys are all skipped
            // returns false here, and no closing omf is issued.
            if (!WriteFormatAttributes(format, run, true, writeWrapper, false, source, false))
            {
                return false;
            }

            // WriteFormatAttributes ends without an omf call, so each caller issues omf itself,
            // and only after a true result.
            writer.omf(WelriTec.Collections.ColumnCollection.b("", stringKey));
            return true;
        }

        // AcceptFormatRevision is applied to the object returned by uzd rather than to format. The
        // first write therefore shows the accepted state, and format is still passed to the third
        // write below.
        WelriTec.Formatting.CharacterFormat accepted = (WelriTec.Formatting.CharacterFormat)format.uzd();
        accepted.AcceptFormatRevision();
        // The result is ignored here because forceWrite is true. The element is written even when
        // no key counts, so the revision that follows always has a preceding sibling.
        WriteFormatAttributes(accepted, run, true, writeWrapper, true, source, false);
        // The revision is written between the accepted format and the format itself. It takes the
        // value from source.__n4e07408562bedb8b60ce05c1, the same source member used for
        // non-extended revision authors further down.
        writer.omt(format.FormatRevision, WelriTec.Collections.ColumnCollection.b("", stringKey), source.__n4e07408562bedb8b60ce05c1());
        // This write passes writeWrapper false and inRevision true. The wrapper is written only
        // once, and keys 12 and 14 count here even when run is not a Paragraph. Revision marks are
        // never written inside this nested format.
        if (WriteFormatAttributes(format, run, true, false, false, source, true))
        {
            writer.omf(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }

        // oms and the final omf run whether or not the nested format produced output, so the
        // revision branch always ends with both calls.
        writer.oms();
        writer.omf(WelriTec.Collections.ColumnCollection.b("", stringKey));
        return true;
    }

    /// <summary>
    /// Writes the attributes with no wrapper, no forcing and no revision handling. Nothing is
    /// written, not even the closing omf, when no key counts.
    /// </summary>
    internal static void WriteRunAttributes(WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.IRunAttrSource run, AttributeSource source)
    {
        int stringKey = 2;
        if (WriteFormatAttributes(format, run, false, false, false, source, false))
        {
            source.__n6b86b273ff34fce19d6b804e().omf(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
    }

    /// <summary>
    /// isRunFormat does not affect the output. writeWrapper adds one extra omd call before the main
    /// one. forceWrite makes the method write even when count is zero. inRevision suppresses
    /// revision marks and makes keys 12 and 14 count for any run. Returns false for a null format,
    /// or when nothing counts and writing is not forced.
    /// </summary>
    private static bool WriteFormatAttributes(WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.IRunAttrSource run, bool isRunFormat, bool writeWrapper, bool forceWrite, AttributeSource source, bool inRevision)
    {
        int stringKey = 16;
        if (format == null)
        {
            return false;
        }

        // extended drives most branches below. Some keys are dropped in one flavour, and some
        // names or groups differ between the two flavours.
        bool extended = source.__nd4735e3a265e16eee03f5971();
        // count starts at zero, is incremented for every stored key, and is decremented for each
        // key that will produce no output. A format holding only keys 45 and 470 ends with 2 - 2 =
        // 0 and writes nothing unless forced.
        int count = 0;
        string styleId = null;
        string font230 = null;
        string font235 = null;
        string font240 = null;
        string font270 = null;
        string fontHint = null;
        string themeFont530 = null;
        string themeFont540 = null;
        string themeFont550 = null;
        string themeFont560 = null;
        // The toggle locals are read through format.agxw with the key, not taken from the raw
        // stored value. A null local is passed on unchanged to the writer.
        object toggle60 = null;
        object toggle250 = null;
        object toggle70 = null;
        object toggle260 = null;
        object toggle120 = null;
        object toggle110 = null;
        object toggle80 = null;
        object toggle300 = null;
        object toggle90 = null;
        object toggle100 = null;
        object toggle170 = null;
        object toggle180 = null;
        object toggle440 = null;
        object toggle330 = null;
        object toggle130 = null;
        object toggle132 = null;
        object color = null;
        object themeColor = null;
        object themeTint = null;
        object themeShade = null;
        object spacing = null;
        object scale = null;
        object kerning = null;
        object position = null;
        object size = null;
        object complexSize = null;
        string highlight = null;
        string underline = null;
        string underlineColor = null;
        string textEffect = null;
        WelriTec.Formatting.Border border = null;
        CellShading shading = null;
        string fitText = null;
        string fitTextId = null;
        string subSuperScript = null;
        object toggle265 = null;
        object toggle268 = null;
        string emphasis = null;
        string hyphenValue = null;
        string hyphenRule = null;
        string language = null;
        string languageFarEast = null;
        string languageBidi = null;
        ParseState parseState = null;
        object toggle10 = null;
        object trailing1 = null;
        object trailing2 = null;
        object trailing3 = null;
        // Set to true only by key 760, and written only in the extended flavour. In the other
        // flavour the key still counts.
        bool flag760 = false;

        // Every key is counted first and decremented only in the branches that discard it, so a
        // new key must either get its own case or fall to default, which uncounts it.
        for (int index = 0; index < format.Count; index++)
        {
            int attrKey = format.uzb(index);
            object value = format.uzc(index);
            count++;
            switch (attrKey)
            {
                case 10:
                    toggle10 = format.agxw((short)attrKey);
                    break;
                case 12:
                // Keys 12 and 14 store nothing and count only when writing inside a revision or
                // when run is a Paragraph. That is also the only case in which the revision marks
                // below are written.
                case 14:
                    if (!inRevision && !(run is WelriTec.Documents.Paragraph))
                    {
                        count--;
                    }

                    break;
                case 20:
                    highlight = EnumTextMappings.FormatColorName((System.Drawing.Color)value, extended);
                    break;
                // Keys 45 and 470, along with any key without a case, are always uncounted and
                // never produce output.
                case 45:
                    count--;
                    break;
                case 60:
                    toggle60 = format.agxw((short)attrKey);
                    break;
                case 70:
                    toggle70 = format.agxw((short)attrKey);
                    break;
                case 80:
                    toggle80 = format.agxw((short)attrKey);
                    break;
                case 90:
                    toggle90 = format.agxw((short)attrKey);
                    break;
                case 100:
                    toggle100 = format.agxw((short)attrKey);
                    break;
                case 110:
                    toggle110 = format.agxw((short)attrKey);
                    break;
                case 120:
                    toggle120 = format.agxw((short)attrKey);
                    break;
                case 130:
                    toggle130 = format.agxw((short)attrKey);
                    break;
                case 132:
                    toggle132 = format.agxw((short)attrKey);
                    break;
                case 140:
                    underline = EnumTextMappings.FormatUnderlineStyle((WelriTec.Documents.UnderlineStyle)value, extended);
                    break;
                case 150:
                    // A zero spacing stores nothing but still counts, so such a format writes an
                    // element without spacing. A value of 1.53 becomes (int)(30.6) = 30, truncated
                    // toward zero.
                    if ((float)value != 0f)
                    {
                        spacing = (int)((float)value * 20f);
                    }

                    break;
                case 160:
                    color = value;
                    break;
                case 170:
                    toggle170 = format.agxw((short)attrKey);
                    break;
                case 180:
                    toggle180 = format.agxw((short)attrKey);
                    break;
                case 190:
                    size = value;
                    break;
                case 200:
                    // The stored value must be a boxed float, since unboxing straight to another
                    // type throws. A position of 3 is written as 6.
                    position = (float)value * 2f;
                    break;
                case 210:
                    subSuperScript = EnumTextMappings.FormatSubSuperScript((WelriTec.Documents.SubSuperScript)value);
                    break;
                case 220:
                    // Kerning is doubled in the same way, so a stored 10 is written as 20.
                    kerning = (float)value * 2f;
                    break;
                case 230:
                    font230 = (string)value;
                    break;
                case 235:
                    font235 = (string)value;
                    break;
                case 240:
                    font240 = (string)value;
                    break;
                case 250:
                    toggle250 = format.agxw((short)attrKey);
                    break;
                case 260:
                    toggle260 = format.agxw((short)attrKey);
                    break;
                case 265:
                    toggle265 = format.agxw((short)attrKey);
                    break;
                case 268:
                    toggle268 = format.agxw((short)attrKey);
                    break;
                case 270:
                    font270 = (string)value;
                    break;
                case 290:
                    scale = value;
                    break;
                case 300:
                    toggle300 = format.agxw((short)attrKey);
                    break;
                case 310:
                    textEffect = EnumTextMappings.FormatTextEffect((WelriTec.TextEffect)value, extended);
                    break;
                case 330:
                    toggle330 = format.agxw((short)attrKey);
                    break;
                case 340:
                    // The value must be a boxed short. It is widened to int before lookup, and
                    // unboxing a boxed int here would throw.
                    languageBidi = EnumTextMappings.GetLocaleName((int)(short)value, extended);
                    // A locale name that StringHelper.gnq rejects is still stored in languageBidi,
                    // but it is uncounted. The same rule applies to keys 380 and 390.
                    if (!StringHelper.gnq(languageBidi))
                    {
                        count--;
                    }

                    break;
                case 350:
                    complexSize = value;
                    break;
                case 360:
                    border = (WelriTec.Formatting.Border)value;
                    break;
                case 370:
                    shading = (CellShading)value;
                    break;
                case 380:
                    language = EnumTextMappings.GetLocaleName((int)(short)value, extended);
                    if (!StringHelper.gnq(language))
                    {
                        count--;
                    }

                    break;
                case 390:
                    languageFarEast = EnumTextMappings.GetLocaleName((int)(short)value, extended);
                    if (!StringHelper.gnq(languageFarEast))
                    {
                        count--;
                    }

                    break;
                case 400:
                    // Enum.ToObject converts any boxed integral type to CharacterCategory, so this
                    // key does not need an exact unboxing type.
                    fontHint = EnumTextMappings.FormatCharacterCategory((WelriTec.CharacterCategory)System.Enum.ToObject(typeof(WelriTec.CharacterCategory), value), extended);
                    break;
                case 440:
                    toggle440 = format.agxw((short)attrKey);
                    break;
                case 450:
                    // The underline colour is converted to hex text here, while the main colour
                    // under key 160 is passed to the writer as the raw value.
                    underlineColor = HexConverter.ColorToHex((System.Drawing.Color)value);
                    break;
                // Key 460 is kept only in the non-extended flavour. Keys 500 to 560 below are the
                // opposite: they are kept only when extended.
                case 460:
                    if (!extended)
                    {
                        hyphenRule = EnumTextMappings.FormatHyphenRule((WelriTec.Documents.HyphenRule)value);
                    }
                    else
                    {
                        count--;
                    }

                    break;
                case 470:
                    count--;
                    break;
                case 500:
                    if (!extended)
                    {
                        count--;
                    }
                    else
                    {
                        themeColor = value;
                    }

                    break;
                case 510:
                    if (!extended)
                    {
                        count--;
                    }
                    else
                    {
                        themeTint = value;
                    }

                    break;
                case 520:
                    if (!extended)
                    {
                        count--;
                    }
                    else
                    {
                        themeShade = value;
                    }

                    break;
                // Keys 521 to 523 count in the extended flavour, but their value is only cast and
                // then discarded. The cast still throws if the value is not a string.
                case 521:
                case 522:
                case 523:
                    if (!extended)
                    {
                        count--;
                    }
                    else
                    {
                        _ = (string)value;
                    }

                    break;
                case 530:
                    if (!extended)
                    {
                        count--;
                    }
                    else
                    {
                        themeFont530 = (string)value;
                    }

                    break;
                case 540:
                    if (!extended)
                    {
                        count--;
                    }
                    else
                    {
                        themeFont540 = (string)value;
                    }

                    break;
                case 550:
                    if (!extended)
                    {
                        count--;
                    }
                    else
                    {
                        themeFont550 = (string)value;
                    }

                    break;
                case 560:
                    if (!extended)
                    {
                        count--;
                    }
                    else
                    {
                        themeFont560 = (string)value;
                    }

                    break;
                case 760:
                    flag760 = true;
                    break;
                case 770:
                    emphasis = EnumTextMappings.FormatEmphasis((WelriTec.Documents.Emphasis)value, extended);
                    break;
                // The value must be a ParseState, since this is a reference cast. It is written
                // through WriteParseState only when it is non-null.
                case 780:
                    parseState = (ParseState)value;
                    break;
                // Key 10010 counts but stores nothing. A format holding only this key still writes
                // an element with no child values.
                case 10010:
                    break;
                default:
                    count--;
                    break;
            }
        }

        // A named character style adds one to count only when the document's style collection
        // finds it. A name that does not resolve leaves styleId null and adds nothing.
        if (format != null && !string.IsNullOrEmpty(format.CharStyleName))
        {
            WelriTec.Documents.Style style = format.Document.Styles.DocStyleCollection.FindByName(format.CharStyleName);
            if (style != null)
            {
                // The extended flavour writes the style's StyleId. The other flavour passes the
                // style's Istd to a source member and writes what it returns.
                if (extended)
                {
                    styleId = style.StyleId;
                }
                else
                {
                    styleId = source.__n5feceb66ffc86f38d952786c(style.Istd);
                }

                count++;
            }
            else
            {
                styleId = null;
            }
        }
        else
        {
            styleId = null;
        }

        // Nothing is written before this check, so returning false leaves the writer untouched.
        if (count == 0 && !forceWrite)
        {
            return false;
        }

        AttributeWriter writer = source.__n6b86b273ff34fce19d6b804e();
        // When writeWrapper is set, omd is called twice with the same key before any child is
        // written.
        if (writeWrapper)
        {
            writer.omd(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }

        writer.omd(WelriTec.Collections.ColumnCollection.b("", stringKey));

        // Revision marks are written only for a Paragraph outside a revision, and insertion is
        // written before deletion.
        if (!inRevision && run is WelriTec.Documents.Paragraph)
        {
            if (format.HasInsertRevision)
            {
                // In the extended flavour the author text comes through the source cast to
                // AuthorSource. Otherwise it is the string form of
                // source.__n4e07408562bedb8b60ce05c1.
                string insertAuthor = extended
                    ? ((object)source as AuthorSource).ofw.mco().adqg()
                    : source.__n4e07408562bedb8b60ce05c1().ToString();
                writer.oms(format.InsertRevision, insertAuthor, extended);
            }

            if (format.HasDeleteRevision)
            {
                string deleteAuthor = extended
                    ? ((object)source as AuthorSource).ofw.mco().adqg()
                    : source.__n4e07408562bedb8b60ce05c1().ToString();
                writer.oms(format.DeleteRevision, deleteAuthor, extended);
            }
        }

        // Everything from here down is written in a fixed order. Reordering these calls changes
        // the output order, whatever order the keys are stored in.
        writer.omu(WelriTec.Collections.ColumnCollection.b("", stringKey), styleId);

        if (extended)
        {
            writer.omv(WelriTec.Collections.ColumnCollection.b("", stringKey), flag760);
            // The extended font group has nine name/value pairs. The theme fonts are not in key
            // order: 530, 550 and 540 precede font 270, and 560 follows it.
            writer.omt(WelriTec.Collections.ColumnCollection.b("", stringKey), new object[]
            {
                WelriTec.Collections.ColumnCollection.b("", stringKey), font230,
                WelriTec.Collections.ColumnCollection.b("", stringKey), font235,
                WelriTec.Collections.ColumnCollection.b("", stringKey), font240,
                WelriTec.Collections.ColumnCollection.b("", stringKey), themeFont530,
                WelriTec.Collections.ColumnCollection.b("", stringKey), themeFont550,
                WelriTec.Collections.ColumnCollection.b("", stringKey), themeFont540,
                WelriTec.Collections.ColumnCollection.b("", stringKey), font270,
                WelriTec.Collections.ColumnCollection.b("", stringKey), themeFont560,
                WelriTec.Collections.ColumnCollection.b("", stringKey), fontHint
            });
        }
        else
        {
            // The non-extended font group keeps only the five non-theme pairs, because the theme
            // fonts are never collected in this flavour.
            writer.omt(WelriTec.Collections.ColumnCollection.b("", stringKey), new object[]
            {
                WelriTec.Collections.ColumnCollection.b("", stringKey), font230,
                WelriTec.Collections.ColumnCollection.b("", stringKey), font235,
                WelriTec.Collections.ColumnCollection.b("", stringKey), font240,
                WelriTec.Collections.ColumnCollection.b("", stringKey), font270,
                WelriTec.Collections.ColumnCollection.b("", stringKey), fontHint
            });
        }

        // Each toggle is passed to oms even when it is null, so any filtering of absent values
        // happens in the writer.
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle60);
        writer.oms(extended ? WelriTec.Collections.ColumnCollection.b("", stringKey) : WelriTec.Collections.ColumnCollection.b("", stringKey), toggle250);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle70);
        writer.oms(extended ? WelriTec.Collections.ColumnCollection.b("", stringKey) : WelriTec.Collections.ColumnCollection.b("", stringKey), toggle260);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle120);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle110);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle80);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle300);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle90);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle100);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle170);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle180);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle440);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle330);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle130);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle132);

        // Theme colour, tint and shade are grouped with the colour only when extended. Otherwise
        // the colour is written alone, and those theme values were never collected.
        if (extended)
        {
            writer.omt(WelriTec.Collections.ColumnCollection.b("", stringKey), new object[]
            {
                WelriTec.Collections.ColumnCollection.b("", stringKey), color,
                WelriTec.Collections.ColumnCollection.b("", stringKey), themeColor,
                WelriTec.Collections.ColumnCollection.b("", stringKey), themeTint,
                WelriTec.Collections.ColumnCollection.b("", stringKey), themeShade
            });
        }
        else
        {
            writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), color);
        }

        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), spacing);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), scale);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), kerning);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), position);
        // The font sizes are passed through writer.omt with 2f before being written, unlike
        // spacing and position, which were scaled during the scan.
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), writer.omt(size, 2f));
        writer.oms(extended ? WelriTec.Collections.ColumnCollection.b("", stringKey) : WelriTec.Collections.ColumnCollection.b("", stringKey), writer.omt(complexSize, 2f));
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), highlight);
        // Underline style and underline colour are written as one group of two name/value pairs,
        // built from keys 140 and 450.
        writer.omt(WelriTec.Collections.ColumnCollection.b("", stringKey), new object[]
        {
            WelriTec.Collections.ColumnCollection.b("", stringKey), underline,
            WelriTec.Collections.ColumnCollection.b("", stringKey), underlineColor
        });
        writer.omu(WelriTec.Collections.ColumnCollection.b("", stringKey), textEffect);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), border, extended);
        // Shading is written through its own omt overload with no name argument, after the border
        // written with the extended flag.
        writer.omt(shading);
        writer.omt(WelriTec.Collections.ColumnCollection.b("", stringKey), new object[]
        {
            WelriTec.Collections.ColumnCollection.b("", stringKey), fitText,
            WelriTec.Collections.ColumnCollection.b("", stringKey), fitTextId
        });
        writer.omu(WelriTec.Collections.ColumnCollection.b("", stringKey), subSuperScript);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle265);
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle268);
        writer.omu(WelriTec.Collections.ColumnCollection.b("", stringKey), emphasis);

        // The hyphen group is written only in the non-extended flavour, matching the scan, which
        // keeps key 460 only then.
        if (!extended)
        {
            writer.omt(WelriTec.Collections.ColumnCollection.b("", stringKey), new object[]
            {
                WelriTec.Collections.ColumnCollection.b("", stringKey), hyphenValue,
                WelriTec.Collections.ColumnCollection.b("", stringKey), hyphenRule
            });
        }

        // The three languages are written as one group in the order main, far east, bidi. Only the
        // far-east attribute name depends on extended.
        writer.omt(WelriTec.Collections.ColumnCollection.b("", stringKey), new object[]
        {
            WelriTec.Collections.ColumnCollection.b("", stringKey), language,
            extended ? WelriTec.Collections.ColumnCollection.b("", stringKey) : WelriTec.Collections.ColumnCollection.b("", stringKey), languageFarEast,
            WelriTec.Collections.ColumnCollection.b("", stringKey), languageBidi
        });

        // WriteParseState reads every field of the state, so it is called only when key 780
        // supplied a non-null value.
        if (parseState != null)
        {
            WriteParseState(writer, parseState, extended);
        }

        // toggle10 comes from key 10 but is written near the end, after the languages and parse
        // state.
        writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), toggle10);

        // These last writes happen only in the non-extended flavour and complete the fixed
        // sequence for that flavour.
        if (!extended)
        {
            writer.oms(WelriTec.Collections.ColumnCollection.b("", stringKey), trailing1);
            writer.omt(WelriTec.Collections.ColumnCollection.b("", stringKey), new object[]
            {
                WelriTec.Collections.ColumnCollection.b("", stringKey), trailing2,
                WelriTec.Collections.ColumnCollection.b("", stringKey), trailing3
            });
        }

        // Returns true even when no child value was written, which happens when writing is forced
        // or the only counted keys store nothing.
        return true;
    }

    /// <summary>
    /// Writes one element whose attributes are five name/value pairs taken from the state. The
    /// element name and the names at indexes 4 and 8 depend on extended.
    /// </summary>
    private static void WriteParseState(AttributeWriter writer, ParseState state, bool extended)
    {
        int stringKey = 12;
        string elementName = extended ? WelriTec.Collections.ColumnCollection.b("", stringKey) : WelriTec.Collections.ColumnCollection.b("", stringKey);
        // The array alternates names at even indexes with values at odd indexes, the same layout
        // used for the grouped writes in WriteFormatAttributes.
        object[] attributes = new object[10];
        attributes[0] = WelriTec.Collections.ColumnCollection.b("", stringKey);
        attributes[1] = state.ehf();
        attributes[2] = WelriTec.Collections.ColumnCollection.b("", stringKey);
        attributes[3] = state.ehb();
        attributes[4] = extended ? WelriTec.Collections.ColumnCollection.b("", stringKey) : WelriTec.Collections.ColumnCollection.b("", stringKey);
        attributes[5] = state.ehe();
        attributes[6] = WelriTec.Collections.ColumnCollection.b("", stringKey);
        attributes[7] = state.ehd();
        attributes[8] = extended ? WelriTec.Collections.ColumnCollection.b("", stringKey) : WelriTec.Collections.ColumnCollection.b("", stringKey);
        // Only the last value is converted to text by a mapping helper. The other four are passed
        // as returned by the state's methods.
        attributes[9] = EnumTextMappings.FormatCombineBrackets(state.ehc());
        writer.omt(elementName, attributes);
    }
}
