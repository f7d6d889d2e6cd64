/*
 * Pulls plain text out of page content. It resolves named resource objects and passes their stream
 * elements, with pageLabel, to FindTextInvariant. It tracks the current font through a cache of
 * TextOperandParser instances, measures the spacing added to text runs, and lays out text found
 * inside a rectangle. The rectangle overloads first run ExtractText(true) to fill the shared
 * charMap and stringMap fields. They switch the thread culture to invariant so position keys of
 * the form "a|b" parse the same way they were formatted, and restore the culture before returning.
 */
namespace LanvoDex
{
    public abstract partial class PdfPageBase : IPageNumberHost
    {
        // Methods
        private string CleanOperand(string operand)
        {
            // Strips every occurrence of one decoded marker string from the operand; nothing else
            // is changed.
            return operand.Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 6), "");
        }

        /// <summary>
        /// The first PageContentReader match wins, checked in this order: the reader's own
        /// collected resources, then the supplied resources under the bare name, then under the
        /// name with a decoded suffix. An entry of another type gives null through the as cast, so
        /// it is skipped.
        /// </summary>
        private void ResolveResourceObject(string[] operands, LanvoDex.Exporting.PdfPageResources resources, PageContentReader contentReader)
        {
            PageContentReader resourceReader;
            LanvoDex.Exporting.PdfPageResources readerResources;
            RecordList elements;
            string name;
            // operands must hold at least one element, or this indexing throws.
            name = CleanOperand(operands[0]);
            resourceReader = null;
            if (contentReader != null)
            {
                readerResources = contentReader.CollectResources();
                if (readerResources != null && readerResources.ContainsKey(name))
                {
                    resourceReader = readerResources[name] as PageContentReader;
                }
            }

            // The supplied resources are consulted only when the reader's own resources gave no
            // usable reader.
            if (null == resourceReader)
            {
                if (resources.ContainsKey(name))
                {
                    resourceReader = resources[name] as PageContentReader;
                }
                else
                {
                    // The suffixed key is tried only when the bare name is absent from the
                    // supplied resources.
                    if (resources.ContainsKey(name + LanvoDex.Actions.PdfNamedAction.DecodeString("", 7)))
                    {
                        resourceReader = resources[name + LanvoDex.Actions.PdfNamedAction.DecodeString("", 7)] as PageContentReader;
                    }
                }
            }

            if (null != resourceReader)
            {
                elements = resourceReader.ExtractStream();
                // Only a non-null element list goes on to FindTextInvariant.
                if (elements != null)
                {
                    FindTextInvariant(pageLabel, resourceReader, elements);
                }
            }
        }

        /// <summary>
        /// Returns only the width added by spacing, not glyph widths: charSpacing for each gap
        /// between characters plus wordSpacing for each split on a space, both scaled. For example
        /// "ab c" with charSpacing 1, wordSpacing 2 and scale 0.5 gives 1*3*0.5 + 2*1*0.5 = 2.5.
        /// Consecutive spaces give empty split entries, so each space still counts.
        /// </summary>
        private float MeasureTextWidth(string text, float charSpacing, float wordSpacing, float primaryScale, float secondaryScale, bool usePrimaryScale)
        {
            var width = 0f;
            if (text.Length != 0)
            {
                if (usePrimaryScale)
                {
                    width += charSpacing * (text.Length - 1) * primaryScale;
                }
                else
                {
                    width += charSpacing * (text.Length - 1) * secondaryScale;
                }

                var words = text.Split(new char[] { ' ' });
                if (words.Length > 1)
                {
                    if (usePrimaryScale)
                    {
                        width += wordSpacing * (words.Length - 1) * primaryScale;
                    }
                    else
                    {
                        width += wordSpacing * (words.Length - 1) * secondaryScale;
                    }
                }

                return width;
            }

            return 0f;
        }

        /// <summary>
        /// Handles only the first operand containing the decoded marker, and the last operand is
        /// always taken as the size. The old name and size are moved to fontName and previousSize
        /// before being overwritten.
        /// </summary>
        private void ApplyFontState(string[] operands, bool appendMarker, LanvoDex.Exporting.PdfPageResources resources)
        {
            var index = 0;
            while (index < operands.Length)
            {
                if (operands[index].Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18)))
                {
                    fontName = currentName;
                    previousSize = currentSize;
                    currentName = operands[index].Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18), "");
                    // float.Parse uses the current thread culture and throws if the last operand
                    // is not numeric.
                    currentSize = float.Parse(operands[operands.Length - 1]);
                    // Fonts in the supplied resources take priority over pageResources3.
                    if (resources != null && resources.ContainsKey(currentName))
                    {
                        // With appendMarker the cache key carries the marker, so the same font is
                        // cached separately for marked and unmarked lookups.
                        if (appendMarker)
                        {
                            currentName += LanvoDex.Actions.PdfNamedAction.DecodeString("", 18);
                        }

                        if (fontCache.ContainsKey(currentName))
                        {
                            currentState = fontCache[currentName];
                            return;
                        }

                        // currentName is reset to the bare name so the resource lookup matches. It
                        // stays bare even when the cache entry below uses the marked key.
                        currentName = operands[index].Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18), "");
                        // The entry must be a PdfFontObject; otherwise resourceFont is null and
                        // the next line throws.
                        var resourceFont = resources[currentName] as PdfFontObject;
                        currentState = new TextOperandParser(this, resourceFont.Resources());
                        currentState.LoadFontData();
                        if (appendMarker)
                        {
                            fontCache.Add(currentName + LanvoDex.Actions.PdfNamedAction.DecodeString("", 18), currentState);
                        }
                        else
                        {
                            fontCache.Add(currentName, currentState);
                        }

                        return;
                    }

                    // Fallback lookup. If the name is in neither table, currentName and
                    // currentSize are already updated but currentState keeps the previous parser.
                    if (pageResources3.ContainsKey(currentName))
                    {
                        if (fontCache.ContainsKey(currentName))
                        {
                            currentState = fontCache[currentName];
                            return;
                        }

                        var pageFont = pageResources3[currentName] as PdfFontObject;
                        currentState = new TextOperandParser(this, pageFont.Resources());
                        currentState.LoadFontData();
                        fontCache.Add(currentName, currentState);
                    }

                    return;
                }

                index += 1;
            }
        }

        public string ExtractText()
        {
            return ExtractText(false);
        }

        /// <summary>
        /// Delegates entirely to the strategy, which receives this page.
        /// </summary>
        public string ExtractText(LanvoDex.Exporting.Text.SimpleTextExtractionStrategy strategy)
        {
            return strategy.ExtractText(this);
        }

        public string ExtractText(System.Drawing.RectangleF rectangeleF)
        {
            // Fills charMap and stringMap, which both rectangle overloads read afterwards.
            ExtractText(true);
            var previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture =
                System.Globalization.CultureInfo.InvariantCulture;
            // Multi-character entries must be split into single characters before lines are
            // grouped.
            charMap = this.BuildCharacterMap(charMap);
            var builder = new System.Text.StringBuilder();
            System.Collections.Generic.List<System.Collections.Generic.List<string>> lines;
            lines = this.GroupTextLines(charMap, rectangeleF);
            for (var lineIndex = 0; lineIndex < lines.Count; lineIndex++)
            {
                if (lineIndex == 0)
                {
                    // The first key part is the vertical position and the second the horizontal
                    // one. Leading blank output is (y - rectangle.Y) / 12 truncated; y = 40 and Y
                    // = 10 give 30 / 12 = 2.5, so 2 appends.
                    var leadingLines = (int)((float.Parse(lines[lineIndex][0].Split(new char[] { '|' })[0]) - rectangeleF.Y) / 12f);
                    for (var blank = 0; blank < leadingLines; blank++)
                    {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
                    }
                }
                else
                {
                    var lineY = float.Parse(lines[lineIndex][0].Split(new char[] { '|' })[0]);
                    // The gap between two lines is measured from the first key of each line in
                    // 12-unit steps, truncated toward zero.
                    var gapLines = (int)((lineY - float.Parse(lines[lineIndex - 1][0].Split(new char[] { '|' })[0])) / 12f);
                    for (var blank = 0; blank < gapLines; blank++)
                    {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
                    }
                }

                for (var charIndex = 0; charIndex < lines[lineIndex].Count; charIndex++)
                {
                    if (charIndex == 0)
                    {
                        // Indentation is the horizontal offset divided by 3.99; x = 30 and X = 10
                        // give 20 / 3.99 ≈ 5.01, so 5 appends.
                        var indent = (int)((float.Parse(lines[lineIndex][charIndex].Split(new char[] { '|' })[1]) - rectangeleF.X) / 3.99f);
                        _ = ((CachedTextInfo)charMap[lines[lineIndex][charIndex]]).Text.ToCharArray()[0];
                        for (var space = 0; space < indent; space++)
                        {
                            builder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
                        }
                    }

                    var info = (CachedTextInfo)charMap[lines[lineIndex][charIndex]];
                    builder.Append(info.Text);
                }

                // Each grouped line ends with the decoded string, including the last one.
                builder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            }

            var result = builder.ToString();
            // When Document.WriteWarning is set, the decoded string is also placed before the
            // whole result.
            if (Document.WriteWarning)
            {
                result = LanvoDex.Actions.PdfNamedAction.DecodeString("", 10) + result;
            }

            System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
            return result;
        }

        /// <summary>
        /// Reads stringMap keys split on '|'. Keys whose first part equals the decoded string carry
        /// vertical and horizontal positions in parts 1 and 2. Those entries are kept only when
        /// strictly inside the rectangle, so points on its edges are excluded. Output order follows
        /// the enumeration order of stringMap keys.
        /// </summary>
        public string ExtractText(System.Drawing.RectangleF rectangle, LanvoDex.Exporting.Text.SimpleTextExtractionStrategy sim)
        {
            ExtractText(true);
            var previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture =
                System.Globalization.CultureInfo.InvariantCulture;
            var builder = new System.Text.StringBuilder();
            foreach (var key in stringMap.Keys)
            {
                var parts = key.Split(new char[] { '|' });
                if (parts[0] == LanvoDex.Actions.PdfNamedAction.DecodeString("", 8))
                {
                    var position = new float[] { float.Parse(parts[1]), float.Parse(parts[2]) };
                    if (position[1] > rectangle.X
                        && position[1] < rectangle.X + rectangle.Width
                        && position[0] > rectangle.Y
                        && position[0] < rectangle.Y + rectangle.Height)
                    {
                        builder.Append(stringMap[key].ToString());
                    }
                }
                else
                {
                    // Any other key appends the decoded string when its third part is positive.
                    if (System.Convert.ToSingle(parts[2]) > 0f)
                    {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 8));
                        System.Convert.ToSingle(parts[1]);
                    }
                }
            }

            System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
            return builder.ToString();
        }

        /// <summary>
        /// Replaces each multi-character entry with one entry per character and shares the width
        /// evenly. Width 12 with text "abc" at "100|20" gives "100|20", "100|24" and "100|28", each
        /// of width 4. The caller passes charMap itself, which is why lookups read charMap while
        /// enumerating entries.
        /// </summary>
        private System.Collections.Hashtable BuildCharacterMap(System.Collections.Hashtable entries)
        {
            var splitKeys = new System.Collections.Generic.List<string>();
            var splitEntries = new System.Collections.Hashtable();
            var entryKey = string.Empty;
            foreach (string key in entries.Keys)
            {
                // Entries with one character or none are left untouched.
                var info = (CachedTextInfo)charMap[key];
                if (info.Text.Length <= 1)
                {
                    continue;
                }

                var charWidth = (float)info.Width / info.Text.Length;
                splitKeys.Add(key);
                var position = new float[] { float.Parse(key.Split(new char[] { '|' })[0]), float.Parse(key.Split(new char[] { '|' })[1]) };
                var chars = info.Text.ToCharArray();
                for (var charIndex = 0; charIndex < chars.Length; charIndex++)
                {
                    var charInfo = new CachedTextInfo
                    {
                        Text = chars[charIndex].ToString(),
                        RawText = chars[charIndex].ToString(),
                        Width = charWidth,
                        Height = info.Height
                    };
                    // Keys are rebuilt with ToString under the caller's invariant culture, so they
                    // match the format that float.Parse reads back.
                    entryKey = position[0].ToString() + '|' + position[1].ToString();
                    // When two split characters land on the same key, the first one is kept.
                    if (!splitEntries.ContainsKey(entryKey))
                    {
                        splitEntries.Add(position[0].ToString() + '|' + position[1].ToString(), charInfo);
                    }

                    position[1] += charWidth;
                }
            }

            // Removals happen after the loop, because changing the Hashtable while enumerating it
            // would throw.
            foreach (var key in splitKeys)
            {
                entries.Remove(key);
            }

            foreach (string key in splitEntries.Keys)
            {
                // A split character replaces any existing entry at the same position.
                if (charMap.ContainsKey(key))
                {
                    charMap.Remove(key);
                }

                charMap.Add(key, splitEntries[key]);
            }

            return charMap;
        }
    }
}
