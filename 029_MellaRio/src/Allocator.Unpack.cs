using System;
using System.Collections;
using System.Collections.Generic;

internal partial class Allocator : IEnumerable
{
    /// <summary>
    /// A_0 chooses the block list with pitch (true) or the entry list with flag nibble (false).
    /// Both branches mark every contiguous neighbour whose level is at least the level at A_1.
    /// </summary>
    public void Unpack(bool A_0, int A_1)
    {
        int num = -1;
        if (A_0)
        {
            if (!this.aeca.TryFindBlock(A_1, out num))
            {
                return;
            }
            Track track = this.aeca.BlockAt(num);
            // A block at pitch 0 is not grouped, so there is nothing to expand.
            if (track.Pitch() == 0)
            {
                return;
            }
            int first = num;
            int last = num;
            for (int i = num + 1; i < this.aeca.Count; i++)
            {
                Track next = this.aeca.BlockAt(i);
                // A neighbour joins the run only if its channel is exactly one step further from
                // the start block and its pitch is at least the start block's, so the expansion
                // stops at the first gap or shallower block.
                if (next.channel != track.channel + i - num || track.Pitch() > next.Pitch())
                {
                    break;
                }
                last = i;
            }
            for (int i = num - 1; i >= 0; i--)
            {
                Track previous = this.aeca.BlockAt(i);
                if (previous.channel != track.channel + i - num || track.Pitch() > previous.Pitch())
                {
                    break;
                }
                first = i;
            }
            for (int i = first; i <= last; i++)
            {
                this.aeca.BlockAt(i).SetSelected(true);
            }
        }
        else
        {
            num = this.aech.BinarySearchIndex(A_1);
            if (num == -1)
            {
                return;
            }
            AttributeValue entry = this.aech.ReadEntry(num);
            if (entry.GetFlagNibble() == 0)
            {
                return;
            }
            int first = num;
            int last = num;
            for (int i = num + 1; i < this.aech.Count; i++)
            {
                AttributeValue next = this.aech.ReadEntry(i);
                // Same rule as the block branch: codes must run consecutively from the found
                // entry, e.g. found at index 4 with code 10, index 6 must have code 12.
                if (next.GetCode() != entry.GetCode() + i - num || entry.GetFlagNibble() > next.GetFlagNibble())
                {
                    break;
                }
                last = i;
            }
            for (int i = num - 1; i >= 0; i--)
            {
                AttributeValue previous = this.aech.ReadEntry(i);
                if (previous.GetCode() != entry.GetCode() + i - num || entry.GetFlagNibble() > previous.GetFlagNibble())
                {
                    break;
                }
                first = i;
            }
            for (int i = first; i <= last; i++)
            {
                this.aech.ReadEntry(i).SetEnabled(true);
            }
        }
    }

    public void Compact(int A_0, int A_1)
    {
        for (int i = A_0; i <= A_1; i++)
        {
            int index = this.aech.BinarySearchIndex(i);
            if (index != -1)
            {
                AttributeValue entry = this.aech.ReadEntry(index);
                entry.SetFlagNibble(0);
            }
        }
        // After clearing, the maximum is found again from scratch, because any entry outside the
        // range may still hold the old deepest level.
        int max = 0;
        for (int j = 0; j < this.aech.Count; j++)
        {
            AttributeValue entry = this.aech.ReadEntry(j);
            if (entry.GetFlagNibble() > max)
            {
                max = entry.GetFlagNibble();
            }
        }
        this.ScrollRowIndex = (byte)max;
    }

    public void Measure(int A_0, int A_1)
    {
        for (int i = A_0; i <= A_1; i++)
        {
            int index = this.aech.BinarySearchIndex(i);
            AttributeValue entry;
            if (index != -1)
            {
                entry = this.aech.ReadEntry(index);
                // Levels are capped at 7. Further raises leave an entry at 7, but it still counts
                // toward the maximum.
                if (entry.GetFlagNibble() < 7)
                {
                    entry.SetFlagNibble((byte)(entry.GetFlagNibble() + 1));
                }
            }
            else
            {
                entry = this.aech.GetOrAddEntry(i);
                // A new entry gets handle 15 before its level is set.
                entry.SetHandle(15);
                entry.SetFlagNibble(1);
            }
            if (entry.GetFlagNibble() > this.ScrollRowIndex)
            {
                this.ScrollRowIndex = entry.GetFlagNibble();
            }
        }
    }

