/*
 * Lays out one table-like fragment on the compiler's stack of open levels and closes it.
 * BuildFragment takes a node (the pending one, or the candidate at depth 1) and matches its
 * children to the cells under the current slot's secondary cursor. The first time a slot sees a
 * node, it records the column bounds. Later nodes with the same bounds are aligned onto those
 * columns, and the code inserts columns or merges cells as needed. FlushPending then emits a row
 * of cells sized from the recorded widths and pops the level, so BuildFragment must run before it
 * on the same slot.
 */
using System;

internal partial class BytecodeCompiler : CodeEmitter, IDisposable
{
    private void BuildFragment(bool keepOpen)
    {
        Node node;
        // Above depth 1, the pending node is used up and cleared so it is built only once. At
        // depth 1, Candidate is read but left in place.
        if (Depth2 != 1)
        {
            node = Pending;
            Pending = null;
        }
        else
        {
            node = Candidate;
        }

        // Depth2 counts the open levels, so the innermost level's slot in Entries is Depth2 - 1.
        int index = Depth2 - 1;
        bool hasBlock = false;

        if (node != null)
        {
            hasBlock = node.HasBlock;
            TreeCursor primary = Entries[index].Primary.Reference();
            TreeCursor secondary = Entries[index].Secondary.Reference();

            // Key 37 is written only for a nonzero Depth and is otherwise left untouched.
            if (node.Depth != 0)
            {
                secondary.StoreValue(37, new OperandValue(ValueKind.Integer, (int)node.Depth));
            }

            // Enabled marks a slot that has no column layout yet. This branch records one, and the
            // flag is cleared at the end so later fragments at this level take the alignment
            // branch below.
            if (Entries[index].Enabled)
            {
                if (node.Rank != 0)
                {
                    primary.StoreValue(28, new OperandValue(ValueKind.Integer, (int)node.Rank));
                }
                primary.StoreValue(36, new OperandValue(ValueKind.Integer, node.Order - node.Rank));

                // Resize gets at least Mode + 1 slots, even when the node has fewer active
                // children.
                short count = Math.Max(node.ActiveCount, (short)(Entries[index].Mode + 1));
                Entries[index].Dirty = node.IsReady;
                Entries[index].Left = node.Rank;
                Entries[index].Top = (short)(node.Order - node.Rank);

                if (node.ByteValue == 2)
                {
                    Entries[index].Z = node.ShortValue;
                }

                Entries[index].Color = node.InitialBound;
                Entries[index].Blue = node.FirstByteCoder;
                Entries[index].Red = node.SecondByteCoder;
                Entries[index].Weight = node.Index;
                Entries[index].Resize(count);

                // Cells are walked from the last child backwards while node children go forwards,
                // so the last cell pairs with child 0. The loop stops when either side runs out.
                TreeCursor row = secondary.GetLastChild();
                int cellIndex = 0;
                int previousEnd = Entries[index].Left;
                int childIndex = 0;

                while (childIndex < node.ActiveCount && !row.IsRoot())
                {
                    TreeCursor previousRow = row.GetPreviousSibling();
                    Entries[index].Entries[cellIndex].Start = node.Children[childIndex].Mode;
                    // End is the width from the previous boundary. With Left 5 and child modes 12
                    // and 20, the two widths are 7 and 8.
                    Entries[index].Entries[cellIndex].End = (short)(node.Children[childIndex].Mode - previousEnd);

                    if (node.Children[childIndex].Index == 2)
                    {
                        Entries[index].Entries[cellIndex].Step = node.Children[childIndex].Level;
                    }

                    // An enabled child after the first is folded into the next node: its children
                    // are moved over, the row is removed, and the target's span (key 44, taken as
                    // 1 when absent) grows by one. The empty Tint leaves the column with no origin
                    // cell.
                    if (childIndex != 0 && node.Children[childIndex].Enabled)
                    {
                        // cellIndex equals childIndex throughout this loop, so this copies the
                        // Shade of the preceding cell.
                        Entries[index].Entries[cellIndex].Shade = Entries[index].Entries[childIndex - 1].Shade;
                        TreeCursor target = row.GetNextNode();

                        TreeCursor last = row.GetLastChild();
                        while (!last.IsRoot())
                        {
                            TreeCursor moved = row.GetLastChild();
                            moved.Remove();
                            target.AddChild(moved);
                            last = row.GetLastChild();
                        }

                        row.Remove();
                        int span = 1;
                        OperandValue spanValue = target.FindValue(44);
                        if (!spanValue.IsNull())
                        {
                            span = spanValue.ToInt32();
                        }
                        target.StoreValue(44, new OperandValue((byte)7, span + 1));
                        Entries[index].Entries[cellIndex].Tint = TreeCursor.Empty;
                    }
                    else
                    {
                        Entries[index].Entries[cellIndex].Shade = node.Children[childIndex].Depth;
                        Entries[index].Entries[cellIndex].Tint = row;
                        // Key 25 is skipped when the child's Depth equals 16777215.
                        if (node.Children[childIndex].Depth != 16777215)
                        {
                            row.StoreValue(25, new OperandValue(new UIntValue((uint)node.Children[childIndex].Depth)));
                        }
                    }

                    previousEnd = node.Children[childIndex].Mode;
                    cellIndex++;
                    row = previousRow;
                    childIndex++;
                }

                // Count is the number of pairs actually processed, which can be less than the size
                // given to Resize.
                Entries[index].Count = (short)childIndex;
            }
            else if (node.Rank == Entries[index].Left && node.Order - node.Rank == Entries[index].Top)
            {
                // This branch is reached only when Rank and Order - Rank match the stored layout.
                // The node's cells are then placed onto the existing columns, with firstColumn
                // being the first column not yet covered.
                TreeCursor cell = secondary.GetLastChild();
                int firstColumn = 0;
                int childIndex = 0;

                while (childIndex < node.ActiveCount && !cell.IsRoot() && firstColumn < Entries[index].Count)
                {
                    int column = firstColumn;
                    // The column advances until the child's Mode no longer passes an entry's
                    // Start, and each passed column loses its origin. With Starts 10, 20, 30 and
                    // Mode 25, the column ends at 2 after emptying the Tint of columns 1 and 2.
                    while (column < Entries[index].Count && node.Children[childIndex].Mode > Entries[index].Entries[column].Start)
                    {
                        column++;
                        if (column < Entries[index].Count)
                        {
                            Entries[index].Entries[column].Tint = TreeCursor.Empty;
                        }
                    }

                    // A Mode that falls inside a column splits it: a new entry is inserted at that
                    // column, with Start 25 in the example, so the Starts become 10, 20, 25, 30.
                    if (column < Entries[index].Count && node.Children[childIndex].Mode < Entries[index].Entries[column].Start)
                    {
                        Entries[index].InsertEntry(column, node.Children[childIndex].Mode);
                        // Every earlier row, from the last child back but not including the child
                        // GetChild returns, must widen the item covering the split column to keep
                        // its column total.
                        for (TreeCursor row = primary.GetLastChild(); row != primary.GetChild(); row = row.GetPreviousSibling())
                        {
                            TreeCursor item = row.GetLastChild();
                            int offset = 0;
                            while (!item.IsRoot())
                            {
                                int span = 1;
                                OperandValue spanValue = item.FindValue(44);
                                if (!spanValue.IsNull())
                                {
                                    span = spanValue.ToInt32();
                                }
                                // The item whose running span passes the column holds it, so its
                                // span grows by one and the search for this row stops.
                                if (offset + span > column)
                                {
                                    item.StoreValue(44, new OperandValue((byte)7, span + 1));
                                    break;
                                }
                                offset += span;
                                item = item.GetPreviousSibling();
                            }
                        }
                    }

                    TreeCursor previousCell = cell.GetPreviousSibling();

                    // A merged cell adds the columns it would have spanned, column - firstColumn +
                    // 1, to the span of the next node.
                    if (childIndex != 0 && node.Children[childIndex].Enabled)
                    {
                        Entries[index].Entries[firstColumn].Tint = TreeCursor.Empty;
                        TreeCursor target = cell.GetNextNode();

                        TreeCursor last = cell.GetLastChild();
                        while (!last.IsRoot())
                        {
                            TreeCursor moved = cell.GetLastChild();
                            moved.Remove();
                            target.AddChild(moved);
                            last = cell.GetLastChild();
                        }

                        cell.Remove();
                        int span = 1;
                        OperandValue spanValue = target.FindValue(44);
                        if (!spanValue.IsNull())
                        {
                            span = spanValue.ToInt32();
                        }
                        target.StoreValue(44, new OperandValue((byte)7, span + (column - firstColumn + 1)));
                    }
                    else
                    {
                        // A span is stored only when the cell covers more than one column. A
                        // single column keeps the implied span of 1.
                        if (column != firstColumn)
                        {
                            cell.StoreValue(44, new OperandValue((byte)7, column - firstColumn + 1));
                        }

                        // An active child continues the cell above it. It is flagged with key 16,
                        // and the origin cell's key 45 count is raised. When the column has no
                        // origin, nothing is stored.
                        if (node.Children[childIndex].Active)
                        {
                            TreeCursor mergeStart = Entries[index].Entries[firstColumn].Tint;
                            if (!mergeStart.IsRoot())
                            {
                                cell.StoreValue(16, new OperandValue(true));
                                int mergeCount = 1;
                                OperandValue mergeValue = mergeStart.FindValue(45);
                                if (!mergeValue.IsNull())
                                {
                                    mergeCount = mergeValue.ToInt32();
                                }
                                mergeStart.StoreValue(45, new OperandValue((byte)7, mergeCount + 1));
                            }
                        }
                        else
                        {
                            Entries[index].Entries[firstColumn].Tint = cell;
                            if (node.Children[childIndex].Depth != 16777215)
                            {
                                cell.StoreValue(25, new OperandValue(new UIntValue((uint)node.Children[childIndex].Depth)));
                            }
                        }
                    }

                    // The next cell starts just after the last column this one consumed, which may
                    // be past a newly inserted column.
                    firstColumn = column + 1;
                    cell = previousCell;
                    childIndex++;
                }
            }
        }

        TrimStack();
        Entries[index].Secondary = TableCursor.Empty;
        Entries[index].Enabled = false;

        // A null node leaves hasBlock false, so only a real node with a block and no keepOpen
        // request closes the level.
        if (!keepOpen && hasBlock)
        {
            FlushPending();
        }
    }

    private void FlushPending()
    {
        // FlushPending emits a new row after the primary cursor, holding one cell per recorded
        // column with its End width under key 36. It then clears Primary and decrements Depth2, so
        // the next call addresses the enclosing slot.
        TreeCursor parent = Entries[Depth2 - 1].Primary.Reference();
        TreeCursor block = EmitBlock(ByteCategory.Row);
        parent.AddSibling(block);

        for (int i = 0; i < Entries[Depth2 - 1].Count; i++)
        {
            TreeCursor cell = EmitBlock(ByteCategory.Cell);
            cell.StoreValue(36, new OperandValue(ValueKind.Integer, (int)Entries[Depth2 - 1].Entries[i].End));
            block.AddChild(cell);
        }

        TrimStack();
        Entries[Depth2 - 1].Primary = TableCursor.Empty;
        Depth2--;
    }
}
