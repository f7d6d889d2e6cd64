/*
 * Writes a table row's formatting, and its tracked revisions, through an AttributeSink obtained
 * from the document element. WriteRowRevisions builds one RowFormatState and then does one of two
 * things: it writes only a table-definition group, or it writes the right-to-left markers, a
 * row-definition group and a row-layout group, in that order. Each group writer ends by calling
 * WriteFormatRevision. When the row carries a changed format revision, that method wraps a fresh
 * state of the revised format in a flag and runs the matching group writer again with a null row
 * format, so revision output nests only one level deep. Attribute and group names come from
 * WelriTec.BookmarkStart.b.
 */
using System;

internal class RowRevisionWriter
{
    /// <summary>
    /// The private constructor leaves the static writer methods as the only way to use the class.
    /// </summary>
    private RowRevisionWriter()
    {
    }
    /// <summary>
    /// Passes the default RevisionMode, so WriteTableProperties never emits the right-to-left
    /// indent pair through this overload.
    /// </summary>
    internal static void WriteRowRevisions(WelriTec.Formatting.RowFormat rowFormat, bool asTableDefinition, bool isNested, IDocumentElement element)
    {
        WriteRowRevisions(rowFormat, asTableDefinition, isNested, element, default(RevisionMode));
    }
    internal static void WriteRowRevisions(WelriTec.Formatting.RowFormat rowFormat, bool asTableDefinition, bool isNested, IDocumentElement element, RevisionMode mode)
    {
        AttributeSink sink;
        RowFormatState state;
        int i = 12;
        // A null row format produces no output at all, and the sink is not even requested.
        if (rowFormat != null)
        {
            sink = element.GetAttributeSink();
            state = new RowFormatState(rowFormat, isNested, element);
            // The table-definition path returns early, so the right-to-left markers, row
            // definition and row layout are written only when asTableDefinition is false.
            if (asTableDefinition)
            {
                WriteTableDefinition(state, rowFormat, sink, isNested, element, mode, true);
                return;
            }
            // Prefix and suffix are written back to back before any group, so they come ahead of
            // the row definition in the output.
            if (state.IsRightToLeft)
            {
                sink.WriteRaw(WelriTec.BookmarkStart.b("", i), state.RightToLeftPrefix);
                sink.WriteRaw(WelriTec.BookmarkStart.b("", i), state.RightToLeftSuffix);
            }
            WriteRowDefinition(state, rowFormat, sink, isNested, element, mode, true);
            WriteRowLayout(state, rowFormat, sink, isNested, element, mode, true);
        }
    }
    /// <summary>
    /// Accepts the pending format revision on the given instance and hands back that same reference
    /// rather than a separate copy.
    /// </summary>
    private static WelriTec.Formatting.RowFormat AcceptFormatChanges(WelriTec.Formatting.RowFormat rowFormat)
    {
        WelriTec.Formatting.RowFormat acceptedFormat = rowFormat;
        acceptedFormat.AcceptFormatRevision();
        return acceptedFormat;
    }
    private static WelriTec.Formatting.RowFormat GetChangedRowFormat(WelriTec.Formatting.RowFormat rowFormat)
    {
        WelriTec.Formatting.WordAttrCollection changedAttributes;
        WelriTec.Formatting.WordAttrCollection acceptedAttributes;
        int index;
        int key;
        if (rowFormat.HasFormatRevision)
        {
            // The clone is taken before acceptance, so it keeps the revised values that the loop
            // below compares against the accepted ones.
            changedAttributes = rowFormat.CloneAttributes();
            acceptedAttributes = AcceptFormatChanges(rowFormat);
            // Drops every key whose value is unchanged by acceptance; keys present only in the
            // clone survive. For example, clone {A=1, B=2} against accepted {A=1, B=3} leaves
            // {B=2}.
            for (index = 0; index < acceptedAttributes.Count; index++)
            {
                key = acceptedAttributes.GetKey(index);
                if (changedAttributes[key] == acceptedAttributes[key])
                {
                    changedAttributes.Remove(key);
                }
            }
            // Key 10010 is always removed, so a difference in that key alone never counts as a
            // change.
            changedAttributes.Remove(10010);
            // Returns null when nothing differs; otherwise the remaining attributes carry the
            // original FormatRevision.
            if (changedAttributes.Count > 0)
            {
                changedAttributes.FormatRevision = rowFormat.FormatRevision;
                return (WelriTec.Formatting.RowFormat)changedAttributes;
            }
            return null;
        }
        // Without a format revision, an insert or delete revision makes the whole row format count
        // as changed.
        if (rowFormat.HasDeleteRevision || rowFormat.HasInsertRevision)
        {
            return rowFormat;
        }
        return null;
    }
    private static void WriteTableDefinition(RowFormatState state, WelriTec.Formatting.RowFormat rowFormat, AttributeSink sink, bool isNested, IDocumentElement element, RevisionMode mode, bool writeGroup)
    {
        int num = 11;
        // writeGroup controls only the opening text and the closing EndLine; the properties are
        // written either way.
        if (writeGroup)
        {
            sink.WriteText(WelriTec.BookmarkStart.b("", num));
        }
        WriteTableProperties(state, sink, mode);
        // Row-level properties are appended only when the state reports at least one.
        if (state.RowPropertyCount > 0)
        {
            WriteRowProperties(state, sink, isNested);
        }
        // A nested revision group is opened only if element.IsEnabled() returns true.
        WriteFormatRevision(WelriTec.BookmarkStart.b("", num), rowFormat, sink, isNested, element, mode, element.IsEnabled());
        if (writeGroup)
        {
            sink.EndLine();
        }
    }
    private static void WriteRowLayout(RowFormatState state, WelriTec.Formatting.RowFormat rowFormat, AttributeSink sink, bool isNested, IDocumentElement element, RevisionMode mode, bool writeGroup)
    {
        int num = 6;
        if (writeGroup)
        {
            sink.WriteText(WelriTec.BookmarkStart.b("", num));
        }
        // LeftIndent is written for any nonzero value, negatives included, while the gap, indent
        // and spacing below need a strictly positive value.
        if (state.LeftIndent != 0)
        {
            sink.WriteString(WelriTec.BookmarkStart.b("", num), ValueConverter.ToText(state.LeftIndent));
        }
        if (state.CellGap > 0)
        {
            sink.WriteString(WelriTec.BookmarkStart.b("", num), ValueConverter.ToText(state.CellGap));
        }
        if (state.TableIndent > 0)
        {
            sink.WriteStringAttribute(WelriTec.BookmarkStart.b("", num), ValueConverter.ToText(state.TableIndent));
        }
        if (state.CellSpacing > 0)
        {
            sink.WriteStringAttribute(WelriTec.BookmarkStart.b("", num), ValueConverter.ToText(state.CellSpacing));
        }
        // Header-row and no-split markers are bare values that are written only when the condition
        // holds.
        if (state.IsHeaderRow)
        {
            sink.WriteValue(WelriTec.BookmarkStart.b("", num));
        }
        if (!state.CanSplit)
        {
            sink.WriteValue(WelriTec.BookmarkStart.b("", num));
        }
        // Four entries form two name/value pairs: a direction-dependent name with the preferred
        // width, then a name with the width type.
        object[] array = new object[4];
        array[0] = state.IsRightToLeft ? WelriTec.BookmarkStart.b("", num) : WelriTec.BookmarkStart.b("", num);
        array[1] = state.PreferredWidth;
        array[2] = WelriTec.BookmarkStart.b("", num);
        array[3] = state.PreferredWidthType;
        sink.WriteFields(WelriTec.BookmarkStart.b("", num), array);
        if (state.IsHidden)
        {
            sink.WriteValue(WelriTec.BookmarkStart.b("", num));
        }
        sink.WriteStringAttribute(WelriTec.BookmarkStart.b("", num), state.WidthAfter);
        sink.WriteString(WelriTec.BookmarkStart.b("", num), state.WidthBefore);
        WriteFormatRevision(WelriTec.BookmarkStart.b("", num), rowFormat, sink, isNested, element, mode, element.IsEnabled());
        // During a revision rerun rowFormat is null, so insert and delete revisions are written
        // only for the outer row, each closed by its own Finish.
        if (rowFormat != null)
        {
            if (rowFormat.HasDeleteRevision)
            {
                sink.WriteUnsupportedAttribute(rowFormat.DeleteRevision, element.UseRevisionAuthors());
                sink.Finish();
            }
            if (rowFormat.HasInsertRevision)
            {
                sink.WriteUnsupportedAttribute(rowFormat.InsertRevision, element.UseRevisionAuthors());
                sink.Finish();
            }
        }
        if (writeGroup)
        {
            sink.EndLine();
        }
    }
    private static void WriteRowDefinition(RowFormatState state, WelriTec.Formatting.RowFormat rowFormat, AttributeSink sink, bool isNested, IDocumentElement element, RevisionMode mode, bool writeGroup)
    {
        int num = 0;
        // With no row properties, this method writes nothing at all, including no format revision.
        if (state.RowPropertyCount > 0)
        {
            if (writeGroup)
            {
                sink.WriteText(WelriTec.BookmarkStart.b("", num));
            }
            WriteRowProperties(state, sink, isNested);
            WriteFormatRevision(WelriTec.BookmarkStart.b("", num), rowFormat, sink, isNested, element, mode, element.IsEnabled());
            if (writeGroup)
            {
                sink.EndLine();
            }
        }
    }
    private static void WriteFormatRevision(string groupName, WelriTec.Formatting.RowFormat rowFormat, AttributeSink sink, bool isNested, IDocumentElement element, RevisionMode mode, bool writeGroup)
    {
        RowFormatState revisionState;
        string text;
        int i = 9;
        // Needs all three conditions. Because the recursive calls below pass a null row format,
        // the inner writers reach this check and stop, which ends the recursion.
        if (rowFormat != null && rowFormat.FormatRevision != null && rowFormat.IsChangedFormat)
        {
            // The revision is cloned before the state is built from it, so measuring it does not
            // touch rowFormat.FormatRevision.
            revisionState = new RowFormatState(rowFormat.FormatRevision.Clone() as WelriTec.Formatting.RowFormat, isNested, element);
            text = groupName;
            // groupName selects which group writer is rerun. The table and row-definition branches
            // need row properties, and the layout branch needs cell properties; otherwise nothing
            // is written.
            if (text == WelriTec.BookmarkStart.b("", i))
            {
                if (revisionState.RowPropertyCount > 0)
                {
                    sink.WriteUnsupportedFlag(rowFormat.FormatRevision, groupName, element.UseRevisionAuthors());
                    WriteTableDefinition(revisionState, null, sink, isNested, element, mode, writeGroup);
                    // Finish closes the flag opened by WriteUnsupportedFlag, so the pair brackets
                    // the rerun group.
                    sink.Finish();
                }
            }
            else if (text == WelriTec.BookmarkStart.b("", i))
            {
                if (revisionState.RowPropertyCount > 0)
                {
                    sink.WriteUnsupportedFlag(rowFormat.FormatRevision, groupName, element.UseRevisionAuthors());
                    WriteRowDefinition(revisionState, null, sink, isNested, element, mode, writeGroup);
                    sink.Finish();
                }
            }
            else if (text == WelriTec.BookmarkStart.b("", i))
            {
                if (revisionState.CellPropertyCount > 0)
                {
                    sink.WriteUnsupportedFlag(rowFormat.FormatRevision, groupName, element.UseRevisionAuthors());
                    WriteRowLayout(revisionState, null, sink, isNested, element, mode, writeGroup);
                    sink.Finish();
                }
            }
            else
            {
                // Any group name that matches none of the branches raises ArgumentException
                // instead of being ignored.
                throw new ArgumentException(WelriTec.BookmarkStart.b("", i));
            }
        }
    }
    private static void WriteTableProperties(RowFormatState state, AttributeSink sink, RevisionMode mode)
    {
        object[] array;
        int i = 14;
        sink.WriteString(WelriTec.BookmarkStart.b("", i), state.RowIndex);
        sink.WriteString(WelriTec.BookmarkStart.b("", i), state.RowBandIndex);
        sink.WriteString(WelriTec.BookmarkStart.b("", i), state.StyleIndex);
        // The right-to-left indent and its type are written only for right-to-left rows and only
        // when a non-default mode is passed.
        if (state.IsRightToLeft && mode != default(RevisionMode))
        {
            sink.WriteString(WelriTec.BookmarkStart.b("", i), state.RightToLeftIndent);
            sink.WriteString(WelriTec.BookmarkStart.b("", i), state.RightToLeftIndentType);
        }
        if (state.HasCellPadding)
        {
            // Twenty entries form ten name/value pairs: a value and a unit for each of the left,
            // top, bottom and right padding, then for spacing.
            array = new object[20];
            array[0] = WelriTec.BookmarkStart.b("", i);
            array[1] = state.LeftPadding;
            array[2] = WelriTec.BookmarkStart.b("", i);
            array[3] = state.LeftPaddingUnit;
            array[4] = WelriTec.BookmarkStart.b("", i);
            array[5] = state.TopPadding;
            array[6] = WelriTec.BookmarkStart.b("", i);
            array[7] = state.TopPaddingUnit;
            array[8] = WelriTec.BookmarkStart.b("", i);
            array[9] = state.BottomPadding;
            array[10] = WelriTec.BookmarkStart.b("", i);
            array[11] = state.BottomPaddingUnit;
            array[12] = WelriTec.BookmarkStart.b("", i);
            array[13] = state.RightPadding;
            array[14] = WelriTec.BookmarkStart.b("", i);
            array[15] = state.RightPaddingUnit;
            array[16] = WelriTec.BookmarkStart.b("", i);
            array[17] = state.SpacingValue;
            array[18] = WelriTec.BookmarkStart.b("", i);
            array[19] = state.SpacingUnit;
            sink.WriteFields(WelriTec.BookmarkStart.b("", i), array);
        }
        // Row direction is written unless the state asks to skip it, and the name is chosen by
        // IsRightToLeft.
        if (!state.SkipRowDirection)
        {
            sink.WriteString(WelriTec.BookmarkStart.b("", i), state.IsRightToLeft ? WelriTec.BookmarkStart.b("", i) : WelriTec.BookmarkStart.b("", i));
        }
        // IsLastRow adds a bare marker after all other table properties.
        if (state.IsLastRow)
        {
            sink.WriteValue(WelriTec.BookmarkStart.b("", i));
        }
    }
    private static void WriteRowProperties(RowFormatState state, AttributeSink sink, bool isNested)
    {
        object[] array;
        object[] alignmentFields;
        int i = 12;
        // These width and grid values go through different sink methods, so the same state value
        // can be written in different forms here and in WriteRowLayout.
        sink.WriteInt(WelriTec.BookmarkStart.b("", i), state.RowHeight);
        sink.WriteString(WelriTec.BookmarkStart.b("", i), state.WidthBefore);
        sink.WriteStringAttribute(WelriTec.BookmarkStart.b("", i), state.WidthAfter);
        sink.WriteStringAttribute(WelriTec.BookmarkStart.b("", i), state.GridBefore);
        AttributeSink borderSink = sink;
        string borderName = WelriTec.BookmarkStart.b("", i);
        bool isRightToLeft = state.IsRightToLeft;
        // Six name/value pairs cover the top, left, bottom, right, horizontal and vertical
        // borders, and are passed together with the direction flag.
        array = new object[12];
        array[0] = WelriTec.BookmarkStart.b("", i);
        array[1] = state.TopBorder;
        array[2] = WelriTec.BookmarkStart.b("", i);
        array[3] = state.LeftBorder;
        array[4] = WelriTec.BookmarkStart.b("", i);
        array[5] = state.BottomBorder;
        array[6] = WelriTec.BookmarkStart.b("", i);
        array[7] = state.RightBorder;
        array[8] = WelriTec.BookmarkStart.b("", i);
        array[9] = state.HorizontalBorder;
        array[10] = WelriTec.BookmarkStart.b("", i);
        array[11] = state.VerticalBorder;
        borderSink.WriteBorderFields(borderName, isRightToLeft, array);
        sink.WriteNode(state.Shading);
        // Alignment is written only for top-level tables whose alignment is not set explicitly,
        // and the value follows the row direction.
        if (!isNested && !(bool)state.HasExplicitAlignment)
        {
            alignmentFields = new object[2];
            alignmentFields[0] = WelriTec.BookmarkStart.b("", i);
            alignmentFields[1] = state.IsRightToLeft ? WelriTec.BookmarkStart.b("", i) : WelriTec.BookmarkStart.b("", i);
            sink.WriteFields(WelriTec.BookmarkStart.b("", i), alignmentFields);
        }
        // The four look flags go out as one list, and the no-band flag is written separately after
        // them.
        sink.WriteStringList(WelriTec.BookmarkStart.b("", i), state.LookFirstRow, state.LookLastRow, state.LookFirstColumn, state.LookLastColumn);
        sink.WriteString(WelriTec.BookmarkStart.b("", i), state.LookNoBand);
    }
}
