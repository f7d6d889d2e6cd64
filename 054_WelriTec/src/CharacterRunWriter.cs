/// <summary>
/// Writes a character format's properties as attributes through the element's AttributeSink, with
/// the element's enabled flag choosing which keys count, how values are converted and which
/// attribute groups are written. WriteRunAttributes and WriteRunSequence are the entry points, and
/// both pass the real work to WriteProperties. WriteProperties scans the format's key/value pairs
/// into local slots and counts how many will produce output. It opens the element only when
/// something counts or writing is forced, then leaves the element open. The callers write the
/// closing element only when WriteProperties returns true, and the revision path nests a previous
/// format inside a revision block.
/// </summary>
internal class CharacterRunWriter
{
    /// <summary>
    /// Private constructor so the class cannot be instantiated; every member is static.
    /// </summary>
    private CharacterRunWriter()
    {
    }

    /// <summary>
    /// Returns true when property output was written and an element closed. Without a revision it
    /// returns false and writes nothing if the format has no countable properties.
    /// </summary>
    internal static bool WriteRunAttributes(WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.IRunAttrSource source, bool writeOuterElement, IDocumentElement element)
    {
        AttributeSink writer = element.GetWriter();
        // The revision path needs both a FormatRevision object and IsChangedFormat; either alone
        // falls through to the plain path.
        if (format.FormatRevision != null && format.IsChangedFormat)
        {
            // forceWrite is true so the element is opened even when the current format has nothing
            // countable, because the revision block below has to sit inside it. The return value
            // is ignored for that reason.
            WriteProperties(format, source, true, writeOuterElement, true, element, false);
            writer.BeginRevision(format.FormatRevision, WelriTec.BookmarkStart.b("", 13), element.GetRevisionId());
            // The previous format is cast with as, so a revision whose previous format is not a
            // CharacterFormat gives null; WriteProperties then returns false and no inner end
            // element is written. isRevisionFormat suppresses insert and delete marks, and
            // writeOuterElement false means only one element is opened, which the single
            // WriteEndElement closes.
            if (WriteProperties(format.FormatRevision.GetPreviousFormat() as WelriTec.Formatting.CharacterFormat, source, true, false, false, element, true))
            {
                writer.WriteEndElement(WelriTec.BookmarkStart.b("", 13));
            }

            // The revision is ended before the outer element is closed, so the revision block
            // stays nested inside it.
            writer.EndRevision();
            writer.WriteEndElement(WelriTec.BookmarkStart.b("", 13));
            // This branch reports success even when the current format contributed no properties,
            // since the element was forced open.
            return true;
        }

        // Returns false when the format is null or nothing counted, and in that case no end
        // element is written.
        if (!WriteProperties(format, source, true, writeOuterElement, false, element, false))
        {
            return false;
        }

        // Closes an element after WriteProperties has returned true, which means it opened one.
        writer.WriteEndElement(WelriTec.BookmarkStart.b("", 13));
        return true;
    }

    /// <summary>
    /// Writes properties without an outer element and without forcing. A format with no countable
    /// keys, or a null format, produces no output at all, not even an empty element.
    /// </summary>
    internal static void WriteRunSequence(WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.IRunAttrSource source, IDocumentElement element)
    {
        if (WriteProperties(format, source, false, false, false, element, false))
        {
            element.GetWriter().WriteEndElement(WelriTec.BookmarkStart.b("", 3));
        }
    }

