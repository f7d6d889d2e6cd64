/*
 * Decodes one sequence of measured widths by matching it against pattern tables held by the
 * element, and returns every full width sequence that fits. BuildLayout sets static mode flags
 * from the element's orientation, then calls MatchPaths for the start pattern (group 0), for each
 * data row (group 1) and for the stop pattern (group 2). MatchPaths reads the composite flag to
 * pick its data candidates. The candidates matched for each row are then expanded into every
 * combination, wrapped in start, stop and edge widths. Any failed match returns null instead of a
 * partial result.
 */
using System;

internal class LayoutBuilder : LayoutBase
{
    /// <summary>
    /// Width placed at both ends of every returned row.
    /// </summary>
    private const int EdgeWidth = 100;
    /// <summary>
    /// Caps both the product of per-row candidate counts and the total number of slots, so the
    /// combination step cannot grow without bound.
    /// </summary>
    private const int MaxCombinations = 1024;

    /// <summary>
    /// These flags are static, so every instance shares them; each BuildLayout call overwrites them
    /// and MatchPaths reads composite from them.
    /// </summary>
    private static bool interleaved;
    private static bool leadingSpace;
    private static bool duplicateLast;
    private static bool defaultLeadingSpace;
    private static bool composite;

    public ElementList BuildLayout(sprᤸ widths, Element element)
    {
        // Each of the three groups supplies the candidates for one MatchPaths group, so an empty
        // group rejects the element up front.
        if (element.RightGroup().Count == 0 || element.LeftGroup().Count == 0 || element.CenterGroup().Count == 0)
        {
            return null;
        }

        if (!(element is BarcodeTableBase) && !(element is PatternBase))
        {
            return null;
        }

        EncodingMode mode = element.Orientation();
        interleaved = mode == EncodingMode.ᜑ || mode == EncodingMode.InterleavedA
            || mode == EncodingMode.InterleavedB || mode == EncodingMode.InterleavedC;
        leadingSpace = mode == EncodingMode.ᜂ || mode == EncodingMode.ᜃ || mode == EncodingMode.ᜁ;
        duplicateLast = mode == EncodingMode.ᜄ || mode == EncodingMode.ᜅ;
        defaultLeadingSpace = mode == EncodingMode.ᜀ;
        composite = element is spr៊;

        // Interleaved segments are split into two halves of equal length, so a row spans twice the
        // padding; for example, RightPadding 5 gives a 10-width segment matched as two 5-width
        // halves.
        int rowWidth = interleaved ? element.RightPadding() * 2 : element.RightPadding();

        // Match the start pattern.
        sprᤸ start = widths.ᜁ(0, element.LeftIndex() - 1);
        // When several start patterns tie, only the first is kept.
        PathList startPaths = MatchPaths(start, element, 0);
        if (startPaths == null || startPaths.Count == 0)
        {
            return null;
        }
        start = startPaths.ᜀ(0);

        SlotList slots = new SlotList();
        int row = 1;
        int position = element.LeftIndex();
        // In the leading-space modes one width after the start and after each row is skipped here;
        // the build step later restores it as a literal 1.
        if (leadingSpace || defaultLeadingSpace)
        {
            position++;
        }

        // Number of data rows read before the composite separator; composite modes other than the
        // three listed are rejected.
        int separatorRow = 0;
        if (composite)
        {
            EncodingMode compositeMode = element.Orientation();
            if (compositeMode == EncodingMode.ᜇ)
            {
                separatorRow = 4;
            }
            else if (compositeMode == EncodingMode.ᜈ || compositeMode == EncodingMode.Default2)
            {
                separatorRow = 6;
            }
            else
            {
                return null;
            }
        }

        int rowsSinceSeparator = 0;
        // Also passed to MatchPaths as useParts, so rows before the separator match Parts() and
        // rows after it match Lines().
        bool separatorPending = true;
        // Half of LeftPadding rounded up, reserved for the stop pattern; for example, 7 gives 4.
        int stopLength = (element.LeftPadding() + 1) / 2;

        // Match the data symbols one after another.
        while (position < widths.ᜄ() - rowWidth - stopLength + 1)
        {
            int before = slots.Count;
            sprᤸ segment = widths.ᜁ(position, position + rowWidth - 1);

            if (interleaved)
            {
                // Widths at indices 0, 2, 4 and so on go to even, and the rest go to odd.
                sprᤸ even = new sprᤸ();
                sprᤸ odd = new sprᤸ();
                for (int i = 0; i < segment.ᜄ(); i++)
                {
                    if (i % 2 == 0)
                    {
                        even.Add(segment.ᜀ(i));
                    }
                    else
                    {
                        odd.Add(segment.ᜀ(i));
                    }
                }

                PathList evenPaths = MatchPaths(even, (BarcodeTableBase)element, 1);
                if (evenPaths == null || evenPaths.Count == 0)
                {
                    return null;
                }

                PathList oddPaths = MatchPaths(odd, (BarcodeTableBase)element, 1);
                if (oddPaths == null || oddPaths.Count == 0)
                {
                    return null;
                }

                // Every even path is combined with every odd path when merged.
                PathList merged = new PathList();
                // Every pair of even and odd paths is re-interleaved, so 2 even and 3 odd paths
                // give 6 slots for this row.
                for (int i = 0; i < evenPaths.Count; i++)
                {
                    for (int k = 0; k < oddPaths.Count; k++)
                    {
                        sprᤸ path = new sprᤸ();
                        for (int j = 0; j < segment.ᜄ() / 2; j++)
                        {
                            path.Add(evenPaths.ᜀ(i).ᜀ(j));
                            path.Add(oddPaths.ᜀ(k).ᜀ(j));
                        }
                        merged.Add(path);
                    }
                }

                foreach (sprᤸ path in merged)
                {
                    slots.Add(new Slot(row, path));
                }
            }
            else
            {
                // When separatorRow rows have been read, the separator widths are skipped once;
                // reaching the count a second time ends the data loop.
                if (composite && rowsSinceSeparator == separatorRow)
                {
                    if (!separatorPending)
                    {
                        break;
                    }

                    position += ((spr៊)element).Values();
                    rowsSinceSeparator = 0;
                    separatorPending = false;
                    // Skips the increments below, so the separator does not use up a row number.
                    continue;
                }

                PathList paths = MatchPaths(segment, element, 1, separatorPending);
                if (paths == null || paths.Count == 0)
                {
                    return null;
                }

                foreach (sprᤸ path in paths)
                {
                    slots.Add(new Slot(row, path));
                }
            }

            // A row that added no slot stops the whole decode.
            if (before == slots.Count)
            {
                return null;
            }

            row++;
            position += rowWidth;
            rowsSinceSeparator++;
            if (leadingSpace || defaultLeadingSpace)
            {
                position++;
            }
        }

        if (slots.Count == 0)
        {
            return null;
        }

        // Limit the number of row combinations.
        long combinations = 1L;
        int firstKey = slots.MinKey();
        int lastKey = slots.MaxKey();
        for (int key = firstKey; key <= lastKey; key++)
        {
            combinations *= slots.FilterByKey(key).Count;
            if (combinations <= 0L || combinations > MaxCombinations || slots.Count > MaxCombinations)
            {
                return null;
            }
        }

        // Match the stop pattern.
        int stopEnd = Math.Min(widths.Count - 1, position + element.LeftPadding() - 1);
        sprᤸ stop = widths.ᜁ(position, stopEnd);
        if (stop.Count < stopLength)
        {
            return null;
        }

        PathList stopPaths = MatchPaths(stop, element, 2);
        if (stopPaths == null || stopPaths.Count == 0)
        {
            return null;
        }
        stop = stopPaths.ᜀ(0);

        // Build every combination of the matched symbols.
        ElementList rows = new ElementList();
        // Rows start from the first key's candidates. A key with one candidate is appended to
        // every row. A key with several candidates clones the current rows once per candidate, so
        // 2 rows and 3 candidates become 6.
        int minKey = slots.MinKey();
        int maxKey = slots.MaxKey();
        for (int key = minKey; key <= maxKey; key++)
        {
            SlotList current = slots.FilterByKey(key);
            if (key == minKey)
            {
                foreach (Slot slot in current)
                {
                    rows.Add(new ScaledIntList(slot.Content));
                }

                // Puts back the single width skipped after each symbol while the data rows were
                // being read.
                if (leadingSpace || defaultLeadingSpace)
                {
                    foreach (ScaledIntList item in rows)
                    {
                        item.Add(1);
                    }
                }
            }
            else if (current.Count == 1)
            {
                foreach (ScaledIntList item in rows)
                {
                    item.AddRange(current.ᜀ(0).Content.ᜂ());
                }

                if (leadingSpace || defaultLeadingSpace)
                {
                    foreach (ScaledIntList item in rows)
                    {
                        item.Add(1);
                    }
                }
            }
            else
            {
                ElementList expanded = new ElementList();
                for (int i = 0; i < current.Count; i++)
                {
                    Slot slot = current.ᜀ(i);
                    ElementList copies = rows.Clone();
                    foreach (ScaledIntList copy in copies)
                    {
                        copy.AddRange(slot.Content.ᜂ());
                    }

                    if (leadingSpace || defaultLeadingSpace)
                    {
                        foreach (ScaledIntList copy in copies)
                        {
                            copy.Add(1);
                        }
                    }

                    foreach (ScaledIntList copy in copies)
                    {
                        expanded.Add(copy);
                    }
                }
                rows = expanded;
            }

            // Row keys start at 1, so the first quiet-zone entry is appended right after the
            // separatorRow-th data row, where the separator widths were skipped.
            if (composite && key == separatorRow)
            {
                foreach (ScaledIntList item in rows)
                {
                    item.AddRange(((spr៊)element).QuietZone().ᜀ(0).ᜂ());
                }
            }
        }

        // Restores the width skipped right after the start pattern; the start widths are then
        // inserted in front of it.
        if (leadingSpace || defaultLeadingSpace)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                rows.ᜀ(i).Insert(0, 1);
            }
        }

        // Add the start and stop patterns.
        foreach (ScaledIntList item in rows)
        {
            // Inserting at index 0 in reverse order leaves the start widths in their original
            // order.
            for (int i = start.ᜄ() - 1; i >= 0; i--)
            {
                item.Insert(0, start.ᜀ(i));
            }
            item.AddRange(stop.ᜂ());
        }

        foreach (ScaledIntList item in rows)
        {
            item.Insert(0, EdgeWidth);
            item.Add(EdgeWidth);
        }

        if (!duplicateLast)
        {
            return rows;
        }

        // The clone is taken before the insert below and appended after it, so the modified rows
        // come first, followed by the copies taken before the insert.
        ElementList originals = rows.Clone();
        foreach (ScaledIntList item in rows)
        {
            item.Items().Insert(item.Items().ᜄ() - 1, start.ᜃ());
        }
        rows.AddRange(originals);

        return rows;
    }

    /// <summary>
    /// Matches with useParts false, so composite data rows use Lines().
    /// </summary>
    private static PathList MatchPaths(sprᤸ widths, Element element, int group)
    {
        return MatchPaths(widths, element, group, false);
    }

    private static PathList MatchPaths(sprᤸ widths, Element element, int group, bool useParts)
    {
        PathList candidates = new PathList();
        // Any group other than 0, 1 or 2 leaves the candidate list empty.
        switch (group)
        {
            case 0:
                foreach (sprᤸ pattern in element.LeftGroup())
                {
                    candidates.Add(pattern.ᜁ());
                }
                break;
            case 1:
                if (composite)
                {
                    spr៊ table = (spr៊)element;
                    if (useParts)
                    {
                        foreach (sprᤸ pattern in table.Parts())
                        {
                            candidates.Add(pattern.ᜁ());
                        }
                    }
                    else
                    {
                        foreach (sprᤸ pattern in table.Lines())
                        {
                            candidates.Add(pattern.ᜁ());
                        }
                    }
                }
                else
                {
                    foreach (sprᤸ pattern in element.RightGroup())
                    {
                        candidates.Add(pattern.ᜁ());
                    }
                }
                break;
            case 2:
                foreach (sprᤸ pattern in element.CenterGroup())
                {
                    candidates.Add(pattern.ᜁ());
                }
                break;
        }

        // Normalize the measured widths to module units.
        float ratio = (float)candidates.ᜀ(0).Count / (float)widths.Count;
        float unit = (float)widths.ᜅ() / (float)candidates.ᜀ(0).ᜅ() * ratio;
        float[] normalized = new float[widths.ᜄ()];
        for (int i = 0; i < widths.ᜄ(); i++)
        {
            normalized[i] = widths.ᜀ(i) / unit;
        }

        // The acceptance limit is a third of the first candidate's ᜅ() value, divided by ratio.
        float tolerance = candidates.ᜀ(0).ᜅ() / 3f / ratio;
        SymbolList matches = new SymbolList();
        foreach (sprᤸ candidate in candidates)
        {
            float deviation = 0f;
            bool accepted = true;
            for (int i = 0; i < normalized.Length; i++)
            {
                // The deviation is the running sum of absolute differences, and the comparison
                // stops as soon as that sum passes the tolerance.
                deviation += Math.Abs(candidate.ᜀ(i) - normalized[i]);
                if (deviation > tolerance)
                {
                    accepted = false;
                    break;
                }
            }

            if (accepted)
            {
                matches.Add(new GlyphScale(candidate, deviation));
            }
        }

        if (matches.Count == 0)
        {
            return null;
        }

        if (matches.Count == 1)
        {
            PathList single = new PathList();
            single.Add(matches.ᜀ(0).Glyph);
            return single;
        }

        // Keep only the closest matches.
        float best = float.MaxValue;
        for (int i = 0; i < matches.Count; i++)
        {
            if (matches.ᜀ(i).Scale < best)
            {
                best = matches.ᜀ(i).Scale;
            }
        }

        PathList result = new PathList();
        for (int i = 0; i < matches.Count; i++)
        {
            if (Math.Abs(matches.ᜀ(i).Scale - best) <= 0.01 && !result.ContainsPath(matches.ᜀ(i).Glyph))
            {
                result.Add(matches.ᜀ(i).Glyph);
            }
        }

        return result;
    }

    public LayoutBuilder()
    {
    }

    static LayoutBuilder()
    {
    }
}
