/*
 * Decodes one-dimensional barcode symbols from a row of element widths taken from a document.
 * Decode picks one mode or tries several in turn, and for each it calls DecodeRow. DecodeRow scans
 * the row, and rescaled copies of it when the fallback is on, for a start pattern that has a quiet
 * zone before it. It then reads data characters until a stop pattern with a trailing quiet zone
 * closes the symbol. FindPattern turns a window of widths into whole-module counts using
 * EstimateModule, hashes them and looks the hash up in a sorted table, and that index picks the
 * character from a parallel value table.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class BarcodeEncoder5
{

    /// <summary>
    /// The fallback runs only when every bit of settings.Orientation() is also set in this mask.
    /// </summary>
    internal const EncodingMode DefaultModeMask = EncodingMode.Mode4 | EncodingMode.Mode5 | EncodingMode.Mode6 | EncodingMode.Mode9 | EncodingMode.Mode14;

    /// <summary>
    /// Off by default, so DecodeRow scans only the raw row unless this is set.
    /// </summary>
    internal static bool UseFallbackMode = false;

    /// <summary>
    /// The order in which Decode tries modes when tryAllModes is set.
    /// </summary>
    internal static EncodingMode2[] ModeTables = new EncodingMode2[4] { EncodingMode2.First, EncodingMode2.Second, EncodingMode2.Third, EncodingMode2.Fourth };

    /// <summary>
    /// Without tryAllModes only EncodingMode2.First is tried; otherwise modes run in ModeTables
    /// order and the first one that yields any item wins.
    /// </summary>
    internal static PathBuilderList Decode(Document2 document, bool tryAllModes, PatternBase settings)
    {
        PathBuilderList result = new PathBuilderList();
        if (!tryAllModes)
        {
            PathBuilderList items = DecodeRow(document, EncodingMode2.First, settings);
            if (items != null && items.Count > 0)
            {
                result.AddRange(items);
            }
            return result;
        }

        for (int modeIndex = 0; modeIndex < ModeTables.Length; modeIndex++)
        {
            // Stops as soon as an earlier mode has produced items, so later modes never add to the
            // result.
            if (result.Count != 0)
            {
                break;
            }
            PathBuilderList items = DecodeRow(document, ModeTables[modeIndex], settings);
            if (items != null && items.Count > 0)
            {
                result.AddRange(items);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns null when the row is shorter than settings.StartIndex(), and an empty list when
    /// nothing decodes. The mode is only passed on to OnIncompleteSymbol.
    /// </summary>
    private static PathBuilderList DecodeRow(Document2 document, EncodingMode2 mode, PatternBase settings)
    {
        PathBuilderList result = new PathBuilderList();
        int rowIndex = document.RowIndex();
        IntList row = document.GetRow(rowIndex);
        if (row.Count < settings.StartIndex())
        {
            return null;
        }

        // Path 0 is always the original row; path k > 0 is candidate k - 1, which is why scales is
        // indexed with pathIndex - 1 below.
        PathList paths = new PathList();
        paths.Add(row);
        FloatList scales = new FloatList();

        if (UseFallbackMode
            && document is BoundsShape
            && ((long)DefaultModeMask & (long)settings.Orientation()) == (long)settings.Orientation())
        {
            ElementList candidates = new ElementList();
            // Any exception from either encode is discarded, and whatever candidates were gathered
            // before it are kept.
            try
            {
                ElementList split = Encoder.Encode(new ScaledIntList(row), Encoder.EncodeMode.Forward, settings);
                if (split != null)
                {
                    candidates.AddRange(split);
                }
                split = Encoder.Encode(new ScaledIntList(row), Encoder.EncodeMode.Backward, settings);
                if (split != null)
                {
                    candidates.AddRange(split);
                }
            }
            catch
            {
            }

            // Removes later duplicates and keeps the first occurrence. After a removal, i-- and
            // the loop's i++ recheck the same index. For example, with A, B, A′ where A′ matches
            // A, A′ is dropped at i = 2 and the loop ends with two items.
            for (int i = 1; i < candidates.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    if (candidates.ItemAt(i).Items.SameAs(candidates.ItemAt(j).Items))
                    {
                        candidates.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }

            foreach (ScaledIntList candidate in candidates)
            {
                paths.Add(candidate.Items);
            }
            foreach (ScaledIntList candidate in candidates)
            {
                scales.Add(candidate.Scale);
            }
        }

        for (int pathIndex = 0; pathIndex < paths.Count; pathIndex++)
        {
            IntList path = paths.PathAt(pathIndex);
            int start = 0;
            while (true)
            {
                // Start patterns are matched against table 3, and the returned index selects the
                // start character from table 4.
                start = FindStart(path, start, settings, settings.RangeSet().TableAt(3));
                if (start < 0)
                {
                    break;
                }
                int startPattern = FindPattern(path, start, settings, settings.RangeSet().TableAt(3), 1);
                char startChar = (char)settings.RangeSet().TableAt(4).ValueAt(startPattern);
                // A start found too near the end of the path cannot hold a symbol, so the scan of
                // this path ends.
                if (start + settings.StartIndex() > path.Count)
                {
                    break;
                }

                bool found = false;
                // The quiet zone is tested over the elements of the start character. If it fails,
                // found stays false and the scan resumes one element later.
                if (HasLeadingQuietZone(path, start, start + settings.MeasureChar(startChar) - 1, settings))
                {
                    char current = startChar;
                    int position = start;
                    CharList chars = new CharList();
                    while (true)
                    {
                        // Skips the elements of the previous character plus settings.Revision()
                        // separator elements before the next lookup.
                        position += settings.MeasureChar(current) + settings.Revision();
                        // Data characters are matched against the left table tied to the start
                        // character and decoded through the matching right table, using the same
                        // index.
                        int dataIndex = FindPattern(path, position, settings, settings.GetLeftData(startChar), 2);
                        int stopIndex = FindPattern(path, position, settings, settings.RangeSet().TableAt(5), 3);
                        if (position >= path.Count || (dataIndex < 0 && stopIndex < 0))
                        {
                            break;
                        }

                        // A stop is accepted only after at least one data character. With no
                        // characters read yet, a stop match falls through to the data check.
                        if (stopIndex >= 0 && chars.Count > 0)
                        {
                            // A stop without trailing clearance ends the attempt and reports the
                            // characters read so far as an incomplete symbol.
                            if (!HasTrailingQuietZone(path, position, position + settings.ModuleWidth() - 1, settings))
                            {
                                OnIncompleteSymbol(settings, mode, document, chars, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 19));
                                break;
                            }
                            current = (char)settings.RangeSet().TableAt(6).ValueAt(stopIndex);
                            found = true;
                            // The item spans from the first start element to the last element of
                            // the stop character.
                            BarcodeItem item = new BarcodeItem(chars.AsCharArray(), start, position + settings.MeasureChar(current) - 1, startChar, current, settings.Orientation());
                            // Items from the raw row get scale 100; items from a rescaled
                            // candidate get that candidate's scale.
                            item.Scale(pathIndex > 0 ? scales.ValueAt(pathIndex - 1) : 100f);
                            BoundsShape shape = (object)document as BoundsShape;
                            if (shape != null)
                            {
                                item.Rank(shape.Scale);
                            }
                            result.Add(item);
                            // Scanning resumes right after the stop character, and found = true
                            // stops the extra start++ below.
                            start = position + settings.MeasureChar(current);
                            break;
                        }

                        if (dataIndex < 0)
                        {
                            if (chars.Count > 0)
                            {
                                OnIncompleteSymbol(settings, mode, document, chars, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 19));
                            }
                            break;
                        }

                        current = (char)settings.GetRightData(startChar).ValueAt(dataIndex);
                        chars.Add(current);
                    }
                }

                if (!found)
                {
                    start++;
                }
            }
        }
        return result;
    }

    // The same decoder in the call forms other symbologies use.
    internal static PathBuilderList CollectItems(Document2 document, bool tryAllModes, PatternBase settings) { return Decode(document, tryAllModes, settings); }
    internal static PathBuilderList SplitItems(Document2 document, bool tryAllModes, PatternBase settings) { return Decode(document, tryAllModes, settings); }
    internal static PathBuilderList Scan(Document2 document, bool tryAllModes, PatternBase settings) { return Decode(document, tryAllModes, settings); }
    internal static void ProcessPartial(Element settings, EncodingMode2 mode, Document2 document, CharList chars, string message) { OnIncompleteSymbol(settings, mode, document, chars, message); }

    /// <summary>
    /// Called with the characters read when a symbol breaks off. Its body is empty, so partial
    /// reads are not kept.
    /// </summary>
    internal static void OnIncompleteSymbol(Element settings, EncodingMode2 mode, Document2 document, CharList chars, string message)
    {
    }

    /// <summary>
    /// Tries each position from start onward while more than DefaultWidth values remain from it,
    /// and returns the first position where a start pattern matches, or -1.
    /// </summary>
    private static int FindStart(IntList row, int start, PatternBase settings, IntList patterns)
    {
        for (int position = start; position + settings.DefaultWidth() < row.Count; position++)
        {
            if (FindPattern(row, position, settings, patterns, 1) >= 0)
            {
                return position;
            }
        }
        return -1;
    }

    /// <summary>
    /// The kind picks the window width and the wide/narrow counts: 1 for start, 2 for data, 3 for
    /// stop. Any other kind throws. Returns the index of the matching entry in patterns, or -1 when
    /// the window runs past the row, a width is far too wide, or no entry matches.
    /// </summary>
    private static int FindPattern(IntList row, int position, PatternBase settings, IntList patterns, int kind)
    {
        settings.MarginLeft();
        float tolerance = settings.MarginRight();
        int width;
        int wideCount;
        int narrowCount;
        if (kind == 1)
        {
            width = settings.DefaultWidth();
            wideCount = settings.GetRight();
            narrowCount = settings.GetBottom();
        }
        else if (kind == 2)
        {
            width = settings.BarWidth();
            wideCount = settings.GetLeft();
            narrowCount = settings.GetTop();
        }
        else if (kind == 3)
        {
            width = settings.ModuleWidth();
            wideCount = settings.GetFront();
            narrowCount = settings.GetBack();
        }
        else
        {
            throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 19));
        }

        // A window that would run past the end of the row cannot match.
        if (position + width > row.Count)
        {
            return -1;
        }

        int[] widths = new int[width];
        for (int i = 0; i < width; i++)
        {
            widths[i] = row.ValueAt(position + i);
        }
        float module = EstimateModule(width, widths, narrowCount, wideCount);

        StringBuilder pattern = new StringBuilder();
        for (int i = 0; i < width; i++)
        {
            int units = 0;
            float remaining = widths[i];
            // Widths up to half a module beyond tolerance × module are clamped to that limit;
            // anything wider rejects the whole window.
            if (remaining > module * tolerance)
            {
                if (remaining > module * (tolerance + 0.5))
                {
                    return -1;
                }
                remaining = module * tolerance;
            }
            // Counts whole modules, then adds one more if the remainder is within half a module of
            // a full module. With module 10: width 20 gives 2, width 16 gives 2 (remainder 6), and
            // width 14 gives 1 (remainder 4).
            while (remaining > module)
            {
                units++;
                remaining -= module;
            }
            if (Math.Abs(remaining - module) < module * 0.5f)
            {
                units++;
            }
            // Each element's unit count becomes one character offset from a fixed base, so the
            // string encodes the window's shape.
            pattern.Append((char)(113 + units));
        }

        if (pattern.Length <= 0)
        {
            return -1;
        }

        char[] patternChars = pattern.ToString().ToCharArray();
        byte[] bytes = Encoding.Unicode.GetBytes(patternChars);
        // Doubling the buffer leaves zero bytes past the data, so the 4-byte reads below can
        // overrun the real bytes without leaving the array.
        byte[] padded = new byte[bytes.Length * 2];
        Array.Copy(bytes, padded, bytes.Length);
        int offset = 0;
        int hash1 = 352654597;
        int hash2 = hash1;
        int remainingChars = patternChars.Length;
        // Each pass mixes two characters into hash1 and the next two into hash2. With 5
        // characters, the first pass takes characters 0–3 and the second pass mixes character 4,
        // plus zero padding, into hash1 alone.
        while (remainingChars > 0)
        {
            hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ BitConverter.ToInt32(padded, offset);
            if (remainingChars <= 2)
            {
                break;
            }
            hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ BitConverter.ToInt32(padded, offset + 4);
            offset += 8;
            remainingChars -= 4;
        }
        int hash = hash1 + hash2 * 1566083941;

        // patterns is searched by binary search, so it must be sorted ascending. The returned
        // position also indexes the companion value tables.
        int index = patterns.BinarySearch(0, patterns.Count, hash, null);
        if (index < 0)
        {
            return -1;
        }
        return index;
    }

    /// <summary>
    /// Starts from the smallest width and folds in each of the next narrowCount - 1 smallest widths
    /// that are under 1.2 × the running value, averaging pairwise. For example, widths 10, 11, 30
    /// with narrowCount 2 give 10.5. Requires count ≥ 1.
    /// </summary>
    private static float EstimateModule(int count, int[] widths, int narrowCount, int wideCount)
    {
        int[] order = new int[count];
        int[] sorted = new int[count];
        for (int i = 0; i < count; i++)
        {
            order[i] = i;
            sorted[i] = widths[i];
        }

        // Sorts ascending while permuting order alongside, so order[i] holds the original index of
        // the i-th smallest width.
        for (int i = 0; i < count; i++)
        {
            for (int j = i; j < count; j++)
            {
                if (sorted[j] < sorted[i])
                {
                    int swap = sorted[i];
                    sorted[i] = sorted[j];
                    sorted[j] = swap;
                    swap = order[i];
                    order[i] = order[j];
                    order[j] = swap;
                }
            }
        }

        float module = widths[order[0]];
        for (int i = 1; i < narrowCount; i++)
        {
            if (widths[order[i]] < module * 1.2f)
            {
                module = (module + widths[order[i]]) / 2f;
            }
        }

        // Shrinks the estimate by 10% when both counts are zero, and enlarges it by 10% when every
        // element counts as narrow.
        if (wideCount == 0 && narrowCount == 0)
        {
            module *= 0.9f;
        }
        else if (narrowCount == count)
        {
            module *= 1.1f;
        }
        return module;
    }

    private static bool HasLeadingQuietZone(IntList row, int first, int last, PatternBase settings)
    {
        return HasQuietZone(row, first, last, first - 1, settings, 1);
    }

    private static bool HasTrailingQuietZone(IntList row, int first, int last, PatternBase settings)
    {
        return HasQuietZone(row, first, last, last + 1, settings, 2);
    }

    /// <summary>
    /// Side 1 checks the gap before the pattern and side 2 the gap after it. The shortcut cases
    /// accept a pattern that touches either end of the row, or a gap followed by a zero value.
    /// Otherwise the gap width must reach ScaleFactor × the module estimated from the pattern's own
    /// widths.
    /// </summary>
    private static bool HasQuietZone(IntList row, int first, int last, int gapIndex, PatternBase settings, int side)
    {
        float scale = settings.ScaleFactor();
        int wideCount;
        int narrowCount;
        if (side == 1)
        {
            wideCount = settings.GetRight();
            narrowCount = settings.GetBottom();
        }
        else if (side == 2)
        {
            wideCount = settings.GetBack();
            narrowCount = settings.GetBack();
        }
        else
        {
            throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 13));
        }

        if (first == 0 && gapIndex == -1)
        {
            return true;
        }
        if (first == 1 && gapIndex == 0)
        {
            return true;
        }
        if (last == row.Count - 2)
        {
            return true;
        }
        if (last == row.Count - 1 && gapIndex == row.Count)
        {
            return true;
        }
        if (gapIndex + 1 < row.Count && row.ValueAt(gapIndex + 1) == 0)
        {
            return true;
        }

        int count = last - first + 1;
        int[] widths = new int[count];
        for (int i = 0; i < count; i++)
        {
            widths[i] = row.ValueAt(first + i);
        }
        float module = EstimateModule(count, widths, narrowCount, wideCount);
        return row.ValueAt(gapIndex) >= scale * module;
    }
}