    /// <summary>
    /// Collects the format's values, decides whether anything is worth writing, then opens the
    /// start element(s) and writes every collected attribute in a fixed sequence. It returns false,
    /// having written nothing, for a null format or when count is zero and forceWrite is false.
    /// When it returns true, the caller must write the end element.
    /// </summary>
    private static bool WriteProperties(WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.IRunAttrSource source, bool isRun, bool writeOuterElement, bool forceWrite, IDocumentElement element, bool isRevisionFormat)
    {
        if (format == null)
        {
            return false;
        }

        // enabled selects between two output modes: it changes which keys count, how colors,
        // underline and similar values are converted, and which attribute groups are written.
        bool enabled = element.IsEnabled();
        // count starts at zero and gains one for every entry and for a resolved character style.
        // Cases that will produce no output subtract it again, so count ends as the number of
        // entries that lead to a write.
        int count = 0;
        string styleId = null;
        string prop230 = null;
        string prop235 = null;
        string prop240 = null;
        string prop270 = null;
        string prop400 = null;
        string prop530 = null;
        string prop540 = null;
        string prop550 = null;
        string prop560 = null;
        object prop60 = null;
        object prop250 = null;
        object prop70 = null;
        object prop260 = null;
        object prop120 = null;
        object prop110 = null;
        object prop80 = null;
        object prop300 = null;
        object prop90 = null;
        object prop100 = null;
        object prop170 = null;
        object prop180 = null;
        object prop440 = null;
        object prop330 = null;
        object prop130 = null;
        object prop132 = null;
        object prop160 = null;
        object prop500 = null;
        object prop510 = null;
        object prop520 = null;
        object prop150 = null;
        object prop290 = null;
        object prop220 = null;
        object prop200 = null;
        object prop190 = null;
        object prop350 = null;
        object prop20 = null;
        string prop140 = null;
        string prop450 = null;
        string prop310 = null;
        WelriTec.Formatting.Border prop360 = null;
        TabInfo prop370 = null;
        string extraText1 = null;
        string extraText2 = null;
        string prop210 = null;
        object prop265 = null;
        object prop268 = null;
        string prop770 = null;
        string extraText3 = null;
        string prop460 = null;
        string prop380 = null;
        string prop390 = null;
        string prop340 = null;
        CharacterFlags prop780 = null;
        object prop10 = null;
        object extraValue = null;
        string extraText4 = null;
        string extraText5 = null;
        bool prop760 = false;

        // Entries are visited by index, and each one is counted before its key is examined; cases
        // that cannot produce output undo that increment.
        for (int index = 0; index < format.Count; index++)
        {
            int key = format.GetKeyAt(index);
            object value = format.GetValueAt(index);
            count++;
            switch (key)
            {
                case 10:
                    prop10 = format.GetValueByKey((short)key);
                    break;
                case 20:
                    // The Color is turned into attribute text by the converter, which also
                    // receives the enabled mode.
                    prop20 = AttributeConverter.ToAttributeValue((System.Drawing.Color)value, enabled);
                    break;
                case 60:
                    prop60 = format.GetValueByKey((short)key);
                    break;
                case 70:
                    prop70 = format.GetValueByKey((short)key);
                    break;
                case 80:
                    prop80 = format.GetValueByKey((short)key);
                    break;
                case 90:
                    prop90 = format.GetValueByKey((short)key);
                    break;
                case 100:
                    prop100 = format.GetValueByKey((short)key);
                    break;
                case 110:
                    prop110 = format.GetValueByKey((short)key);
                    break;
                case 120:
                    prop120 = format.GetValueByKey((short)key);
                    break;
                case 130:
                    prop130 = format.GetValueByKey((short)key);
                    break;
                case 132:
                    prop132 = format.GetValueByKey((short)key);
                    break;
                case 140:
                    prop140 = AttributeConverter.ToAttributeValue((WelriTec.Documents.UnderlineStyle)value, enabled);
                    break;
                case 150:
                    // A value of 0 leaves prop150 null, so nothing is written for it, yet the
                    // entry still counts toward opening the element. For example, 1.5f becomes
                    // (int)30f = 30, and 0.04f gives 0.8, which truncates to 0.
                    if ((float)value != 0f)
                    {
                        prop150 = (object)(int)((float)value * 20f);
                    }
                    break;
                case 160:
                    prop160 = value;
                    break;
                case 170:
                    prop170 = format.GetValueByKey((short)key);
                    break;
                case 180:
                    prop180 = format.GetValueByKey((short)key);
                    break;
                case 190:
                    prop190 = value;
                    break;
                case 200:
                    // Stored already doubled: 11.5f becomes 23f. Keys 190 and 350 are instead
                    // doubled at write time through writer.Scale.
                    prop200 = (object)((float)value * 2f);
                    break;
                case 210:
                    prop210 = AttributeConverter.ToAttributeValue((WelriTec.Documents.SubSuperScript)value);
                    break;
                case 220:
                    prop220 = (object)((float)value * 2f);
                    break;
                case 230:
                    prop230 = (string)value;
                    break;
                case 235:
                    prop235 = (string)value;
                    break;
                case 240:
                    prop240 = (string)value;
                    break;
                case 250:
                    prop250 = format.GetValueByKey((short)key);
                    break;
                case 260:
                    prop260 = format.GetValueByKey((short)key);
                    break;
                case 265:
                    prop265 = format.GetValueByKey((short)key);
                    break;
                case 268:
                    prop268 = format.GetValueByKey((short)key);
                    break;
                case 270:
                    prop270 = (string)value;
                    break;
                case 290:
                    prop290 = value;
                    break;
                case 300:
                    prop300 = format.GetValueByKey((short)key);
                    break;
                case 310:
                    prop310 = AttributeConverter.ToAttributeValue((WelriTec.TextEffect)value, enabled);
                    break;
                case 330:
                    prop330 = format.GetValueByKey((short)key);
                    break;
                case 340:
                    // The short is widened to int before conversion. If the converter returns no
                    // text, the entry is uncounted, so a value that converts to nothing cannot by
                    // itself cause the element to be opened.
                    prop340 = AttributeConverter.ToAttributeValue((int)(short)value, enabled);
                    if (!SupportUtils.HasText(prop340))
                    {
                        count--;
                    }
                    break;
                case 350:
                    prop350 = value;
                    break;
                case 360:
                    prop360 = (WelriTec.Formatting.Border)value;
                    break;
                case 370:
                    prop370 = (TabInfo)value;
                    break;
                case 380:
                    prop380 = AttributeConverter.ToAttributeValue((int)(short)value, enabled);
                    if (!SupportUtils.HasText(prop380))
                    {
                        count--;
                    }
                    break;
                case 390:
                    prop390 = AttributeConverter.ToAttributeValue((int)(short)value, enabled);
                    if (!SupportUtils.HasText(prop390))
                    {
                        count--;
                    }
                    break;
                case 400:
                    // Enum.ToObject turns the stored underlying integer into an Alignment3 before
                    // conversion, so the raw value does not need to be boxed as that enum.
                    prop400 = AttributeConverter.ToAttributeValue((Alignment3)System.Enum.ToObject(typeof(Alignment3), value), enabled);
                    break;
                case 440:
                    prop440 = format.GetValueByKey((short)key);
                    break;
                case 450:
                    // The color is written as hex text through ByteReader2 rather than through
                    // AttributeConverter, so the enabled mode does not affect it.
                    prop450 = ByteReader2.ColorToHex((System.Drawing.Color)value);
                    break;
                case 460:
                    // Key 460 is only kept in the disabled mode; when enabled, it is uncounted and
                    // dropped.
                    if (enabled)
                    {
                        count--;
                    }
                    else
                    {
                        prop460 = AttributeConverter.ToAttributeValue((RecordKind)value);
                    }
                    break;
                case 500:
                    // Keys 500 through 560 are the opposite of 460: they are kept only in the
                    // enabled mode and uncounted otherwise, matching the enabled-only groups
                    // written below.
                    if (enabled)
                    {
                        prop500 = value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 510:
                    if (enabled)
                    {
                        prop510 = value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 520:
                    if (enabled)
                    {
                        prop520 = value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 521:
                case 522:
                case 523:
                    if (enabled)
                    {
                        _ = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 530:
                    if (enabled)
                    {
                        prop530 = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 540:
                    if (enabled)
                    {
                        prop540 = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 550:
                    if (enabled)
                    {
                        prop550 = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 560:
                    if (enabled)
                    {
                        prop560 = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 760:
                    // Only the presence of key 760 matters; its stored value is never read.
                    prop760 = true;
                    break;
                case 770:
                    prop770 = AttributeConverter.ToAttributeValue((RowKind)value, enabled);
                    break;
                case 780:
                    prop780 = (CharacterFlags)value;
                    break;
                // Key 10010 is counted, so it can cause the element to be opened, but it stores
                // nothing to write.
                case 10010:
                    break;
                case 10012:
                case 10014:
                    // Keys 10012 and 10014 count only when writing a revision's previous format or
                    // when the source is a Paragraph, the same source test that governs the insert
                    // and delete marks written after the element opens.
                    if (!isRevisionFormat && !((object)source is WelriTec.Documents.Paragraph))
                    {
                        count--;
                    }
                    break;
                default:
                    // Unrecognized keys are uncounted and ignored.
                    count--;
                    break;
            }
        }

        // The character style name is looked up in the document's style collection. A name that
        // matches no style adds nothing to count and writes no style attribute.
        if (!string.IsNullOrEmpty(format.CharStyleName))
        {
            WelriTec.Documents.Style style = format.Document.Styles.DocStyleCollection.FindByName(format.CharStyleName);
            if (style != null)
            {
                // In enabled mode, the style's own StyleId is used. Otherwise the element maps the
                // style's StyleDocId to an id.
                styleId = enabled ? style.StyleId : element.GetStyleId(style.StyleDocId);
                count++;
            }
        }

        // forceWrite overrides an empty result. It is set only when WriteRunAttributes needs an
        // element to hold a revision block.
        if (count == 0 && !forceWrite)
        {
            return false;
        }

        AttributeSink writer = element.GetWriter();
        // The optional outer element is opened before the property element, so two start elements
        // are pending when both are written.
        if (writeOuterElement)
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", 16));
        }

        writer.WriteStartElement(WelriTec.BookmarkStart.b("", 16));

        // Insert and delete marks are written immediately after the element opens, before any
        // attribute. They are skipped for a revision's previous format and for any source other
        // than a Paragraph.
        if (!isRevisionFormat && (object)source is WelriTec.Documents.Paragraph)
        {
            if (format.HasInsertRevision)
            {
                // In enabled mode, the id comes from the element's context revision info, which
                // requires the element to be a ContextHolder; otherwise the element's revision id
                // number is turned into text.
                string insertId = enabled ? (element as ContextHolder).Context.GetRevisionInfo().GetIdText() : element.GetRevisionId().ToString();
                writer.WriteRevision(format.InsertRevision, insertId, enabled);
            }

            if (format.HasDeleteRevision)
            {
                string deleteId = enabled ? (element as ContextHolder).Context.GetRevisionInfo().GetIdText() : element.GetRevisionId().ToString();
                writer.WriteRevision(format.DeleteRevision, deleteId, enabled);
            }
        }

        writer.WriteOptionalAttribute(WelriTec.BookmarkStart.b("", 16), styleId);
        // Enabled mode writes the 760 flag and nine text values, including the enabled-only 530 to
        // 560 slots; disabled mode writes only the five text values that both modes collect.
        if (enabled)
        {
            writer.WriteOptionalAttribute(WelriTec.BookmarkStart.b("", 16), prop760);
            writer.WriteAttributes(WelriTec.BookmarkStart.b("", 16), new object[]
            {
                WelriTec.BookmarkStart.b("", 16), prop230,
                WelriTec.BookmarkStart.b("", 16), prop235,
                WelriTec.BookmarkStart.b("", 16), prop240,
                WelriTec.BookmarkStart.b("", 16), prop530,
                WelriTec.BookmarkStart.b("", 16), prop550,
                WelriTec.BookmarkStart.b("", 16), prop540,
                WelriTec.BookmarkStart.b("", 16), prop270,
                WelriTec.BookmarkStart.b("", 16), prop560,
                WelriTec.BookmarkStart.b("", 16), prop400
            });
        }
        else
        {
            writer.WriteAttributes(WelriTec.BookmarkStart.b("", 16), new object[]
            {
                WelriTec.BookmarkStart.b("", 16), prop230,
                WelriTec.BookmarkStart.b("", 16), prop235,
                WelriTec.BookmarkStart.b("", 16), prop240,
                WelriTec.BookmarkStart.b("", 16), prop270,
                WelriTec.BookmarkStart.b("", 16), prop400
            });
        }

        // From here on, attributes follow a fixed sequence, so the output order is the same
        // whatever order the keys had in the format.
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop60);
        writer.WriteAttribute(enabled ? WelriTec.BookmarkStart.b("", 16) : WelriTec.BookmarkStart.b("", 16), prop250);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop70);
        writer.WriteAttribute(enabled ? WelriTec.BookmarkStart.b("", 16) : WelriTec.BookmarkStart.b("", 16), prop260);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop120);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop110);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop80);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop300);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop90);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop100);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop170);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop180);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop440);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop330);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop130);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop132);
        // 500, 510 and 520 are only ever set in enabled mode, so they are grouped with 160 there,
        // and 160 is written alone otherwise.
        if (enabled)
        {
            writer.WriteAttributes(WelriTec.BookmarkStart.b("", 16), new object[]
            {
                WelriTec.BookmarkStart.b("", 16), prop160,
                WelriTec.BookmarkStart.b("", 16), prop500,
                WelriTec.BookmarkStart.b("", 16), prop510,
                WelriTec.BookmarkStart.b("", 16), prop520
            });
        }
        else
        {
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop160);
        }

        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop150);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop290);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop220);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop200);
        // 190 and 350 hold the raw stored values and are passed through writer.Scale with a factor
        // of 2 as they are written.
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), writer.Scale(prop190, 2f));
        writer.WriteAttribute(enabled ? WelriTec.BookmarkStart.b("", 16) : WelriTec.BookmarkStart.b("", 16), writer.Scale(prop350, 2f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop20);
        writer.WriteAttributes(WelriTec.BookmarkStart.b("", 16), new object[]
        {
            WelriTec.BookmarkStart.b("", 16), prop140,
            WelriTec.BookmarkStart.b("", 16), prop450
        });
        writer.WriteOptionalAttribute(WelriTec.BookmarkStart.b("", 16), prop310);
        // The border and the tab information are written through their own writer methods rather
        // than as plain attributes; the border call also receives the enabled mode.
        writer.WriteBorder(WelriTec.BookmarkStart.b("", 16), prop360, enabled);
        writer.WriteTabInfo(prop370);
        writer.WriteAttributes(WelriTec.BookmarkStart.b("", 16), new object[]
        {
            WelriTec.BookmarkStart.b("", 16), extraText1,
            WelriTec.BookmarkStart.b("", 16), extraText2
        });
        writer.WriteOptionalAttribute(WelriTec.BookmarkStart.b("", 16), prop210);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop265);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop268);
        writer.WriteOptionalAttribute(WelriTec.BookmarkStart.b("", 16), prop770);
        // This group is written only in disabled mode, which is also the only mode in which
        // prop460 can have been set.
        if (!enabled)
        {
            writer.WriteAttributes(WelriTec.BookmarkStart.b("", 16), new object[]
            {
                WelriTec.BookmarkStart.b("", 16), extraText3,
                WelriTec.BookmarkStart.b("", 16), prop460
            });
        }

        writer.WriteAttributes(WelriTec.BookmarkStart.b("", 16), new object[]
        {
            WelriTec.BookmarkStart.b("", 16), prop380,
            enabled ? WelriTec.BookmarkStart.b("", 16) : WelriTec.BookmarkStart.b("", 16), prop390,
            WelriTec.BookmarkStart.b("", 16), prop340
        });
        // Flags are written only when key 780 was present in the format.
        if (prop780 != null)
        {
            WriteFlags(writer, prop780, enabled);
        }

        // Key 10 is written last among the shared attributes, after the flags.
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), prop10);
        if (!enabled)
        {
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", 16), extraValue);
            writer.WriteAttributes(WelriTec.BookmarkStart.b("", 16), new object[]
            {
                WelriTec.BookmarkStart.b("", 16), extraText4,
                WelriTec.BookmarkStart.b("", 16), extraText5
            });
        }

        // The element(s) remain open; the caller writes the end element.
        return true;
    }

    /// <summary>
    /// Writes the four values of a CharacterFlags object plus its converted kind as one attribute
    /// group. The enabled mode chooses the group name and some of the attribute names.
    /// </summary>
    private static void WriteFlags(AttributeSink writer, CharacterFlags flags, bool enabled)
    {
        string name = enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
        // The array alternates names and values, so ten slots hold five name/value pairs; even
        // indexes are names and odd indexes are values.
        object[] values = new object[10];
        values[0] = WelriTec.BookmarkStart.b("", 2);
        values[1] = flags.GetFirstValue();
        values[2] = WelriTec.BookmarkStart.b("", 2);
        values[3] = flags.GetSecondValue();
        values[4] = enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
        values[5] = flags.GetThirdValue();
        values[6] = WelriTec.BookmarkStart.b("", 2);
        values[7] = flags.GetFourthValue();
        values[8] = enabled ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
        // The kind is the only value passed through AttributeConverter; the other four are stored
        // as returned by the flags object.
        values[9] = AttributeConverter.ToAttributeValue(flags.GetKind());
        writer.WriteAttributes(name, values);
    }
}
