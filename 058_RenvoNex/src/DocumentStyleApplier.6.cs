/*
 * Routes each chunk of parsed RTF text by the current destination: table and field destinations
 * collect raw characters, color tables turn semicolons into stored values, and body text becomes
 * spaces and text after any pending character formatting is written out. Formatting changes are
 * emitted as property nodes only when Properties.IsDirty is set, and the flag is then cleared.
 * Font values are resolved lazily by ResolveFont and cached per font entry. ApplyProperty routes
 * one numeric value by TargetIndex to list properties, registers or position envelopes.
 */
using System;
using RenvoNex.Implementation.IO;
using RenvoNex.Implementation.IO.Common;
using RenvoNex.Implementation.IO.Rtf;

internal partial class DocumentStyleApplier : RtfParserBase, IDisposable
{
    /// <summary>
    /// Returns early on empty input, on skipped destinations and on groups at or below a saved
    /// depth. Otherwise it emits any pending formatting, then appends each run in order.
    /// </summary>
    private void ProcessRtfText(ByteSegment segment)
    {
        // A SavedDepth of zero means no group is being skipped; otherwise text in that group and
        // any deeper one is dropped.
        if (Properties.SavedDepth != 0 && Properties.Depth >= Properties.SavedDepth) {
            return;
        }

        switch (Properties.ResultType) {
            case RtfResultType.RTF:
                if (Properties.IsEngrave) {
                    return;
                }
                break;

            case RtfResultType.FontTable:
                HasPendingText = false;
                // Font table text is collected, at most 256 characters per call, so the font name
                // can be read when the entry closes.
                TextBuffer.AppendFrom(segment, 256);
                return;

            case RtfResultType.RealFontName:
            case RtfResultType.AltFontName:
                HasPendingText = false;
                return;

            case RtfResultType.ColorTable:
                HasPendingText = false;
                TextBuffer.Reset();

                // Fills the buffer a capacity's worth at a time until the segment is used up,
                // resetting it after each pass.
                while (TextBuffer.AppendFrom(segment, TextBuffer.Capacity())) {
                    for (int i = 0; i < TextBuffer.Length(); i++) {
                        if (TextBuffer.CharAt(i) != ';') {
                            continue;
                        }

                        // Each ';' ends one color entry: CurrentValue is stored and cleared. Once
                        // Values is full, the rest of the table is ignored.
                        if (ValueCount == Values.Length) {
                            return;
                        }

                        Values[ValueCount] = CurrentValue;
                        ValueCount++;
                        CurrentValue = 0;
                    }

                    TextBuffer.Reset();
                }
                return;

            case RtfResultType.FieldResult:
                if (IsClosed || Properties.IsEngrave) {
                    return;
                }
                break;

            case RtfResultType.FieldInstruction:
            case RtfResultType.BookmarkName:
                HasPendingText = false;
                // Field instructions and bookmark names may be long, so up to 4096 characters are
                // kept per call.
                TextBuffer.AppendFrom(segment, 4096);
                return;

            default:
                HasPendingText = false;
                return;
        }

        ByteSegment.ContextSnapshot runs = segment.GetRuns();

        if (!runs.MoveNext()) {
            return;
        }

        // Pending parser state is applied before Properties is checked, so the checks below see
        // current values.
        if (Dirty) {
            ApplyProperties();
        }

        if (Properties.IsDirty) {
            // The run built so far is closed first, so the new property nodes apply only to the
            // text that follows.
            FlushRun();

            if (Properties.Kerning != IndentLevel) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 21, new PropertyValue(LengthUnits.HalfPoints, (int)Properties.Kerning));
            }

