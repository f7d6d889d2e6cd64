/*
 * Serializes a run's character formatting through the ContentWriter held by a DocumentSession.
 * WriteRunFormat and WriteRunEnd are the entry points, and both hand the work to
 * WriteRunProperties. That method scans the format's key/value entries into local slots, counts
 * how many can be written in the current mode and looks up the character style. If anything
 * counts, or output is forced, it opens the property element and writes the slots in a fixed
 * order. The session's IsExtendedFormat flag decides which entries count and which groups are
 * written, and WriteRunProperties writes no end element, so each entry point closes it after a
 * true result.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

class RunFormatWriter
{
    /// <summary>
    /// The class has only static members, and the private constructor keeps it from being
    /// instantiated.
    /// </summary>
    private RunFormatWriter()
    {
    }

    /// <summary>
    /// Returns true whenever it wrote a property element and false only on the plain path when no
    /// entry counts; openOuter is passed to the first WriteRunProperties call only, so the
    /// revision's element never gets an outer wrapper.
    /// </summary>
    internal static bool WriteRunFormat(CharacterFormat format, IRunAttrSource source, bool openOuter,
                DocumentSession session)
    {
        ContentWriter writer = session.GetWriter();
        int key = 15;

        // A changed format with a recorded revision writes the current properties, then a field
        // for the revision, then the revision's own properties nested inside, and closes with a
        // single end element.
        if (format.FormatRevision != null && format.IsChangedFormat)
        {
            // forceWrite is true here, so the element opens even when the current format has no
            // writable entry, which keeps the nesting in place for the revision that follows.
            WriteRunProperties(format, source, true, openOuter, true, session, false);
            // Each revision field takes a fresh number from session.NextId, so two changed runs
            // never share an id.
            writer.WriteUnsupportedField(format.FormatRevision,
              BookmarkStart.b("", key),
              session.NextId());

            // The "as" cast yields null when the revision format is not a CharacterFormat;
            // WriteRunProperties then returns false at its null check and no inner end element is
            // written. isRevision true skips the paragraph insert/delete ids and keeps keys
            // 10012/10014 counted.
            if (WriteRunProperties(format.FormatRevision.GetFormat() as CharacterFormat, source, true, false, false,
                session, true))
            {
                writer.WriteEndElement(BookmarkStart.b("", key));
            }

            // Reset comes after the nested revision output and before the end element of the
            // forced outer write, and this order is kept as shown.
            writer.Reset();
            writer.WriteEndElement(BookmarkStart.b("", key));
            return true;
        }

        // Plain path: it is not forced, so a format with nothing to write produces no output and
        // the caller gets false.
        if (!WriteRunProperties(format, source, true, openOuter, false, session, false))
        {
            return false;
        }

        writer.WriteEndElement(BookmarkStart.b("", key));
        return true;
    }

    /// <summary>
    /// Writes the run's properties without an outer element or forcing, and ends the element only
    /// when something was actually opened, so an empty format emits nothing.
    /// </summary>
    internal static void WriteRunEnd(CharacterFormat format,
            IRunAttrSource source, DocumentSession session)
    {
        int key = 4;

        if (WriteRunProperties(format, source, false, false, false, session, false))
        {
            session.GetWriter().WriteEndElement(BookmarkStart.b("", key));
        }
    }

    /// <summary>
    /// Collects values in one pass over the format, then writes them in a fixed order that does not
    /// depend on the order of the entries. Returns false when the format is null, or when nothing
    /// counts and forceWrite is false, and it writes no end element.
    /// </summary>
    private static bool WriteRunProperties(CharacterFormat format,
      IRunAttrSource source, bool inRun, bool openOuter, bool forceWrite,
      DocumentSession session, bool isRevision)
    {
        if (format == null)
        {
            return false;
        }

        bool extended = session.IsExtendedFormat();
        // count starts as the number of entries scanned and is lowered for each entry that will
        // not be written, so zero means the element would be empty.
        int count = 0;
        int key = 0;

        string
          styleId = null,
          font230 = null,
          font235 = null,
          font240 = null,
          font270 = null,
          font530 = null,
          font540 = null,
          font550 = null,
          font560 = null,
          category = null;

        object
          toggle10 = null,
          toggle60 = null,
          toggle70 = null,
          toggle80 = null,
          toggle90 = null,
          toggle100 = null,
          toggle110 = null,
          toggle120 = null,
          toggle130 = null,
          toggle132 = null,
          toggle170 = null,
          toggle180 = null,
          toggle250 = null,
          toggle260 = null,
          toggle265 = null,
          toggle268 = null,
          toggle300 = null,
          toggle330 = null,
          toggle440 = null;

        object
          value150 = null,
          value160 = null,
          value190 = null,
          value200 = null,
          value220 = null,
          value290 = null,
          value350 = null,
          value500 = null,
          value510 = null,
          value520 = null;

        string
          color = null,
          underline = null,
          underlineColor = null,
          effect = null,
          subSuperScript = null,
          alignment = null,
          spacingRule = null,
          value340 = null,
          value380 = null,
          value390 = null;

        Border border = null;
        ShadingInfo shading = null;
        BorderFlags borderFlags = null;
        bool flag760 = false;

        // When a key appears twice, the later entry overwrites the slot but both add to count.
        for (int i = 0; i < format.Count; i++)
        {
            int id = format.GetKeyAt(i);
            object value = format.GetValueAt(i);
            count++;

            switch (id)
            {
                case 10:
                    // Toggle keys are read through format.GetToggle by id rather than from the raw
                    // value.
                    toggle10 = format.GetToggle((short)id);
                    break;
                case 20:
                    // The raw value must be a boxed Color, or the unboxing cast throws
                    // InvalidCastException.
                    color = ValueConverter.ToAttributeValue((Color)value, extended);
                    break;
                case 60:
                    toggle60 = format.GetToggle((short)id);
                    break;
                case 70:
                    toggle70 = format.GetToggle((short)id);
                    break;
                case 80:
                    toggle80 = format.GetToggle((short)id);
                    break;
                case 90:
                    toggle90 = format.GetToggle((short)id);
                    break;
                case 100:
                    toggle100 = format.GetToggle((short)id);
                    break;
                case 110:
                    toggle110 = format.GetToggle((short)id);
                    break;
                case 120:
                    toggle120 = format.GetToggle((short)id);
                    break;
                case 130:
                    toggle130 = format.GetToggle((short)id);
                    break;
                case 132:
                    toggle132 = format.GetToggle((short)id);
                    break;
                case 140:
                    underline = ValueConverter.ToAttributeValue((UnderlineStyle)value, extended);
                    break;
                // A zero value is still counted but leaves the slot null, so nothing is written
                // for it. A nonzero value is scaled by 20 and truncated toward zero, so 1.5f
                // becomes 30 and 0.04f becomes 0.
                case 150:
                    if ((float)value != 0f)
                    {
                        value150 = (int)((float)value * 20f);
                    }
                    break;
                case 160:
                    value160 = value;
                    break;
                case 170:
                    toggle170 = format.GetToggle((short)id);
                    break;
                case 180:
                    toggle180 = format.GetToggle((short)id);
                    break;
                case 190:
                    value190 = value;
                    break;
                case 200:
                    // Doubled as a float without rounding, so 10.5f is stored as 21f; key 220
                    // below does the same.
                    value200 = (float)value * 2f;
                    break;
                case 210:
                    subSuperScript = ValueConverter.ToAttributeValue((SubSuperScript)value);
                    break;
                case 220:
                    value220 = (float)value * 2f;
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
                    toggle250 = format.GetToggle((short)id);
                    break;
                case 260:
                    toggle260 = format.GetToggle((short)id);
                    break;
                case 265:
                    toggle265 = format.GetToggle((short)id);
                    break;
                case 268:
                    toggle268 = format.GetToggle((short)id);
                    break;
                case 270:
                    font270 = (string)value;
                    break;
                case 290:
                    value290 = value;
                    break;
                case 300:
                    toggle300 = format.GetToggle((short)id);
                    break;
                case 310:
                    effect = ValueConverter.ToAttributeValue((TextEffect)value, extended);
                    break;
                case 330:
                    toggle330 = format.GetToggle((short)id);
                    break;
                case 340:
                    // The value must be a boxed short for the unboxing to succeed. An empty
                    // converted string removes the entry from count, although the string is still
                    // handed to WriteProperties later; keys 380 and 390 follow the same rule.
                    value340 = ValueConverter.ToAttributeValue((int)(short)value, extended);
                    if (!StringHelper.IsNotEmpty(value340))
                    {
                        count--;
                    }
                    break;
                case 350:
                    value350 = value;
                    break;
                case 360:
                    border = (Border)value;
                    break;
                case 370:
                    shading = (ShadingInfo)value;
                    break;
                case 380:
                    value380 = ValueConverter.ToAttributeValue((int)(short)value, extended);
                    if (!StringHelper.IsNotEmpty(value380))
                    {
                        count--;
                    }
                    break;
                case 390:
                    value390 = ValueConverter.ToAttributeValue((int)(short)value, extended);
                    if (!StringHelper.IsNotEmpty(value390))
                    {
                        count--;
                    }
                    break;
                case 400:
                    // Enum.ToObject accepts a boxed value of any integral type, so this key need
                    // not be stored as a CharCategory.
                    category = ValueConverter.ToAttributeValue(
                        (CharCategory)Enum.ToObject(typeof(CharCategory), value), extended);
                    break;
                case 440:
                    toggle440 = format.GetToggle((short)id);
                    break;
                case 450:
                    // The underline color is converted to hex by HtmlColorCodec in both modes,
                    // unlike the main color, which depends on the extended flag.
                    underlineColor = HtmlColorCodec.ColorToHex((Color)value);
                    break;
                case 460:
                    // This key is written only outside extended mode and discounted otherwise;
                    // keys 500 to 560 below follow the opposite rule.
                    if (extended)
                    {
                        count--;
                    }
                    else
                    {
                        spacingRule = ValueConverter.ToAttributeValue((SpacingRule)value);
                    }
                    break;
                case 500:
                    if (extended)
                    {
                        value500 = value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 510:
                    if (extended)
                    {
                        value510 = value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 520:
                    if (extended)
                    {
                        value520 = value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                // In extended mode these keys count toward count but keep no value, so on their
                // own they still cause an element with no content to be written.
                case 521:
                case 522:
                case 523:
                    if (!extended)
                    {
                        count--;
                    }
                    break;
                case 530:
                    if (extended)
                    {
                        font530 = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 540:
                    if (extended)
                    {
                        font540 = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 550:
                    if (extended)
                    {
                        font550 = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 560:
                    if (extended)
                    {
                        font560 = (string)value;
                    }
                    else
                    {
                        count--;
                    }
                    break;
                case 760:
                    // Only the presence of the key matters, and its value is ignored.
                    flag760 = true;
                    break;
                case 770:
                    alignment = ValueConverter.ToAttributeValue((AlignmentKind2)value, extended);
                    break;
                case 780:
                    borderFlags = (BorderFlags)value;
                    break;
                // Counted without storing anything, so this key alone can make an element with no
                // content appear.
                case 10010:
                    break;
                case 10012:
                case 10014:
                    // Counted only when writing a revision's properties or when the source is a
                    // Paragraph.
                    if (!isRevision && !(source is Paragraph))
                    {
                        count--;
                    }
                    break;
                default:
                    // Unknown keys are discounted, so formats holding only them write nothing.
                    count--;
                    break;
            }
        }

        // The character style is looked up by name. Extended mode writes the style's own StyleId,
        // and the other mode maps StyleDocId through the session; a name that is not found adds
        // nothing and is not counted.
        if (!string.IsNullOrEmpty(format.CharStyleName))
        {
            WelriTec.Documents.Style style = format.Document.Styles.DocStyleCollection.FindByName(format.CharStyleName);

            if (style != null)
            {
                styleId = extended ? style.StyleId : session.GetStyleId(style.StyleDocId);
                count++;
            }
        }

        // A found style counts as one entry, so a style with no other properties still opens the
        // element.
        if (count == 0 && !forceWrite)
        {
            return false;
        }

        ContentWriter writer = session.GetWriter();

        // When openOuter is true a second start element is written before the property element;
        // the entry points close only one element after this method.
        if (openOuter)
        {
            writer.WriteStartElement(BookmarkStart.b("", key));
        }

        writer.WriteStartElement(BookmarkStart.b("", key));

        // Insert and delete revisions get ids only for paragraph sources outside revision output.
        // Extended mode draws them from the adapter context's id source, and the other mode uses
        // the session counter as a string.
        if (!isRevision && source is Paragraph)
        {
            if (format.HasInsertRevision)
            {
                string insertId = extended
                  ? (session as DocumentAdapter).Context.GetIdSource().NextId()
                  : session.NextId().ToString();
                writer.UpdateFlagSetting(format.InsertRevision, insertId, extended);
            }

            if (format.HasDeleteRevision)
            {
                string deleteId = extended
                  ? (session as DocumentAdapter).Context.GetIdSource().NextId()
                  : session.NextId().ToString();
                writer.UpdateFlagSetting(format.DeleteRevision, deleteId, extended);
            }
        }

        // From here the writes follow a fixed sequence, which sets the order of child entries in
        // the output, so moving a line changes the produced markup.
        writer.WriteNonEmptyString(BookmarkStart.b("", key), styleId);

        // Extended mode adds the flag for key 760 and the four fonts from keys 530 to 560 to the
        // font group. The other mode writes only fonts 230, 235, 240, 270 and the category,
        // matching which keys were counted above.
        if (extended)
        {
            writer.WriteTrueFlag(BookmarkStart.b("", key), flag760);
            writer.WriteProperties(BookmarkStart.b("", key), new object[]
            {
                BookmarkStart.b("", key), font230,
                BookmarkStart.b("", key), font235,
                BookmarkStart.b("", key), font240,
                BookmarkStart.b("", key), font530,
                BookmarkStart.b("", key), font550,
                BookmarkStart.b("", key), font540,
                BookmarkStart.b("", key), font270,
                BookmarkStart.b("", key), font560,
                BookmarkStart.b("", key), category
            });
        }
        else
        {
            writer.WriteProperties(BookmarkStart.b("", key), new object[]
            {
                BookmarkStart.b("", key), font230,
                BookmarkStart.b("", key), font235,
                BookmarkStart.b("", key), font240,
                BookmarkStart.b("", key), font270,
                BookmarkStart.b("", key), category
            });
        }

        // Toggles are written in an order different from their key order, so 250 follows 60 and
        // 260 follows 70.
        writer.WriteValue(BookmarkStart.b("", key), toggle60);
        writer.WriteValue(extended ? BookmarkStart.b("", key) : BookmarkStart.b("", key), toggle250);
        writer.WriteValue(BookmarkStart.b("", key), toggle70);
        writer.WriteValue(extended ? BookmarkStart.b("", key) : BookmarkStart.b("", key), toggle260);
        writer.WriteValue(BookmarkStart.b("", key), toggle120);
        writer.WriteValue(BookmarkStart.b("", key), toggle110);
        writer.WriteValue(BookmarkStart.b("", key), toggle80);
        writer.WriteValue(BookmarkStart.b("", key), toggle300);
        writer.WriteValue(BookmarkStart.b("", key), toggle90);
        writer.WriteValue(BookmarkStart.b("", key), toggle100);
        writer.WriteValue(BookmarkStart.b("", key), toggle170);
        writer.WriteValue(BookmarkStart.b("", key), toggle180);
        writer.WriteValue(BookmarkStart.b("", key), toggle440);
        writer.WriteValue(BookmarkStart.b("", key), toggle330);
        writer.WriteValue(BookmarkStart.b("", key), toggle130);
        writer.WriteValue(BookmarkStart.b("", key), toggle132);

        // In extended mode value160 is grouped with the extended-only values 500, 510 and 520,
        // while the other mode writes it on its own.
        if (extended)
        {
            writer.WriteProperties(BookmarkStart.b("", key), new object[]
            {
                BookmarkStart.b("", key), value160,
                BookmarkStart.b("", key), value500,
                BookmarkStart.b("", key), value510,
                BookmarkStart.b("", key), value520
            });
        }
        else
        {
            writer.WriteValue(BookmarkStart.b("", key), value160);
        }

        writer.WriteValue(BookmarkStart.b("", key), value150);
        writer.WriteValue(BookmarkStart.b("", key), value290);
        writer.WriteValue(BookmarkStart.b("", key), value220);
        writer.WriteValue(BookmarkStart.b("", key), value200);
        // Values from keys 190 and 350 were stored raw and are scaled here by ScaleToInt with
        // factor 2, unlike 200 and 220, which were doubled during the scan.
        writer.WriteValue(BookmarkStart.b("", key), writer.ScaleToInt(value190, 2f));
        writer.WriteValue(extended ? BookmarkStart.b("", key) : BookmarkStart.b("", key),
          writer.ScaleToInt(value350, 2f));
        writer.WriteValue(BookmarkStart.b("", key), color);
        writer.WriteProperties(BookmarkStart.b("", key), new object[]
        {
            BookmarkStart.b("", key), underline,
            BookmarkStart.b("", key), underlineColor
        });
        writer.WriteNonEmptyString(BookmarkStart.b("", key), effect);
        // Border and shading objects are passed as stored, with no conversion during the scan.
        writer.WriteBorder(BookmarkStart.b("", key), border, extended);
        writer.WriteNode(shading);
        writer.WriteProperties(BookmarkStart.b("", key), new object[]
        {
            BookmarkStart.b("", key), null,
            BookmarkStart.b("", key), null
        });
        writer.WriteNonEmptyString(BookmarkStart.b("", key), subSuperScript);
        writer.WriteValue(BookmarkStart.b("", key), toggle265);
        writer.WriteValue(BookmarkStart.b("", key), toggle268);
        writer.WriteNonEmptyString(BookmarkStart.b("", key), alignment);

        // spacingRule is set only outside extended mode, because key 460 is discounted when
        // extended.
        if (!extended)
        {
            writer.WriteProperties(BookmarkStart.b("", key), new object[]
            {
                BookmarkStart.b("", key), null,
                BookmarkStart.b("", key), spacingRule
            });
        }

        // Empty strings from keys 380, 390 and 340 still reach this call, although they were
        // already removed from count.
        writer.WriteProperties(BookmarkStart.b("", key), new object[]
        {
            BookmarkStart.b("", key), value380,
            extended ? BookmarkStart.b("", key) : BookmarkStart.b("", key), value390,
            BookmarkStart.b("", key), value340
        });

        // The border flags group is written only when key 780 was present.
        if (borderFlags != null)
        {
            WriteBorderFlags(writer, borderFlags, extended);
        }

        // toggle10 is written last among the values even though its key is the lowest.
        writer.WriteValue(BookmarkStart.b("", key), toggle10);

        if (!extended)
        {
            writer.WriteValue(BookmarkStart.b("", key), null);
            writer.WriteProperties(BookmarkStart.b("", key), new object[]
            {
                BookmarkStart.b("", key), null,
                BookmarkStart.b("", key), null
            });
        }

        return true;
    }

    /// <summary>
    /// Writes one property group built from the four values of the BorderFlags object and its kind,
    /// with the kind converted by ValueConverter. It is called only with non-null flags.
    /// </summary>
    private static void WriteBorderFlags(ContentWriter writer, BorderFlags flags, bool extended)
    {
        int key = 5;

        writer.WriteProperties(extended ? BookmarkStart.b("", key) : BookmarkStart.b("", key), new object[]
        {
            BookmarkStart.b("", key), flags.GetFirstValue(),
            BookmarkStart.b("", key), flags.GetSecondValue(),
            extended ? BookmarkStart.b("", key) : BookmarkStart.b("", key), flags.GetThirdValue(),
            BookmarkStart.b("", key), flags.GetFourthValue(),
            extended ? BookmarkStart.b("", key) : BookmarkStart.b("", key), ValueConverter.ToAttributeValue(flags.GetKind())
        });
    }
}
