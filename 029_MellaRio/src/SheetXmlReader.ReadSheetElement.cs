/*
 * Copies the attributes of one XML element onto the shared Context object, and a second method
 * reads the attributes of another element into the same Context. ReadSheetElement first sets
 * several defaults. It then walks the attributes and looks up each local name in a static table
 * that maps names to indexes, built once. A switch on that index sets a Context property or calls
 * a setter, and names missing from the table are ignored. ReadSheetOffsets compares names directly
 * and stores a parsed range plus anchor values measured from that range's start. ReadSheetElement
 * does not move past its element, while ReadSheetOffsets always skips past its element.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Reads attributes only and never child content. A later reader call must move on from the
    /// element.
    /// </summary>
    private void ReadSheetElement(XmlTextReader reader)
    {
        int seed = 8;
        // An empty element returns here before the defaults below are applied and before the check
        // on optionSeen at the end, so Context keeps whatever values it already had.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // These defaults hold when an attribute is missing. Each one can be overridden by its
        // attribute below, so they must be set before the attribute loop.
        Context.AllowEdit = true;
        Context.SetCollapsed(false);
        Context.SetBordered(true);
        // Records whether the attribute handled by case 9 appeared at all. When it is missing, the
        // end of the method clears the option, and when it is present, the option is set only on a
        // matching value.
        bool optionSeen = false;
        Context.AllowSort = true;
        // Level2 defaults to 1 and is replaced only by case 26.
        Context.Level2 = 1;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // A null local name is skipped before the table lookup.
                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }
                // The table is filled on the first attribute read by any call and then reused
                // while the static field stays set. Dictionary.Add throws ArgumentException if two
                // keys come out equal, so the 44 entries must be distinct.
                if (LookupTables.LookupTable022 == null)
                {
                    // The capacity of 44 matches the entries added, which are indexes 0 through
                    // 43. Each index must line up with its case in the switch below.
                    Dictionary<string, int> table = new Dictionary<string, int>(44);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 0);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 1);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 2);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 3);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 4);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 5);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 6);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 7);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 8);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 9);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 10);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 11);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 12);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 13);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 14);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 15);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 16);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 17);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 18);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 19);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 20);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 21);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 22);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 23);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 24);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 25);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 26);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 27);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 28);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 29);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 30);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 31);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 32);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 33);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 34);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 35);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 36);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 37);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 38);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 39);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 40);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 41);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 42);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), 43);
                    // The table is published only after all entries are added, so a non-null field
                    // always holds the full set of 44.
                    LookupTables.LookupTable022 = table;
                }

                int index;
                // Lookup is by exact, case-sensitive string match on the local name, so a
                // namespace prefix does not affect it. A name that is not in the table is ignored,
                // with no error.
                if (!LookupTables.LookupTable022.TryGetValue(name, out index))
                {
                    continue;
                }

                // Cases fall into groups. Some store the raw text, such as 0, 16, 18, 19, 27 and
                // 35. Some parse an integer, such as 1, 24, 25, 26 and 31. Some only ever change a
                // value in one direction on an exact text match, such as 2 to 8, 12, 15, 17, 21 to
                // 23 and 29. Others set a flag both ways from a comparison, such as 10, 11, 13,
                // 14, 32 and 34, or from IsBooleanText, such as 36 to 43.
                switch (index)
                {
                    case 0:
                        Context.CacheFields.Caption = reader.Value;
                        break;
                    case 1:
                        // EnumTextConverter2.ParseInt turns the text into an integer, and the
                        // result goes straight into Context.Slot.
                        int slot = EnumTextConverter2.ParseInt(reader.Value);
                        Context.Slot = slot;
                        break;
                    case 2:
                        // This is a one-way switch. A matching value sets HasErrors, but any other
                        // value leaves it as it was, so a value stored before this call is never
                        // cleared here.
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.HasErrors = true;
                        }
                        break;
                    case 3:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.SetCollapsed(true);
                        }
                        break;
                    case 4:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.ApplyFilter(true);
                        }
                        break;
                    case 5:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.SetOptionTwo(false);
                        }
                        break;
                    case 6:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.SetOptionOne(false);
                        }
                        break;
                    case 7:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.SetFlag128(true);
                        }
                        break;
                    case 8:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.Flag = XLSXVisibility.Hidden;
                        }
                        break;
                    case 9:
                        // The flag is set as soon as the attribute is present, whatever its value.
                        // For example, a present attribute whose value does not match calls
                        // neither SetOption8(true) nor, at the end, SetOption8(false).
                        optionSeen = true;
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.SetOption8(true);
                        }
                        break;
                    case 10:
                        // Unlike the one-way cases, this setter always runs. It receives true on
                        // an exact match and false for any other text, including an empty value.
                        Context.SetFlag8(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
                        break;
                    case 11:
                        Context.SetFlag2(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
                        break;
                    case 12:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.SetGrouped(false);
                        }
                        break;
                    case 13:
                        Context.SetExpandedState(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
                        break;
                    case 14:
                        Context.SetFlag64(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
                        break;
                    case 15:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.AllowEdit = false;
                        }
                        break;
                    case 16:
                        Context.SetDescription(reader.Value);
                        break;
                    case 17:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.SetFlag32(true);
                        }
                        break;
                    case 18:
                        Context.SetLabel(reader.Value);
                        break;
                    case 19:
                        Context.CacheFields.Label = reader.Value;
                        break;
                    // When CellStyles is null, the attribute value is dropped and no object is
                    // created to hold it.
                    case 20:
                        if (Context.CellStyles != null)
                        {
                            Context.CellStyles.Name = reader.Value;
                        }
                        break;
                    case 21:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.IsDirty = true;
                        }
                        break;
                    case 22:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.IsEnabled = true;
                        }
                        break;
                    case 23:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.SetFlag16(true);
                        }
                        break;
                    case 24:
                        // IsHidden becomes true whenever this attribute is present, even if the
                        // number that follows parses to zero.
                        Context.IsHidden = true;
                        Context.Level = EnumTextConverter2.ParseInt(reader.Value);
                        break;
                    case 25:
                        // In the same way, IsMerged is set by the attribute's presence alone, and
                        // MinIndex takes the parsed number.
                        Context.IsMerged = true;
                        Context.MinIndex = EnumTextConverter2.ParseInt(reader.Value);
                        break;
                    case 26:
                        Context.Level2 = EnumTextConverter2.ParseInt(reader.Value);
                        break;
                    case 27:
                        Context.PendingName = reader.Value;
                        break;
                    case 28:
                        Context.SetHyperlink(reader.Value);
                        break;
                    case 29:
                        if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                        {
                            Context.AllowSort = false;
                        }
                        break;
                    case 30:
                        // The text is parsed as an integer first, then mapped to a border line
                        // style by EnumTextConverter2.ToBorderLineStyle before ApplyKind receives
                        // it.
                        Context.ApplyKind(EnumTextConverter2.ToBorderLineStyle(EnumTextConverter2.ParseInt(reader.Value)));
                        break;
                    case 31:
                        Context.Level3 = EnumTextConverter2.ParseInt(reader.Value);
                        break;
                    case 32:
                        // The comparison is inverted here. SetBordered(false) happens only on an
                        // exact match, and any other value keeps the bordered state, which matches
                        // the default of true set above.
                        Context.SetBordered(reader.Value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
                        break;
                    case 33:
                        Context.SetFlag1(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
                        break;
                    case 34:
                        Context.SetFlag4(reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
                        break;
                    case 35:
                        Context.Status = reader.Value;
                        break;
                    case 36:
                        // Cases 36 through 43 use EnumTextConverter2.IsBooleanText rather than a
                        // fixed string, so each of these flags is set both ways from the value's
                        // text.
                        Context.SetSelected(EnumTextConverter2.IsBooleanText(reader.Value));
                        break;
                    case 37:
                        Context.SetEnabled(EnumTextConverter2.IsBooleanText(reader.Value));
                        break;
                    case 38:
                        Context.SetPrintable(EnumTextConverter2.IsBooleanText(reader.Value));
                        break;
                    case 39:
                        Context.SetDirty(EnumTextConverter2.IsBooleanText(reader.Value));
                        break;
                    case 40:
                        Context.SetVisible(EnumTextConverter2.IsBooleanText(reader.Value));
                        break;
                    case 41:
                        Context.SetRotated(EnumTextConverter2.IsBooleanText(reader.Value));
                        break;
                    case 42:
                        Context.AllowCalc = EnumTextConverter2.IsBooleanText(reader.Value);
                        break;
                    case 43:
                        Context.AllowPrint = EnumTextConverter2.IsBooleanText(reader.Value);
                        break;
                }
            }
            // Returns the reader from the last attribute to the element node, so the caller's next
            // read starts from the element rather than from an attribute.
            reader.MoveToElement();
        }

        // The default for this option is applied only after the loop, because only then is it
        // known whether the attribute appeared. An element with no attributes also gets
        // SetOption8(false) here.
        if (!optionSeen)
        {
            Context.SetOption8(false);
        }
    }

    /// <summary>
    /// Reads a range and three anchor values from one element's attributes, then skips the element.
    /// Anchors are stored as absolute positions by adding the range's first coordinates to each
    /// anchor's parsed offset.
    /// </summary>
    private void ReadSheetOffsets(XmlTextReader reader)
    {
        int seed = 1;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }
                // Names are compared directly, with no table, and the first matching branch wins
                // for each attribute. Attributes that match no branch are ignored.
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                {
                    // The range fields go to Context by position: FirstX becomes BaseIndex, FirstY
                    // becomes BaseColumn, LastX becomes FirstRow, and LastY becomes ColumnSpan.
                    RangeBounds bounds = EnumTextConverter2.ParseRange(reader.Value);
                    Context.BaseIndex = bounds.FirstX;
                    Context.BaseColumn = bounds.FirstY;
                    Context.FirstRow = bounds.LastX;
                    Context.ColumnSpan = bounds.LastY;
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                {
                    // The anchor is relative to BaseIndex, so attribute order matters. For
                    // example, if the range gives FirstX = 3 and this value is "5", AnchorLeft
                    // becomes 8. If this attribute comes before the range, the old BaseIndex is
                    // used instead.
                    Context.AnchorLeft = EnumTextConverter2.ParseInt(reader.Value) + Context.BaseIndex;
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                {
                    Context.AnchorRight = EnumTextConverter2.ParseInt(reader.Value) + Context.BaseIndex;
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed))
                {
                    // This anchor is offset by BaseColumn, the range's FirstY, not by BaseIndex as
                    // in the two branches above.
                    Context.AnchorBottom = EnumTextConverter2.ParseInt(reader.Value) + Context.BaseColumn;
                }
            }
            // Moves back from the last attribute to the element, so that the Skip below acts on
            // the element itself.
            reader.MoveToElement();
        }
        // Runs whether or not the element has attributes. It moves the reader past the element and
        // any children, so a caller must not expect to read content inside it.
        reader.Skip();
    }
}