            if (Properties.IsUnderlined) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 2, new PropertyValue(Properties.IsUnderlined));
            }

            if (Properties.IsStrikethrough) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 3, new PropertyValue(Properties.IsStrikethrough));
            }

            if (Properties.IsHidden) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 4, new PropertyValue(Properties.IsHidden));
            }

            if (Properties.IsAllCaps) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 5, new PropertyValue(Properties.IsAllCaps));
                // Capitals get two thirds of the Kerning value, e.g. 24 becomes 16 half points.
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 21, new PropertyValue(LengthUnits.HalfPoints, Properties.Kerning * 2 / 3));
            }

            if (Properties.IsSmallCaps) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 6, new PropertyValue(Properties.IsSmallCaps));
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 21, new PropertyValue(LengthUnits.HalfPoints, Properties.Kerning * 2 / 3));
            }

            if (Properties.IsOutline) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 7, new PropertyValue(Properties.IsOutline));
            }

            if (Properties.IsShadow) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 8, new PropertyValue(Properties.IsShadow));
            }

            if (Properties.IsEmboss) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 9, new PropertyValue(Properties.IsEmboss));
            }

            if (Properties.FontSize != FontCode && Properties.FontSize != -1) {
                // The font value is built on first use and then reused from FontEntries.
                if (FontEntries[Properties.FontSize].ResolvedFont.IsNull()) {
                    ResolveFont(Properties.FontSize);
                }

                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 22, FontEntries[Properties.FontSize].ResolvedFont);
            }

            if (Properties.ColorIndex != BorderColor) {
                // The index is passed as a raw unsigned value into PackedColor; no lookup in the
                // color table is made here.
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 20, new PropertyValue(new PackedColor((uint)Properties.ColorIndex)));
            }

            if (Properties.BackColorIndex != FieldCode) {
                NewPropertyNode().SetProperty(PropertyPrecedence.Default, 18, new PropertyValue(new PackedColor((uint)Properties.BackColorIndex)));
            }

            Properties.IsDirty = false;
        }

        if (HasPendingText) {
            RunInfo first = runs.Current();

            // When HasPendingText is set, it is cleared only if the first run is not a single
            // space and a second run exists. The runs are then rewound so the loop below starts at
            // the first run.
            if (first.GetRunType() != RunTextType.Space || first.GetCount() != 1) {
                if (runs.MoveNext()) {
                    HasPendingText = false;
                }

                runs.Reset();
                runs.MoveNext();
            }
        }

        do {
            RunInfo run = runs.Current();

            switch (run.GetRunType()) {
                case RunTextType.Space:
                case RunTextType.LastWhitespace:
                    AppendSpaces(run.GetCount());
                    break;

                case RunTextType.Nbsp:
                    // Inside a table, non-breaking spaces are written as plain spaces.
                    if (IsInTable) {
                        AppendSpaces(run.GetCount());
                    } else {
                        AppendNonBreakingSpaces(run.GetCount());
                    }
                    break;

                case RunTextType.Last:
                    // Text runs are copied from their buffer slice with the segment's text
                    // context. Run types not listed here add nothing.
                    AppendText(run.GetBuffer(), run.GetOffset(), run.GetLength(), segment.GetTextContext());
                    break;
            }
        } while (runs.MoveNext());
    }

    /// <summary>
    /// Picks, in order: the alternate name followed by the generic family as a combined value, then
    /// either one alone, then "serif" when neither exists. The result is stored as the entry's
    /// ResolvedFont.
    /// </summary>
    private void ResolveFont(short fontIndex)
    {
        string family = FontNames[(int)FontNameMap.GetGenericFamily(fontIndex)];
        string alternateName = FontEntries[fontIndex].AlternateName;
        PropertyValue value;

        if (alternateName != null && family != null) {
            BufferSlot slot;
            PropertyValue alternate = BuildValue(false, alternateName);
            PropertyValue generic = BuildValue(false, family);
            // The combined value is filled through the slot, alternate first, and SaveState is
            // called before the result is read.
            FontBuilderResult result = BuildValue(false, out slot);
            slot.Put(alternate);
            slot.Put(generic);
            slot.SaveState();
            value = result.ToValue();
        } else if (alternateName != null) {
            value = BuildValue(false, alternateName);
        } else if (family != null) {
            value = BuildValue(false, family);
        } else {
            value = BuildValue(false, "serif");
        }

        FontEntries[fontIndex].ResolvedFont = value;
    }

    private void ApplyProperty(int value)
    {
        // TargetIndex chooses the target: 0 to 3 set a list property, 4 to 9 write a register on
        // WorkingNode, and 10 to 13 set a position on an envelope. Any other index does nothing.
        switch (TargetIndex) {
            case 0:
            case 1:
            case 2:
            case 3:
                Properties.SetListProperty(TargetIndex, value);
                return;

            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                if (WorkingNode != null) {
                    WorkingNode.WriteRegister(TargetIndex, value);
                }
                return;

            case 10:
            case 11:
            case 12:
            case 13:
                // The value is written only when a node exists and TryGrow succeeds; with no
                // WorkingNode it is dropped.
                if (WorkingNode != null && WorkingNode.TryGrow()) {
                    WorkingNode.Envelopes[WorkingNode.Count].SetPositionValue(TargetIndex, value);
                }
                return;
        }
    }
}
