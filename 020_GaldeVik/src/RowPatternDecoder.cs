/*
 * Decodes text from one row of bar and space widths taken from an image, using pattern tables and
 * limits held in a sprᝬ settings object. Decode tries one scan mode or several, and hands each
 * mode to DecodeMode. DecodeMode may add extra thresholded rows, then walks each row: it finds a
 * start pattern, checks the quiet zone before it, and reads data characters until a stop pattern
 * with a trailing quiet zone closes a result. MatchPattern sorts a run of widths into wide and
 * narrow, hashes that pattern and looks the hash up in a sorted table; the index it returns
 * selects characters from tables in settings that line up with it.
 */
using System;
using System.Text;
using GaldeVik.WebUI;

class RowPatternDecoder
    {
/// <summary>
/// Used as a bit mask: the adaptive path runs only when every bit of settings.ᜀ() also lies inside
/// this mask.
/// </summary>
internal const sprᜤ AdaptiveThresholdTypes = (sprᜤ)0xFF000F;

    /// <summary>
    /// Off by default, so DecodeMode reads only the image's own row unless this static flag is set.
    /// </summary>
    internal static bool UseAdaptiveThresholds = false;

    /// <summary>
    /// The order in which Decode tries modes when tryAllModes is true.
    /// </summary>
    internal static sprស[] ScanModes = { sprស.ᜀ, sprស.ᜁ, sprស.ᜂ, sprស.ᜃ };

    internal static sprᣔ Decode(ec image, bool tryAllModes, sprᝬ settings) // throws sprᤩ
    {
        sprᣔ results = new sprᣔ();
        // With tryAllModes false only sprស.ᜀ is tried; a null or empty result gives an empty
        // collection, not null.
        if (!tryAllModes)
        {
            sprᣔ found = DecodeMode(image, sprស.ᜀ, settings);
            if (found != null && found.Count > 0)
            {
                results.AddRange(found);
            }
            return results;
        }

        // Stops at the first mode that yields any result, so later modes run only while results
        // are still empty.
        for (int i = 0; i < ScanModes.Length && results.Count == 0; i++)
        {
            sprᣔ result = DecodeMode(image, ScanModes[i], settings);
            if (result != null && result.Count > 0)
            {
                results.AddRange(result);
            }
        }
        return results;
    }

    private static sprᣔ DecodeMode(ec image, sprស mode, sprᝬ settings) //throws sprᤩ
    {
        int messageKey = 4;
        sprᣔ results = new sprᣔ();
        int row = image.ᜃ();
        sprᤸ rowCounts = image.ᜀ(row);
        // A row with fewer counts than settings.ᜟ() cannot hold a symbol, so the mode gives null,
        // which Decode treats as no result.
        if (rowCounts.Count < settings.ᜟ())
        {
            return null;
        }

        ia countRows = new ia();
        countRows.Add(rowCounts);
        sprᜳ rowScores = new sprᜳ();

        // Example of the mask test: if settings.ᜀ() were 0x5, then 0xFF000F & 0x5 is 0x5 and the
        // test passes; a value with any bit outside the mask fails it.
        if (UseAdaptiveThresholds && image is sprᣩ && (AdaptiveThresholdTypes & settings.ᜀ()) == settings.ᜀ())
        {
            sprᡵ thresholded = new sprᡵ();
            // Any exception from the two calls is swallowed, so rows gathered before it are kept
            // and decoding goes on.
            try
            {
                sprᡵ partial = ix.ᜁ(new spr៨(rowCounts), ix.iy.ᜀ, settings);
                if (partial != null)
                {
                    thresholded.AddRange(partial);
                }

                partial = ix.ᜁ(new spr៨(rowCounts), ix.iy.ᜁ, settings);
                if (partial != null)
                {
                    thresholded.AddRange(partial);
                }
            }
            catch
            {
            }

            // Drop thresholded rows whose counts repeat an earlier one.
            for (int i = 1; i < thresholded.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    if (thresholded.ᜀ(i).ᜃ().ᜀ(thresholded.ᜀ(j).ᜃ()))
                    {
                        thresholded.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }

            // Rows and scores are appended in the same order, so rowScores entry k belongs to
            // countRows entry k + 1, because entry 0 is the image's own row.
            foreach (spr៨ result in thresholded)
            {
                countRows.Add(result.ᜃ());
            }

            foreach (spr៨ result in thresholded)
            {
                rowScores.Add(result.ᜁ());
            }
        }

        for (int rowIndex = 0; rowIndex < countRows.Count; rowIndex++)
        {
            sprᤸ counts = countRows.ᜀ(rowIndex);
            int position = 0;
            // Each pass resumes the search at position, which either moves one count on or jumps
            // past a decoded symbol.
            while ((position = FindStartPattern(counts, position, settings, settings.ᜇ().ᜀ(3))) >= 0)
            {
                // MatchPattern returns an index into the start table, and the same index picks the
                // start character from the table that lines up with it.
                char startChar = (char)settings.ᜇ().ᜀ(4).ᜀ(MatchPattern(counts, position, settings, settings.ᜇ().ᜀ(3), 1));
                // Too few counts remain after the start for a full symbol, so scanning this row
                // ends.
                if (position + settings.ᜟ() > counts.Count)
                {
                    break;
                }

                bool found = false;
                if (HasLeadingQuietZone(counts, position, position + settings.ᜀ(startChar) - 1, settings))
                {
                    float errorSum = 0f;
                    char lastChar = startChar;
                    int charPosition = position;
                    sprᠼ text = new sprᠼ();
                    // Each step moves past the previous character's width plus settings.ᜊ(); when
                    // that runs off the row the start is abandoned and position moves on by one.
                    while ((charPosition = charPosition + (settings.ᜀ(lastChar) + settings.ᜊ())) < counts.Count)
                    {
                        float error = 0f;
                        // The data table depends on the start character, and error collects the
                        // squared deviations for this match.
                        int dataIndex = MatchPattern(counts, charPosition, settings, settings.ᜄ(startChar), 2, ref error);
                        int stopIndex = MatchPattern(counts, charPosition, settings, settings.ᜇ().ᜀ(5), 3);
                        // A stop is accepted only after at least one data character, so a stop
                        // found right after the start is ignored.
                        bool stopFound = stopIndex >= 0 && text.Count > 0;

                        if (stopFound && HasTrailingQuietZone(counts, charPosition, charPosition + settings.ᜈ() - 1, settings))
                        {
                            lastChar = (char)settings.ᜇ().ᜀ(6).ᜀ(stopIndex);
                            found = true;
                            // The symbol ends at the last count of the stop character; the error
                            // is averaged per data character, and text.Count is at least one here.
                            sprឯ result = new sprឯ(text.ᜀ(), position, charPosition + settings.ᜀ(lastChar) - 1, startChar, lastChar, settings.ᜀ(), errorSum / text.Count);
                            // The image's own row scores 100; a thresholded row takes its score
                            // from rowScores, shifted by one as noted above.
                            result.ᜀ(rowIndex > 0 ? rowScores.ᜀ(rowIndex - 1) : 100f);
                            if (image is sprᣩ)
                            {
                                result.ᜁ(((sprᣩ)image).ᜋ());
                            }
                            results.Add(result);
                            // Scanning resumes just after the stop, and found keeps position from
                            // also being incremented.
                            position = charPosition + settings.ᜀ(lastChar);
                            break;
                        }

                        // No data character matched: any partial text goes to io.ᜀ, and this start
                        // attempt ends.
                        if (dataIndex < 0)
                        {
                            if (text.Count > 0)
                            {
                                io.ᜀ(settings, mode, image, text, BarCodeHtmlHelper.b("", messageKey));
                            }
                            break;
                        }

                        lastChar = (char)settings.ᜃ(startChar).ᜀ(dataIndex);
                        text.Add(lastChar);
                        // When a stop matched but its trailing quiet zone failed, the character is
                        // still added, but its error is left out of the average.
                        if (!stopFound)
                        {
                            errorSum += error;
                        }
                    }
                }

                if (!found)
                {
                    position++;
                }
            }
        }
        return results;
    }

    private static int FindStartPattern(sprᤸ counts, int start, sprᝬ settings, sprᤸ patterns)
    {
        // Start candidates are tried one count at a time, and only where the start's element count
        // still leaves room in the row.
        for (int position = start; position + settings.ᜉ() < counts.Count; position++)
        {
            float error = 0f;
            if (MatchPattern(counts, position, settings, patterns, 1, ref error) >= 0)
            {
                return position;
            }
        }
        return -1;
    }

    private static int MatchPattern(sprᤸ counts, int start, sprᝬ settings, sprᤸ patterns, int kind)
    {
        float error = 0f;
        return MatchPattern(counts, start, settings, patterns, kind, ref error);
    }

    /// <summary>
    /// Returns the table index of the matched pattern or -1, and on a match adds to error rather
    /// than resetting it. kind 1, 2 and 3 pick the element count and wide-element limits for start,
    /// data and stop patterns.
    /// </summary>
    private static int MatchPattern(sprᤸ counts, int start, sprᝬ settings, sprᤸ patterns, int kind, ref float error)
    {
        int messageKey = 0;
        float minRatio = settings.pt();
        float maxRatio = settings.pu();
        int elementCount, minWide, maxWide;
        if (kind == 1)
        {
            elementCount = settings.ᜉ();
            minWide = settings.ᜍ();
            maxWide = settings.ᜌ();
        }
        else if (kind == 2)
        {
            elementCount = settings.pr();
            minWide = settings.ᜐ();
            maxWide = settings.ᜎ();
        }
        else if (kind == 3)
        {
            elementCount = settings.ᜈ();
            minWide = settings.qa();
            maxWide = settings.qb();
        }
        else
        {
            throw new sprᤩ(BarCodeHtmlHelper.b("", messageKey));
        }

        // The pattern would run past the row, so there is no match.
        if (start + elementCount > counts.Count)
        {
            return -1;
        }

        int[] widths = new int[elementCount];
        int[] original = new int[elementCount];
        float total = 0f;
        for (int i = 0; i < elementCount; ++i)
        {
            widths[i] = counts.ᜀ(start + i);
            original[i] = counts.ᜀ(start + i);
            total += widths[i];
        }

        // The first attempt uses the mean width as threshold; the second uses the root mean square
        // (see the end of the loop).
        float threshold = total / elementCount;
        for (int attempt = 0; attempt < 2; attempt++)
        {
            // With no wide-count limits the threshold is raised by 10%, and when every element may
            // be wide it is lowered by 10%; this applies in both attempts.
            if (minWide == 0 && maxWide == 0)
            {
                threshold *= 1.1f;
            }
            else if (maxWide == elementCount)
            {
                threshold *= 0.9f;
            }

            // Elements above the threshold are wide, the rest are narrow.
            int wideCount = 0;
            float wideTotal = 0f;
            for (int i = 0; i < widths.Length; i++)
            {
                if (widths[i] <= threshold)
                {
                    widths[i] = 0;
                }
                else
                {
                    wideTotal += widths[i];
                    wideCount++;
                }
            }

            if (wideCount < minWide)
            {
                return -1;
            }

            float wideAverage = wideTotal / wideCount;
            // Too many wide elements: the one whose width is least above wideAverage is made
            // narrow. wideAverage is not recomputed inside this loop.
            while (maxWide > 0 && wideCount > maxWide)
            {
                float smallestExcess = int.MaxValue;
                int narrowestWide = -1;
                for (int i = 0; i < widths.Length; i++)
                {
                    if (widths[i] > 0 && widths[i] - wideAverage < smallestExcess)
                    {
                        smallestExcess = widths[i] - wideAverage;
                        narrowestWide = i;
                    }
                }

                int widestNarrow = int.MinValue;
                for (int i = 0; i < widths.Length; i++)
                {
                    if (widths[i] == 0 && original[i] > widestNarrow)
                    {
                        widestNarrow = original[i];
                    }
                }

                // The demotion is refused, and the match fails, when the widest narrow element is
                // over 4 and the candidate is more than minRatio times that width.
                if (minRatio * widestNarrow < widths[narrowestWide] && widestNarrow > 4)
                {
                    return -1;
                }

                wideCount--;
                wideTotal -= widths[narrowestWide];
                widths[narrowestWide] = 0;
            }

            if (minWide > 0 && maxWide < elementCount)
            {
                // Mean wide width over mean narrow width must lie within the settings' ratio
                // range. Example: widths 2,2,6,2,6 give a threshold of 3.6, two wide elements
                // totalling 12, a narrow mean of 6/3 = 2 and a ratio of 3.
                float ratio = wideTotal / wideCount / ((total - wideTotal) / (elementCount - wideCount));
                if (ratio < minRatio || ratio > maxRatio)
                {
                    return -1;
                }
            }

            float narrowAverage = (total - wideTotal) / (widths.Length - wideCount);
            StringBuilder pattern = new StringBuilder();
            for (int i = 0; i < widths.Length; i++)
            {
                if (widths[i] > 0)
                {
                    pattern.Append('r');
                }
                else if (original[i] - narrowAverage < narrowAverage)
                {
                    pattern.Append('q');
                }
                else
                {
                    return -1;
                }
            }

            // The example becomes "qqrqr", and 'r' always marks wide.
            if (pattern.Length > 0)
            {
                // Hash of the pattern text, looked up in the sorted pattern table.
                char[] chars = pattern.ToString().ToCharArray();
                // UTF-16 gives two bytes per character; the doubled array has a zero tail, so the
                // 4-byte reads past the text stay in bounds.
                byte[] bytes = Encoding.Unicode.GetBytes(chars);
                byte[] bytes_more = new byte[bytes.Length * 2];
                Array.Copy(bytes, bytes_more, bytes.Length);
                bytes = bytes_more;

                int offset = 0;
                int hash1 = 352654597;
                int hash2 = hash1;
                // Each step consumes up to four characters: two go into hash1 and two into hash2.
                // For three characters, step one reads bytes 0–3 and 4–7, where the second read
                // takes the third character plus zero padding, and the loop ends.
                for (int remaining = chars.Length; remaining > 0; remaining -= 4)
                {
                    hash1 = ((hash1 << 5) + hash1 + (hash1 >> 27)) ^ BitConverter.ToInt32(bytes, offset);
                    if (remaining <= 2)
                    {
                        break;
                    }

                    hash2 = ((hash2 << 5) + hash2 + (hash2 >> 27)) ^ BitConverter.ToInt32(bytes, offset + 4);
                    offset += 8;
                }

                int hash_val = hash1 + hash2 * 1566083941;
                // The pattern table must be sorted for BinarySearch, and the found position is the
                // index that callers use in their matching tables.
                int index = patterns.BinarySearch(0, patterns.Count, hash_val, null);
                if (index >= 0)
                {
                    for (int i = 0; i < original.Length; i++)
                    {
                        // Error adds the squared distance of each raw width from the threshold
                        // used in this attempt.
                        error = error + (threshold - original[i]) * (threshold - original[i]);
                    }
                    return index;
                }
            }

            // Retry with the root mean square of the widths as threshold.
            float squares = 0f;
            for (int i = 0; i < elementCount; i++)
            {
                widths[i] = original[i];
                squares += widths[i] * widths[i];
            }
            // For 2,2,6,2,6 the squares sum to 84, and sqrt(84 / 5) ≈ 4.1 is the second threshold.
            threshold = (float)Math.Sqrt(squares / elementCount);
        }
        return -1;
    }

    /// <summary>
    /// The quiet element is the count just before the start pattern, which is checked against the
    /// start's wide-count limit.
    /// </summary>
    private static bool HasLeadingQuietZone(sprᤸ counts, int first, int last, sprᝬ settings) => HasQuietZone(counts, first, last, first - 1, settings, 1);

    /// <summary>
    /// The quiet element is the count just after the stop pattern, which is checked against the
    /// stop's wide-count limit.
    /// </summary>
    private static bool HasTrailingQuietZone(sprᤸ counts, int first, int last, sprᝬ settings) => HasQuietZone(counts, first, last, last + 1, settings, 2);

    private static bool HasQuietZone(sprᤸ counts, int first, int last, int quietIndex, sprᝬ settings, int side)
    {
        int messageKey = 3;
        float quietRatio = settings.ps();

        int minWide;
        if (side == 1)
        {
            minWide = settings.ᜍ();
        }
        else if (side == 2)
        {
            minWide = settings.qa();
        }
        else
        {
            throw new sprᤩ(BarCodeHtmlHelper.b("", messageKey));
        }

        // Patterns at the very start or end of the row have no quiet element to measure, so they
        // pass.
        if (first == 0 && quietIndex == -1)
        {
            return true;
        }

        if (first == 1 && quietIndex == 0)
        {
            return true;
        }

        if (last == counts.Count - 2)
        {
            return true;
        }

        if (last == counts.Count - 1 && quietIndex == counts.Count)
        {
            return true;
        }

        // A zero width next to the quiet element also counts as a quiet zone.
        if (quietIndex + 1 < counts.Count && counts.ᜀ(quietIndex + 1) == 0)
        {
            return true;
        }

        float sum = 0f;
        for (int i = first; i <= last; i++)
        {
            sum += counts.ᜀ(i);
        }

        float average = sum / (last - first + 1);
        // As in MatchPattern, with no minimum of wide elements the average is raised by 10% before
        // splitting narrow from wide.
        if (minWide == 0)
        {
            average *= 1.1f;
        }

        // Average width of the narrow elements.
        sum = 0f;
        int narrowCount = 0;
        for (int i = 0; i <= last - first; i++)
        {
            if (counts.ᜀ(first + i) < average)
            {
                sum += counts.ᜀ(first + i);
                narrowCount++;
            }
        }

        float narrowAverage = sum / narrowCount;
        // The quiet element must be at least quietRatio times the narrow mean. For 2,2,6,2,6 the
        // narrow mean is 2, so a ratio of 5 would need a quiet width of at least 10.
        return counts.ᜀ(quietIndex) >= quietRatio * narrowAverage;
    }

    }