    public void Reserve(int A_0, int A_1, bool A_2)
    {
        for (int i = A_0; i <= A_1; i++)
        {
            int index = this.aech.BinarySearchIndex(i);
            AttributeValue entry;
            if (index != -1)
            {
                entry = this.aech.ReadEntry(index);
                if (entry.GetFlagNibble() < 7)
                {
                    entry.SetFlagNibble((byte)(entry.GetFlagNibble() + 1));
                }
                entry.SetEnabled(A_2);
            }
            else
            {
                entry = this.aech.GetOrAddEntry(i);
                entry.SetHandle(15);
                entry.SetFlagNibble(1);
                entry.SetEnabled(A_2);
            }
            if (entry.GetFlagNibble() > this.ScrollRowIndex)
            {
                this.ScrollRowIndex = entry.GetFlagNibble();
            }
            if (!A_2)
            {
                continue;
            }
            // Which side gets the summary marker depends on the palette flag. With it set, the
            // last entry in the range and the one after it are locked. Otherwise the first entry
            // and the one before it are locked.
            if (i == A_1 && this.owner.ColorPalette().IsVisible)
            {
                entry.SetLocked(true);
                // The neighbour after the range is only added below index 16383, so it never goes
                // past the top index this list uses.
                if (i < 16383)
                {
                    index = this.aech.BinarySearchIndex(i + 1);
                    if (index == -1)
                    {
                        entry = this.aech.GetOrAddEntry(i + 1);
                        entry.SetHandle(15);
                    }
                    else
                    {
                        entry = this.aech.ReadEntry(index);
                    }
                    entry.SetLocked(true);
                }
            }
            else if (i == A_0 && !this.owner.ColorPalette().IsVisible)
            {
                entry.SetLocked(true);
                // At index 0 there is no earlier neighbour, so only the range's own first entry is
                // locked.
                if (i > 0)
                {
                    index = this.aech.BinarySearchIndex(i - 1);
                    if (index == -1)
                    {
                        entry = this.aech.GetOrAddEntry(i - 1);
                        entry.SetHandle(15);
                    }
                    else
                    {
                        entry = this.aech.ReadEntry(index);
                    }
                    entry.SetLocked(true);
                }
            }
        }
    }

    public void Shift(int A_0, int A_1, bool A_2)
    {
        SpreadsheetUtilities.ValidateRowRange(A_0, A_1);
        if (A_2)
        {
            for (int i = A_0; i <= A_1; i++)
            {
                // Positions with no block are skipped and never created when levels are lowered.
                int index = this.aeca.FindBlockIndex(i);
                if (index != -1)
                {
                    Track track = this.aeca.BlockAt(index);
                    track.SetPitch(0);
                    track.SetHighlighted(false);
                }
            }
        }
        else
        {
            for (int i = A_0; i <= A_1; i++)
            {
                int index = this.aeca.FindBlockIndex(i);
                if (index == -1)
                {
                    continue;
                }
                Track track = this.aeca.BlockAt(index);
                if (track.Pitch() > 0)
                {
                    track.SetPitch((byte)(track.Pitch() - 1));
                }
                if (track.Pitch() == 0)
                {
                    track.SetHighlighted(false);
                }
            }
        }
        // Starting min at the current maximum means that if every block is at pitch 0, or there
        // are none, the maximum falls to 0.
        int min = this.ScrollColumnIndex;
        for (int j = 0; j < this.aeca.Count; j++)
        {
            Track track = this.aeca.BlockAt(j);
            // The gap between the stored maximum and each pitch is measured. A gap of zero means
            // some block still sits at the maximum, so it stays as it is.
            int difference = this.ScrollColumnIndex - track.Pitch();
            if (difference == 0)
            {
                return;
            }
            if (difference < min)
            {
                min = difference;
            }
        }
        // Lowering by the smallest gap makes the new maximum equal to the deepest pitch left.
        // Example: maximum 3, pitches 1 and 2 give gaps 2 and 1, so the maximum drops to 2.
        this.ScrollColumnIndex = (byte)(this.ScrollColumnIndex - min);
    }

