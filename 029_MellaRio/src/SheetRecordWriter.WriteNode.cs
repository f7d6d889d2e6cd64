/*
 * Builds column labels and row records for one pivot axis by walking a tree of ReceiveState nodes,
 * where each node's Completed list holds its child states. WriteNode descends the tree, writes a
 * label string into columnLabels at the shared keyCounter cursor and advances the cursor, so
 * labels come out in depth-first order. WriteEntries descends the same kind of tree carrying an
 * int array: its first four slots hold row settings and flags, and slot 4 + level holds the child
 * position at each level. It emits rows through AddRowWithCells and WriteRecordBody, then at level
 * 0 optionally adds leaf-item rows and a grand total record with help from WriteLeafMask and
 * WriteIndexMask.
 */
using System;
using System.Collections;

internal partial class SheetRecordWriter
{
    /// <summary>
    /// Recurses only into children that are neither visible nor on the last field level; visible or
    /// last-level children get one label and stop there. After the children, it appends trailing
    /// labels chosen by the level, the axis mode and recordIndex.
    /// </summary>
    private void WriteNode(ReceiveState state, RecordList2 fields, int level)
    {
        // A null state or a state with no children writes nothing, not even trailing labels.
        if (state == null || state.Completed == null || state.Completed.Count == 0)
            return;

        for (int i = 0; i < state.Completed.Count; i++)
        {
            ReceiveState child = (ReceiveState)state.Completed[i];
            // sWord is read before the slot is overwritten, so an existing label that starts with
            // the prefix from RecordTableEnumerator.b is extended rather than replaced.
            string sWord = (string)columnLabels[keyCounter];

            // Example: at level 0, a visible child whose slot has no prefixed label gets "1"; if
            // the slot already held a prefixed label, the prefix and "1" are appended to it.
            if (level + 1 == fields.Count() || child.Request.IsVisible())
            {
                // last level or visible item: label only
                if (sWord != null && sWord.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
                    columnLabels[keyCounter] = sWord + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + (level + 1);
                else
                    columnLabels[keyCounter] = (level + 1).ToString();
                keyCounter++;
            }
            else
            {
                // Unlike the branch above, keyCounter is not advanced here, so the recursive call
                // first writes to this same slot and can extend the label just stored.
                if (sWord != null && sWord.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
                    columnLabels[keyCounter] = sWord + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + (level + 1);
                else
                    columnLabels[keyCounter] = (level + 1).ToString();
                WriteNode(child, fields, level + 1);
            }
        }

        // Trailing labels at level 0: none unless option two is set; one blank for a non-column
        // mode; otherwise one blank per value, but only when there is more than one row field.
        if (level == 0)
        {
            if (!context.IsOptionTwoSet())
                return;

            if (mode != MellaRio.AxisTypes.Column)
            {
                columnLabels[keyCounter] = "";
                keyCounter++;
                return;
            }

            if (context.Rows().Count() <= 1)
                return;

            int nCount = context.Values().Count();
            for (int nX = 0; nX < nCount; nX++)
            {
                columnLabels[keyCounter] = "";
                keyCounter++;
            }
            return;
        }

        // From here level is at least 1, since level 0 returned above, so ItemAt(level - 1) reads
        // the parent field.
        if (level + 1 > fields.Count())
            return;

        PivotField2 parent = fields.ItemAt(level - 1);
        if (parent.IsLocked2())
            return;

        if (mode != MellaRio.AxisTypes.Column)
        {
            columnLabels[keyCounter] = level.ToString();
            keyCounter++;
            return;
        }

        int recordIndex = parent.GetRecordIndex();
        // Trace with this.recordIndex = 3: a parent index of 2 or 3 adds nothing, 4 or more adds
        // one label, and 1 or less adds one label per value.
        if (recordIndex - this.recordIndex == -1 || recordIndex == this.recordIndex)
            return;

        if (recordIndex >= this.recordIndex)
        {
            columnLabels[keyCounter] = level.ToString();
            keyCounter++;
            return;
        }

        int nValues = context.Values().Count();
        for (int nX = 0; nX < nValues; nX++)
        {
            columnLabels[keyCounter] = level.ToString();
            keyCounter++;
        }
    }

    /// <summary>
    /// iterator is shared and mutated across the recursion; nFirst keeps slot 0 so it can be put
    /// back once every child is handled.
    /// </summary>
    private void WriteEntries(ReceiveState state, RecordList2 fields, int[] iterator, int level, bool expand)
    {
        PivotField2 field = fields.ItemAt(level);
        int nFirst = iterator[0];
        bool isPlaceholder = field.IsPlaceholder();

        // Groups are expanded before the children are walked, and only for non-placeholder pending
        // fields whose level lies strictly between 0 and the value count.
        if (!isPlaceholder && field.IsKindPending() && field.GetLevel() > 0 &&
            field.GetLevel() < context.Values().Count())
            ExpandGroup(state, fields, level);

        for (int nX = 0; nX < state.Completed.Count; nX++)
        {
            ReceiveState child = (ReceiveState)state.Completed[nX];
            // Stored before any row is written, so every row for this child carries its position
            // at this level.
            iterator[4 + level] = child.Position;

            // For placeholder fields, the child's item index, shifted left by one, is ORed into
            // the flags slot and masked out again at the end of the iteration.
            if (isPlaceholder)
                iterator[3] |= child.Request.ItemIndex() << 1;

            if (level + 1 == fields.Count())
            {
                iterator[2] = level + 1;
                AddRowWithCells(iterator, child.Pending);
                iterator[0] = level;
            }
            else if (child.Request.IsVisible())
            {
                iterator[2] = level + 1;
                // Deeper levels are filled with 32767, so a visible item's row carries no
                // positions below it.
                for (int nY = level + 1; nY < fields.Count(); nY++)
                    iterator[4 + nY] = 32767;

                // When this axis is the one split by values and the level is above recordIndex,
                // the row is repeated per value. Example with three values: the Option32 branch
                // writes one plain row, then rows for values 0, 1 and 2 (four rows). The other
                // branch writes value 0, then 1 and 2 (three rows).
                if (mode != fields.Kind() || level >= recordIndex)
                {
                    AddRowWithCells(iterator, child.Pending);
                }
                else if (field.IsOption32Set())
                {
                    AddRowWithCells(iterator, child.Pending);
                    iterator[2] = recordIndex + 1;
                    iterator[0] = recordIndex;
                    for (int nY = 0; nY < context.Values().Count(); nY++)
                    {
                        iterator[3] |= nY << 1;
                        iterator[4 + recordIndex] = nY;
                        AddRowWithCells(iterator, child.Pending);
                        iterator[3] &= 65025;
                    }
                    iterator[0] = level;
                }
                else
                {
                    iterator[4 + recordIndex] = 0;
                    AddRowWithCells(iterator, child.Pending);
                    iterator[2] = recordIndex + 1;
                    iterator[0] = recordIndex;
                    for (int nY = 1; nY < context.Values().Count(); nY++)
                    {
                        iterator[3] |= nY << 1;
                        iterator[4 + recordIndex] = nY;
                        AddRowWithCells(iterator, child.Pending);
                        iterator[3] &= 65025;
                    }
                    iterator[0] = level;
                }

                // Reset so that later siblings start again from this level's depth.
                iterator[2] = level + 1;
            }
            else if (isPlaceholder)
            {
                WriteEntries(child, fields, iterator, level + 1, expand);
            }
            else
            {
                // bAdvanced records whether slot 0 was already incremented for this child, so the
                // first-child increment after the recursion is not applied twice.
                bool bAdvanced = false;

                // Only row axes write a heading row before the child's subtree.
                if (fields.Kind() == MellaRio.AxisTypes.Row)
                {
                    if (level > 0 && !fields.ItemAt(level - 1).IsOption32Set() &&
                        fields.ItemAt(level).IsOption32Set())
                    {
                        iterator[0] = level;
                        iterator[2] = level;
                        AddRowWithCells(iterator, child.Pending);
                    }
                    else if (field.IsOption32Set())
                    {
                        iterator[0] = level;
                        iterator[2] = level + 1;
                        for (int nY = level + 1; nY < fields.Count(); nY++)
                            iterator[4 + nY] = 32767;

                        if (field.IsOption128Set())
                            AddRowWithCells(iterator, child.Pending);
                        else
                            AddRowWithCells(iterator, null);

                        iterator[0]++;
                        bAdvanced = true;
                    }
                    else if (child.Completed.Count > 0 && nX > 0)
                    {
                        iterator[0] = level;
                    }
                }

                WriteEntries(child, fields, iterator, level + 1, expand);

                if (nX == 0 && !bAdvanced && field.IsOption32Set())
                {
                    iterator[0]++;
                    bAdvanced = false;
                }

                if (child.Completed.Count > 0)
                {
                    if (fields.Kind() == MellaRio.AxisTypes.Column)
                    {
                        // On a column axis the body is written when not expanding, or when there
                        // are more than two fields and the first is not locked; slot 0 goes back
                        // to nFirst and slots 1, 2 and 4 are reset first.
                        if (!expand || (fields.Count() > 2 && !fields.ItemAt(0).IsLocked2()))
                        {
                            iterator[0] = nFirst;
                            iterator[1] = 1;
                            iterator[2] = 1;
                            iterator[4] = nX;
                            WriteRecordBody(iterator, level, fields, field, child.Pending);
                        }

                        if (expand)
                            iterator[0] = nFirst;
                    }
                    else
                    {
                        bool bWrite;
                        // On row axes, an Option32 field writes its body only when Option128 is
                        // clear, because Option128 already put the pending data on the heading row
                        // above; other fields write it unless locked.
                        if (field.IsOption32Set())
                            bWrite = !field.IsOption128Set();
                        else
                            bWrite = !field.IsLocked2();

                        if (bWrite)
                        {
                            iterator[0] = level;
                            WriteRecordBody(iterator, level, fields, field, child.Pending);
                        }
                    }
                }
            }

            if (isPlaceholder)
                iterator[3] &= 65025;
        }

        // Slot 0 is restored so the caller's loop continues from its own starting value.
        iterator[0] = nFirst;

        // Everything after this runs once, for the root call only.
        if (level != 0)
            return;

        if (HasAlternatives(fields))
            WriteLeafMask(iterator, fields);

        // No grand total is written for a column axis when the row axis has a single field whose
        // index is -2 or 65534, and likewise for a row axis against the column axis.
        if (context.Rows().Count() == 1 &&
            (context.Rows().ItemAt(0).index == -2 || context.Rows().ItemAt(0).index == 65534) &&
            fields.Kind() == MellaRio.AxisTypes.Column)
            return;

        if (context.Columns().Count() == 1 &&
            (context.Columns().ItemAt(0).index == -2 || context.Columns().ItemAt(0).index == 65534) &&
            fields.Kind() == MellaRio.AxisTypes.Row)
            return;

        // Totals need option two for a column axis or option one for a row axis.
        if (!(context.IsOptionTwoSet() && fields.Kind() == MellaRio.AxisTypes.Column) &&
            !(context.IsOptionOneSet() && fields.Kind() == MellaRio.AxisTypes.Row))
            return;

        PivotField2 anchor = context.CurrentAnchor();
        // Flag bit 1 is set when the current anchor lies on the same axis as these fields.
        if (anchor != null &&
            ((anchor.kind == MellaRio.AxisTypes.Row && fields.kind == MellaRio.AxisTypes.Row) ||
             (anchor.kind == MellaRio.AxisTypes.Column && fields.kind == MellaRio.AxisTypes.Column)))
            iterator[3] |= 1;

        // grand total record
        iterator[0] = 0;
        // The grand total row starts at position 0 on the first level, with every deeper level set
        // to 32767.
        iterator[1] = 13;
        iterator[2] = 1;
        iterator[3] |= 2560;
        iterator[4] = 0;
        for (int nY = 1; nY < fields.Count(); nY++)
            iterator[4 + nY] = 32767;

        // When this axis carries the values split, the total becomes one row per value through
        // WriteIndexMask instead of a single row with entries.
        if (mode == fields.Kind() && level < recordIndex)
        {
            WriteIndexMask(iterator, level);
            return;
        }

        AddRowWithCells(iterator, entries);
    }

    /// <summary>
    /// Writes a header for each non-primary item of the last field, with all earlier levels set to
    /// 32767 and the 1024 flag set meanwhile; afterwards the mask clears that flag and slot 1 is
    /// zeroed.
    /// </summary>
    private void WriteLeafMask(int[] iterator, RecordList2 fields)
    {
        int nLast = fields.Count() - 1;
        PivotField2 field = fields.ItemAt(nLast);
        iterator[0] = nLast + 1;
        iterator[2] = nLast;
        iterator[3] |= 1024;

        for (int nX = 0; nX < fields.Count() - 1; nX++)
            iterator[4 + nX] = 32767;

        for (int nX = 0; nX < field.GetItems().ItemCount(); nX++)
        {
            CellRecord4 item = field.GetItems().ItemAt(nX);
            if (item.IsPrimary())
                continue;

            iterator[nLast] = nX;
            WriteRecordHeader(iterator, nLast, fields, field);
        }

        iterator[3] &= 64511;
        iterator[1] = 0;
    }

    /// <summary>
    /// Adds one plain row per value, ORing the value index shifted left by one into the flags slot
    /// and masking it back after each row.
    /// </summary>
    private void WriteIndexMask(int[] iterator, int level)
    {
        for (int nX = 0; nX < context.Values().Count(); nX++)
        {
            context.Values().ItemAt(nX);
            iterator[3] |= nX << 1;
            AddRow(iterator);
            iterator[3] &= 65025;
        }
    }
}
