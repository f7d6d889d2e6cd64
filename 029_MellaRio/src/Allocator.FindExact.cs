/*
 * Searches the cells held in aeca for one whose text matches, returning the first hit or null.
 * Every method walks blocks by index and, within each block, cells by index. When an after cell is
 * given, TryFindRunSpan turns its row and column into a block and index, so the scan resumes just
 * past that cell, or just before it for the reverse variants. The variants differ in how text is
 * compared (exact, case-folded substring, wildcard, prefix, suffix) and in which cells they
 * consider, by kind or by range bounds. FindInRangeFromEnd and FindWildcardReverse hand off to
 * their forward counterparts when their flag is false.
 */
using System.Collections;

internal partial class Allocator : IEnumerable
{
    /// <summary>
    /// Considers only cells for which IsRecord() holds and compares Text() with string equality, so
    /// case matters and a null Text() matches only a null text.
    /// </summary>
    public Cell FindExact(string text, Cell after)
    {
        // The defaults of block 0 and index -1 make the first block start at index 0 (startIndex +
        // 1), so a null after scans every block from the beginning.
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            // Maps the after cell's row and column to the block holding it and its index within
            // that block; these become the resume point.
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < aeca.Count; blockIndex++)
        {
            Track block = aeca.BlockAt(blockIndex);
            // Only the starting block skips up to and including the after cell; e.g. with
            // startBlock 2 and startIndex 3, block 2 is read from index 4 and blocks 3 onward from
            // index 0.
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int i = first; i < block.Count(); i++)
            {
                Cell cell = block.GetEvent(i);
                if (cell.IsRecord() && cell.Text() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Case-insensitive substring search: the search text and each record's Text() are both
    /// upper-cased before IndexOf, so "ab" matches "xABy".
    /// </summary>
    public Cell FindContaining(string text, Cell after)
    {
        // Upper-cased once here rather than per cell; text must not be null, since ToUpper is
        // called on it.
        text = text.ToUpper();
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < aeca.Count; blockIndex++)
        {
            Track block = aeca.BlockAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int i = first; i < block.Count(); i++)
            {
                Cell cell = block.GetEvent(i);
                if (!cell.IsRecord())
                {
                    continue;
                }
                string cellText = cell.Text();
                // Records whose Text() is null are skipped rather than upper-cased.
                if (cellText != null && cellText.ToUpper().IndexOf(text) != -1)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Looks only at cells whose ValueKind2() is FillMode3.String and matches against
    /// DisplayText(), not Text().
    /// </summary>
    public Cell FindWildcard(string text, Cell after)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
        }
        // Computed once. If the pattern contains '?' or '*', every candidate goes through
        // CompareWildcard, where 0 means a match; otherwise plain equality decides.
        bool hasWildcards = text.IndexOfAny(new char[] { '?', '*' }) != -1;
        for (int blockIndex = startBlock; blockIndex < aeca.Count; blockIndex++)
        {
            Track block = aeca.BlockAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int i = first; i < block.Count(); i++)
            {
                Cell cell = block.GetEvent(i);
                if (cell.ValueKind2() != FillMode3.String)
                {
                    continue;
                }
                string cellText = cell.DisplayText();
                if (hasWildcards)
                {
                    if (TextHelpers.CompareWildcard(text, cellText, false) != 0)
                    {
                        continue;
                    }
                    return cell;
                }
                if (cell.DisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Restricts the search to a rectangle: a block's channel must lie in FirstX..LastX and a
    /// cell's Column() in FirstY..LastY, both bounds inclusive.
    /// </summary>
    public Cell FindInRange(string text, Cell after, RangeBounds bounds)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < aeca.Count; blockIndex++)
        {
            Track block = aeca.BlockAt(blockIndex);
            // Returning rather than skipping means no later block is examined once one exceeds
            // LastX, so the scan relies on blocks being ordered by ascending channel.
            if (block.channel > bounds.LastX)
            {
                return null;
            }
            // If the after cell's own block is skipped here, the next block in range is read from
            // index 0.
            if (block.channel < bounds.FirstX)
            {
                continue;
            }
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int i = first; i < block.Count(); i++)
            {
                Cell cell = block.GetEvent(i);
                if (cell.Column() < bounds.FirstY || cell.Column() > bounds.LastY)
                {
                    continue;
                }
                if (cell.ValueKind2() != FillMode3.String)
                {
                    continue;
                }
                if (cell.DisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// With fromEnd false this is FindInRange. Otherwise the scan runs backwards over blocks and
    /// cells with the bound checks mirrored: a block below FirstX ends the search, and one above
    /// LastX is skipped.
    /// </summary>
    public Cell FindInRangeFromEnd(string text, Cell after, RangeBounds bounds, bool fromEnd)
    {
        if (!fromEnd)
        {
            return FindInRange(text, after, bounds);
        }
        if (after != null)
        {
            int startBlock = 0;
            int startIndex = -1;
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
            // Counts down through block 0, so blocks before the after cell's block are read from
            // their last cell.
            for (int blockIndex = startBlock; blockIndex >= 0; blockIndex--)
            {
                Track block = aeca.BlockAt(blockIndex);
                if (block.channel < bounds.FirstX)
                {
                    return null;
                }
                if (block.channel > bounds.LastX)
                {
                    continue;
                }
                // In the after cell's block the scan starts just before it. For example,
                // startIndex 3 reads indices 2, 1, 0, while startIndex 0 gives -1, so that block
                // contributes nothing and the scan moves on to the previous block's last cell.
                int last = blockIndex == startBlock ? startIndex - 1 : block.Count() - 1;
                for (int i = last; i >= 0; i--)
                {
                    Cell cell = block.GetEvent(i);
                    if (cell.Column() < bounds.FirstY || cell.Column() > bounds.LastY)
                    {
                        continue;
                    }
                    if (cell.ValueKind2() != FillMode3.String)
                    {
                        continue;
                    }
                    if (cell.DisplayText() == text)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        // Without an after cell the scan starts from the last cell of the last block.
        for (int blockIndex = aeca.Count - 1; blockIndex >= 0; blockIndex--)
        {
            Track block = aeca.BlockAt(blockIndex);
            if (block.channel < bounds.FirstX)
            {
                return null;
            }
            if (block.channel > bounds.LastX)
            {
                continue;
            }
            for (int i = block.Count() - 1; i >= 0; i--)
            {
                Cell cell = block.GetEvent(i);
                if (cell.Column() < bounds.FirstY || cell.Column() > bounds.LastY)
                {
                    continue;
                }
                if (cell.ValueKind2() != FillMode3.String)
                {
                    continue;
                }
                if (cell.DisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// When reverse is true the comparison is plain equality of DisplayText() on String cells; '?'
    /// and '*' are not treated as wildcards on this path.
    /// </summary>
    public Cell FindWildcardReverse(string text, Cell after, bool reverse)
    {
        if (!reverse)
        {
            return FindWildcard(text, after);
        }
        if (after != null)
        {
            int startBlock = 0;
            int startIndex = -1;
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
            for (int blockIndex = startBlock; blockIndex >= 0; blockIndex--)
            {
                Track block = aeca.BlockAt(blockIndex);
                int last = blockIndex == startBlock ? startIndex - 1 : block.Count() - 1;
                for (int i = last; i >= 0; i--)
                {
                    Cell cell = block.GetEvent(i);
                    if (cell.ValueKind2() != FillMode3.String)
                    {
                        continue;
                    }
                    if (cell.DisplayText() == text)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        for (int blockIndex = aeca.Count - 1; blockIndex >= 0; blockIndex--)
        {
            Track block = aeca.BlockAt(blockIndex);
            for (int i = block.Count() - 1; i >= 0; i--)
            {
                Cell cell = block.GetEvent(i);
                if (cell.ValueKind2() != FillMode3.String)
                {
                    continue;
                }
                if (cell.DisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Case handling follows options.GetReady(). When it returns false, the search text and each
    /// DisplayText() are upper-cased before comparing, and CompareWildcard receives true as its
    /// third argument. When it returns true, comparison is exact.
    /// </summary>
    public Cell FindWithOptions(string text, Cell after, SearchOptions options)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (!options.GetReady())
        {
            // Done before the wildcard check; upper-casing leaves '?' and '*' unchanged, so their
            // detection is unaffected.
            text = text.ToUpper();
        }
        bool hasWildcards = text.IndexOfAny(new char[] { '?', '*' }) != -1;
        if (after != null)
        {
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < aeca.Count; blockIndex++)
        {
            Track block = aeca.BlockAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int i = first; i < block.Count(); i++)
            {
                Cell cell = block.GetEvent(i);
                if (cell.ValueKind2() != FillMode3.String)
                {
                    continue;
                }
                if (hasWildcards)
                {
                    if (TextHelpers.CompareWildcard(text, cell.DisplayText(), !options.GetReady()) != 0)
                    {
                        continue;
                    }
                    return cell;
                }
                if (!options.GetReady())
                {
                    if (cell.DisplayText().ToUpper() == text)
                    {
                        return cell;
                    }
                }
                else if (cell.DisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike the other searches, no kind filter is applied: every cell's DisplayText() is tested
    /// with StartsWith, so each cell in the scanned range must yield non-null display text.
    /// </summary>
    public Cell FindByPrefix(string text, Cell after)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < aeca.Count; blockIndex++)
        {
            Track block = aeca.BlockAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int i = first; i < block.Count(); i++)
            {
                Cell cell = block.GetEvent(i);
                if (cell.DisplayText().StartsWith(text))
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same scan as FindByPrefix, but DisplayText() is tested with EndsWith.
    /// </summary>
    public Cell FindBySuffix(string text, Cell after)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (after != null)
        {
            aeca.TryFindRunSpan(after.Row(), after.Column(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < aeca.Count; blockIndex++)
        {
            Track block = aeca.BlockAt(blockIndex);
            int first = blockIndex == startBlock ? startIndex + 1 : 0;
            for (int i = first; i < block.Count(); i++)
            {
                Cell cell = block.GetEvent(i);
                if (cell.DisplayText().EndsWith(text))
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Delegates to FindMatchingCellInRows, passing false as its third argument.
    /// </summary>
    public Cell Find(string text, Cell after)
    {
        return FindMatchingCellInRows(text, after, false);
    }
}