    public void ShiftDefault(int A_0, int A_1)
    {
        this.Shift(A_0, A_1, false);
    }

    public void Pack(int A_0, int A_1, bool A_2)
    {
        SpreadsheetUtilities.ValidateRowRange(A_0, A_1);
        for (int i = A_0; i <= A_1; i++)
        {
            // Blocks are created as needed, so every position in the range ends with a pitch of at
            // least 1.
            Track track = this.aeca.FindOrInsertBlock(i, false, true);
            if (track.Pitch() < 7)
            {
                track.SetPitch((byte)(track.Pitch() + 1));
            }
            track.SetSelected(A_2);
            if (track.Pitch() > this.ScrollColumnIndex)
            {
                this.ScrollColumnIndex = track.Pitch();
            }
            if (!A_2)
            {
                continue;
            }
            // The marker is placed only when collapsing (A_2 true). A plain raise skips it.
            if (i == A_1 && this.owner.ColorPalette().IsActive)
            {
                track.SetHighlighted(true);
                // Blocks use a top index of 1048575 here. The next block is only created below
                // that.
                if (i < 1048575)
                {
                    track = this.aeca.FindOrInsertBlock(i + 1, false, true);
                    track.SetHighlighted(true);
                }
            }
            else if (i == A_0 && !this.owner.ColorPalette().IsActive)
            {
                track.SetHighlighted(true);
                if (i > 0)
                {
                    track = this.aeca.FindOrInsertBlock(i - 1, false, true);
                    track.SetHighlighted(true);
                }
            }
        }
    }

    /// <summary>
    /// This does the same as Pack but without changing the selected flag or placing summary
    /// markers.
    /// </summary>
    public void Flush(int A_0, int A_1)
    {
        SpreadsheetUtilities.ValidateRowRange(A_0, A_1);
        for (int i = A_0; i <= A_1; i++)
        {
            Track track = this.aeca.FindOrInsertBlock(i, false, true);
            if (track.Pitch() < 7)
            {
                track.SetPitch((byte)(track.Pitch() + 1));
            }
            if (track.Pitch() > this.ScrollColumnIndex)
            {
                this.ScrollColumnIndex = track.Pitch();
            }
        }
    }

    public void Fill(int A_0, bool A_1)
    {
        // The sheet's own spans are shifted first. With A_1 false the other sheets are left
        // untouched.
        this.Context().rgl().aday();
        this.FlushAll(A_0);
        if (!A_1)
        {
            return;
        }
        this.Context().rgr().kly(this.Context().rgu(), this.owner.Count());
        for (int i = 0; i < this.Context().Count; i++)
        {
            // The owning sheet is skipped because FlushAll has already shifted it.
            if (i == this.owner.Count())
            {
                continue;
            }
            Worksheet2 worksheet = this.Context().rgm(i);
            Allocator allocator = worksheet.Context();
            for (int j = 0; j < allocator.aeca.Count; j++)
            {
                Track track = allocator.aeca.BlockAt(j);
                for (int k = 0; k < track.Count(); k++)
                {
                    Cell cell = track.GetEvent(k);
                    // Only cells that are records have their column references moved by -1 at A_0
                    // relative to the owner.
                    if (cell.IsRecord())
                    {
                        cell.ShiftColumns(A_0, -1, this.owner, false);
                    }
                }
            }
            // Children are shifted only when there are some.
            if (worksheet.Children().Count > 0)
            {
                worksheet.Children().ExportImageBlocks(A_0, -1, this.owner, false);
            }
        }
    }

    public void FlushAll(int A_0)
    {
        this.ShiftSpans(A_0, 1, false);
    }
}
