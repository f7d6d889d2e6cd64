/// <summary>
/// Turns a string into the pieces a TrueType font needs for output, optionally split into
/// whitespace-separated words, with right-to-left runs put into display order. When the font has a
/// system Font, the text goes through script itemization, level layout and glyph shaping on a
/// device context taken from a shared 1×1 bitmap. The resulting glyph IDs are encoded directly, or
/// mapped back to characters and split into words. When shaping is not possible or fails, a
/// character-type reordering pass based on GetStringTypeExW places strong and neutral characters
/// into visual order instead. Both paths end in PdfString encoding through the font's composite
/// font when encoded output is requested.
/// </summary>
internal class FontTextSplitter
{
    private const char OpenParenthesis = '(';
    private const char CloseParenthesis = ')';
    /// <summary>
    /// Locale passed to GetStringTypeExW in both reordering methods, so character classification
    /// does not depend on the calling thread.
    /// </summary>
    private const uint LocaleSystemDefault = 2048u;
    /// <summary>
    /// Itemizing and shaping retry only on this result, and give up after MaxAttempts retries.
    /// </summary>
    private const uint OutOfMemoryResult = 0x8007000Eu;
    /// <summary>
    /// On this result ShapeRuns clears the script bits of the item and shapes the run again instead
    /// of failing.
    /// </summary>
    private const uint ScriptNotInFontResult = 0x80040200u;
    private const int MaxAttempts = 10;
    /// <summary>
    /// Created once by the static constructor; it only supplies a device context for shaping, and
    /// access to it is locked while a Graphics is created from it.
    /// </summary>
    private static System.Drawing.Bitmap measureBitmap;

    /// <summary>
    /// Returns encoded strings: one element holding the whole text, or one element per word when
    /// splitWords is set. Null text or font throws ArgumentNullException.
    /// </summary>
    public static string[] SplitTextForFont(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }

        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }

        // A font that is not Unicode gets the text back unchanged and unencoded, even when
        // splitWords is set.
        if (!font.Unicode)
        {
            return new string[1] { text };
        }

        // The system Font is needed for shaping, so its presence picks the shaped path; otherwise
        // only the character-type reordering is used.
        bool hasSystemFont = font.Font != null;
        if (hasSystemFont)
        {
            return SplitAndEncodeShaped(text, font, rightToLeft, splitWords);
        }

        return SplitAndEncodeReordered(text, font, rightToLeft, splitWords);
    }

    /// <summary>
    /// Unlike SplitTextForFont, this returns plain, unencoded words in visual order. It is used by
    /// SplitAndEncodeShaped, which encodes each word afterwards.
    /// </summary>
    internal static string[] SplitTextWithFontCheck(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }

        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }

        bool hasSystemFont = font.Unicode && font.Font != null;
        string[] result = null;
        if (hasSystemFont)
        {
            result = SplitShapedGlyphs(text, font, rightToLeft, splitWords);
        }

        // A null result means shaping was skipped or failed, for example on empty text, so the
        // reordering split is used instead.
        if (result == null)
        {
            result = SplitReordered(text, font, rightToLeft, splitWords);
        }

        return result;
    }

    /// <summary>
    /// With splitWords, the words are produced first and then each one goes through EncodeText.
    /// Without it, the whole text is shaped and its glyph IDs are encoded as one string.
    /// </summary>
    private static string[] SplitAndEncodeShaped(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }

        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }

        if (splitWords)
        {
            string[] words = SplitTextWithFontCheck(text, font, rightToLeft, splitWords);
            string[] encoded = new string[words.Length];
            for (int i = 0; i < words.Length; i++)
            {
                encoded[i] = EncodeText(font, words[i]);
            }

            return encoded;
        }

        // The splitWords argument is not used further down this branch; rightToLeft still controls
        // the shaping direction.
        return new string[1] { ShapeAndEncode(text, font, rightToLeft) };
    }

    private static string ShapeAndEncode(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        }

        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        }

        ushort[] glyphs;
        // Shaping may succeed yet yield no glyphs; either case drops to the reordered character
        // encoding below.
        bool shaped = TryItemizeAndShape(text, font, rightToLeft, out glyphs);
        if (shaped && glyphs != null && glyphs.Length > 0)
        {
            return EncodeGlyphs(font, glyphs);
        }

        string reordered = ReorderText(text, rightToLeft);
        return EncodeText(font, reordered);
    }

    /// <summary>
    /// Reorders first and splits afterwards, so word order in the returned array is visual order.
    /// Example: "ab cd" with no right-to-left characters yields two encoded words, "ab" and "cd".
    /// </summary>
    private static string[] SplitAndEncodeReordered(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        }

        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        }

        string reordered = ReorderText(text, rightToLeft);
        if (!splitWords)
        {
            return new string[1] { EncodeText(font, reordered) };
        }

        // Split(null) splits on any whitespace; consecutive whitespace produces empty entries,
        // which are still encoded.
        string[] words = reordered.Split(null);
        for (int i = 0; i < words.Length; i++)
        {
            words[i] = EncodeText(font, words[i]);
        }

        return words;
    }

    private static string ReorderText(string text, bool rightToLeft)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
        }

        if (rightToLeft)
        {
            return ReorderRightToLeft(text);
        }

        return ReorderLeftToRight(text);
    }

    /// <summary>
    /// Runs three native steps in order: itemize into script runs, compute the visual order of the
    /// runs from their embedding levels, then shape each run in that order. The glyphs are only set
    /// when the last step succeeds.
    /// </summary>
    internal static bool TryItemizeAndShape(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, out ushort[] glyphs)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }

        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }

        glyphs = null;
        sprᵬ.ScriptItem[] items;
        int itemCount;
        if (!Itemize(text, rightToLeft, out items, out itemCount))
        {
            return false;
        }

        // One level per item, in logical order, as LayoutRuns expects.
        byte[] levels = GetEmbeddingLevels(items, itemCount);
        int[] visualToLogical;
        int[] logicalToVisual;
        if (!LayoutRuns(levels, itemCount, out visualToLogical, out logicalToVisual))
        {
            return false;
        }

        // The visual-to-logical map is passed as the order in which runs are shaped, so the
        // concatenated glyphs end up in display order.
        return ShapeRuns(text, items, font.Font, itemCount, visualToLogical, out glyphs);
    }

    /// <summary>
    /// Fails on null or empty text. Otherwise it grows the item buffer until itemization succeeds
    /// or reports an error other than out-of-memory.
    /// </summary>
    private static bool Itemize(string text, bool rightToLeft, out sprᵬ.ScriptItem[] items, out int itemCount)
    {
        if (text == null || text.Length == 0)
        {
            items = null;
            itemCount = 0;
            return false;
        }

        int attempt = 0;
        uint result;
        // One item per character plus one extra, because the item after the last run marks where
        // that run ends.
        int capacity = text.Length + 1;
        itemCount = 0;
        do
        {
            sprᵬ.ScriptControl control = default(sprᵬ.ScriptControl);
            sprᵬ.ScriptState state = default(sprᵬ.ScriptState);
            // At least 16 slots. Example: text of length 3 gives 16, then 32 on the first
            // out-of-memory retry; length 40 gives 41, then 82.
            capacity = System.Math.Max(16, capacity);
            items = new sprᵬ.ScriptItem[capacity];
            if (rightToLeft)
            {
                // Sets bit 0 of the state value when the text runs right to left.
                state.StateValue = (ushort)(state.StateValue | 1);
            }

            // The native declaration differs by pointer size, so the overload is chosen at run
            // time.
            if (System.IntPtr.Size == 8)
            {
                result = sprᵬ.ScriptItemize(text, text.Length, capacity, ref control, ref state, items[0], ref itemCount);
            }
            else
            {
                result = sprᵬ.ScriptItemize(text, text.Length, capacity, ref control, ref state, ref items[0], ref itemCount);
            }

            // Any failure other than out-of-memory is final, and so is out-of-memory once
            // MaxAttempts retries have been used; the out values are cleared so callers see no
            // partial items.
            if (result != 0u && (result != OutOfMemoryResult || attempt >= MaxAttempts))
            {
                items = null;
                itemCount = 0;
                return false;
            }

            attempt++;
            capacity *= 2;
        }
        while (result != 0u);

        return true;
    }

    /// <summary>
    /// Requires non-empty text, a sentinel item after the last run, and one visual-order entry per
    /// run; anything else returns false without touching the native API.
    /// </summary>
    private static bool ShapeRuns(string text, sprᵬ.ScriptItem[] items, System.Drawing.Font font, int runCount, int[] visualOrder, out ushort[] glyphs)
    {
        if (text == null || text.Length == 0 || items == null || items.Length < runCount + 1 || font == null || visualOrder == null || visualOrder.Length != runCount)
        {
            glyphs = null;
            return false;
        }

        System.IntPtr fontHandle = System.IntPtr.Zero;
        try
        {
            // If no GDI font handle can be made from the given Font, a replacement font of the
            // same size and style is built by name and used instead.
            fontHandle = font.ToHfont();
        }
        catch
        {
            font = new System.Drawing.Font(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), font.Size, font.Style);
            fontHandle = font.ToHfont();
        }

        System.Drawing.Graphics graphics;
        // Only creating the Graphics is locked, because all callers share the static bitmap.
        lock (measureBitmap)
        {
            graphics = System.Drawing.Graphics.FromImage(measureBitmap);
        }

        System.IntPtr deviceContext = graphics.GetHdc();
        // The font must be selected into the device context before shaping, and the previous
        // object is kept so the finally block can restore it.
        System.IntPtr previousObject = GdiNative.SelectObject(deviceContext, fontHandle);
        System.IntPtr scriptCache = System.IntPtr.Zero;
        System.Collections.ArrayList glyphList = new System.Collections.ArrayList();
        try
        {
            for (int run = 0; run < runCount; run++)
            {
                int itemIndex = visualOrder[run];
                // Each run ends where the next item begins, which is why the item array needs the
                // extra sentinel entry.
                int runEnd = items[itemIndex + 1].ItemCharPosition;
                string runText = text.Substring(items[itemIndex].ItemCharPosition, runEnd - items[itemIndex].ItemCharPosition);
                int attempt = 0;
                uint result;
                int glyphCapacity = 0;
                ushort[] runGlyphs;
                int glyphCount;
                do
                {
                    // Capacity grows by one and a half times the run length (integer division) on
                    // each attempt. Example: a 5-character run tries 7, then 14, then 21 slots.
                    glyphCapacity += runText.Length * 3 / 2;
                    runGlyphs = new ushort[glyphCapacity];
                    ushort[] clusters = new ushort[glyphCapacity];
                    sprᵬ.ScriptVisAttr[] visualAttributes = new sprᵬ.ScriptVisAttr[glyphCapacity];
                    glyphCount = 0;
                    result = sprᵬ.ScriptShape(deviceContext, ref scriptCache, runText, runText.Length, glyphCapacity, ref items[itemIndex].Analysis, ref runGlyphs[0], ref clusters[0], ref visualAttributes[0], ref glyphCount);
                    if (result == ScriptNotInFontResult)
                    {
                        // Keeps only the top six bits of ScriptBits, clearing the low ten, and
                        // loops so the run is shaped again with the changed analysis.
                        items[itemIndex].Analysis.ScriptBits = (ushort)(items[itemIndex].Analysis.ScriptBits & 0xFC00);
                    }
                    else if (result != 0u && (result != OutOfMemoryResult || attempt >= MaxAttempts))
                    {
                        glyphs = null;
                        return false;
                    }

                    attempt++;
                }
                while (result != 0u);

                // Only the first glyphCount entries are valid; the rest of the buffer is spare
                // capacity.
                AppendGlyphs(glyphList, runGlyphs, glyphCount);
            }
        }
        finally
        {
            // Runs even when a run fails: restores the selected object, releases the device
            // context, disposes the Graphics and deletes the font handle made above.
            GdiNative.SelectObject(deviceContext, previousObject);
            graphics.ReleaseHdc(deviceContext);
            graphics.Dispose();
            GdiNative.DeleteObject(fontHandle);
        }

        glyphs = (ushort[])glyphList.ToArray(typeof(ushort));
        return true;
    }

    /// <summary>
    /// Fails on a level array that is null, empty or of the wrong length. On success
    /// visualToLogical gives, for each visual slot, the logical run index.
    /// </summary>
    private static bool LayoutRuns(byte[] levels, int runCount, out int[] visualToLogical, out int[] logicalToVisual)
    {
        visualToLogical = null;
        logicalToVisual = null;
        if (levels == null || levels.Length != runCount || runCount <= 0)
        {
            return false;
        }

        visualToLogical = new int[runCount];
        logicalToVisual = new int[runCount];
        // Both maps are cleared again on a native failure, so callers never see half-filled
        // arrays.
        uint result = sprᵬ.ScriptLayout(runCount, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);
        if (result != 0u)
        {
            visualToLogical = null;
            logicalToVisual = null;
            return false;
        }

        return true;
    }

    private static void AppendGlyphs(System.Collections.ArrayList glyphList, ushort[] glyphs, int count)
    {
        if (glyphList == null || glyphs == null || glyphs.Length < count)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            glyphList.Add(glyphs[i]);
        }
    }

    /// <summary>
    /// Returns null when the item array holds fewer entries than itemCount; LayoutRuns then rejects
    /// the null levels.
    /// </summary>
    private static byte[] GetEmbeddingLevels(sprᵬ.ScriptItem[] items, int itemCount)
    {
        if (items == null || items.Length < itemCount)
        {
            return null;
        }

        byte[] levels = new byte[itemCount];
        for (int i = 0; i < itemCount; i++)
        {
            sprᵬ.ScriptState state = items[i].Analysis.State;
            // The level is read from each item's state value with ExtractBitRange, using a start
            // of 0 and a length of 5.
            levels[i] = (byte)sprᵬ.ExtractBitRange(state.StateValue, 0, 5);
        }

        return levels;
    }

    /// <summary>
    /// Encodes glyph IDs directly, with no character lookup: each ID becomes one UTF-16 code unit
    /// before PdfString encoding.
    /// </summary>
    private static string EncodeGlyphs(LanvoDex.Graphics.PdfTrueTypeFont font, ushort[] glyphs)
    {
        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
        }

        if (glyphs == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
        }

        font.ᜀ(glyphs);
        char[] chars = new char[glyphs.Length];
        for (int i = 0; i < glyphs.Length; i++)
        {
            chars[i] = (char)glyphs[i];
        }

        byte[] bytes = PdfString.EncodeUnicode(new string(chars), false);
        return PdfString.BytesToString(bytes);
    }

    /// <summary>
    /// Expects the font's InternalFont to be a CompositeFont, whose ggq result does the
    /// text-to-code encoding before the PdfString conversion.
    /// </summary>
    private static string EncodeText(LanvoDex.Graphics.PdfTrueTypeFont font, string text)
    {
        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        }

        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        }

        CompositeFont compositeFont = font.InternalFont as CompositeFont;
        TrueTypeFont2 trueTypeFont = compositeFont.ggq();
        font.ᜀ(text);
        string encoded = trueTypeFont.EncodeText(text);
        byte[] bytes = PdfString.EncodeUnicode(encoded, false);
        return PdfString.BytesToString(bytes);
    }

    /// <summary>
    /// Returns null when shaping fails or yields no glyphs, which makes SplitTextWithFontCheck fall
    /// back to SplitReordered.
    /// </summary>
    private static string[] SplitShapedGlyphs(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
        }

        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
        }

        ushort[] glyphs;
        bool shaped = TryItemizeAndShape(text, font, rightToLeft, out glyphs);
        if (!shaped || glyphs == null || glyphs.Length <= 0)
        {
            return null;
        }

        TrueTypeFont2 trueTypeFont = (font.InternalFont as CompositeFont).ggq();
        char[] chars = new char[glyphs.Length];
        for (int i = 0; i < glyphs.Length; i++)
        {
            // Each shaped glyph ID is mapped back to the character code the font records for it,
            // so words can be split at whitespace.
            OrderedIndex glyph = trueTypeFont.GetGlyphByCode(glyphs[i]);
            if (!glyph.IsEmpty)
            {
                // A glyph with no entry in the font leaves its slot as '\0', which Split(null)
                // does not treat as a separator.
                chars[i] = (char)glyph.CharCode;
            }
        }

        return new string(chars).Split(null);
    }

    /// <summary>
    /// Fills the result buffer from its end toward the start. Right-to-left characters and mirrored
    /// parentheses step the position down, while a left-to-right run collects at the current
    /// position and keeps its reading order. Example: "RSab", with R and S right to left, becomes
    /// "abSR".
    /// </summary>
    private static string ReorderRightToLeft(string text)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
        }

        char[] result = text.ToCharArray();
        bool inRightToLeft = true;
        bool followedByRightToLeft = true;
        ushort[] types = new ushort[text.Length];
        KernelNativeMethods.GetStringTypeExW(LocaleSystemDefault, LanvoDex.Native.StringInfoType.CT_TYPE2, text, text.Length, types);
        // position is the buffer index the next right-to-left character will take, and pending is
        // the length of the left-to-right run just before it.
        int position = types.Length - 1;
        int pending = 0;
        // Text with no right-to-left or Arabic-number characters is returned unchanged.
        if (!HasRightToLeft(types))
        {
            return new string(result);
        }

        for (int i = 0; i < types.Length; i++)
        {
            char ch = text[i];
            ushort type = types[i];
            if (IsLeftToRight(type))
            {
                InsertIntoRun(result, ch, true, ref position, ref pending);
                inRightToLeft = false;
            }
            else if (IsRightToLeftOrArabicNumber(type))
            {
                AppendAfterRun(result, ch, true, ref position, ref pending);
                inRightToLeft = true;
            }
            else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && PrecededByEuropeanNumber(types, i) && inRightToLeft))
            {
                // European numbers and separators join the current left-to-right run. A European
                // terminator joins it only after a number and while inside right-to-left text.
                InsertIntoRun(result, ch, true, ref position, ref pending);
            }
            else if (IsParenthesis(ch))
            {
                // Parentheses are swapped, open for close, and placed like right-to-left
                // characters.
                MirrorParenthesis(result, ch, ref position, ref pending);
            }
            else
            {
                // A neutral character takes the direction of the next deciding character. If none
                // is found before the end, followedByRightToLeft keeps its value from the previous
                // neutral.
                for (int j = i; j < types.Length; j++)
                {
                    if (IsLeftToRight(types[j]))
                    {
                        followedByRightToLeft = false;
                        break;
                    }

                    if (inRightToLeft)
                    {
                        if (IsRightToLeftOrArabicNumber(types[j]) || IsEuropeanNumber(types[j]))
                        {
                            followedByRightToLeft = true;
                            break;
                        }
                    }
                    else
                    {
                        if (IsEuropeanNumber(types[j]))
                        {
                            followedByRightToLeft = false;
                            break;
                        }

                        if (IsRightToLeftOrArabicNumber(types[j]))
                        {
                            followedByRightToLeft = true;
                            break;
                        }
                    }
                }

                // Inside right-to-left text, or ahead of right-to-left text, a neutral goes with
                // the right-to-left characters; otherwise it joins the left-to-right run.
                if (inRightToLeft || followedByRightToLeft)
                {
                    AppendAfterRun(result, ch, true, ref position, ref pending);
                }
                else
                {
                    InsertIntoRun(result, ch, true, ref position, ref pending);
                }
            }
        }

        return new string(result);
    }

    /// <summary>
    /// Mirror image of ReorderRightToLeft: it fills from the start, and right-to-left runs are
    /// built by inserting each new character at the run's front, which reverses them. Example:
    /// "abRS" becomes "abSR".
    /// </summary>
    private static string ReorderLeftToRight(string text)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
        }

        char[] result = text.ToCharArray();
        bool inLeftToRight = true;
        bool followedByLeftToRight = true;
        ushort[] types = new ushort[text.Length];
        KernelNativeMethods.GetStringTypeExW(LocaleSystemDefault, LanvoDex.Native.StringInfoType.CT_TYPE2, text, text.Length, types);
        // Here position plus pending always equals the number of characters placed so far, so it
        // also equals the logical index i.
        int position = 0;
        int pending = 0;
        if (!HasRightToLeft(types))
        {
            return new string(result);
        }

        for (int i = 0; i < types.Length; i++)
        {
            char ch = text[i];
            ushort type = types[i];
            if (IsRightToLeftOrArabicNumber(type))
            {
                InsertIntoRun(result, ch, false, ref position, ref pending);
                inLeftToRight = false;
            }
            else if (IsLeftToRight(type))
            {
                AppendAfterRun(result, ch, false, ref position, ref pending);
                inLeftToRight = true;
            }
            else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && FollowedByEuropeanNumber(types, i)))
            {
                // Inside a right-to-left run a digit is inserted, then position moves past it, so
                // the following digits keep their left-to-right order. Example: "R12" becomes
                // "12R".
                if (!inLeftToRight)
                {
                    InsertIntoRun(result, ch, false, ref position, ref pending);
                    position++;
                    pending--;
                    inLeftToRight = false;
                }
                else
                {
                    AppendAfterRun(result, ch, false, ref position, ref pending);
                    inLeftToRight = true;
                }
            }
            else if (IsWhitespace(type) && PrecededByEuropeanNumber(types, i) && !inLeftToRight)
            {
                // Because position plus pending equals i, types[index - 1] is the character just
                // before the whitespace.
                int index = pending + position;
                // Moves the insertion point back over the preceding digits, so the space lands
                // before them in the reversed run. Example: "R12 " becomes " 12R".
                while (IsEuropeanNumber(types[index - 1]))
                {
                    pending++;
                    position--;
                    index--;
                }

                InsertIntoRun(result, ch, false, ref position, ref pending);
                inLeftToRight = false;
            }
            else
            {
                // Picks the side for a neutral by the next deciding type. Digits count as
                // left-to-right only when the current context is left to right.
                for (int j = i; j < types.Length; j++)
                {
                    if (IsRightToLeft(types[j]))
                    {
                        followedByLeftToRight = false;
                        break;
                    }

                    if (!inLeftToRight && IsEuropeanNumber(types[j]))
                    {
                        followedByLeftToRight = false;
                        break;
                    }

                    if (IsLeftToRight(types[j]))
                    {
                        followedByLeftToRight = true;
                        break;
                    }

                    if (inLeftToRight && IsEuropeanNumber(types[j]))
                    {
                        followedByLeftToRight = true;
                        break;
                    }
                }

                if (inLeftToRight || followedByLeftToRight)
                {
                    AppendAfterRun(result, ch, false, ref position, ref pending);
                }
                else
                {
                    InsertIntoRun(result, ch, false, ref position, ref pending);
                }
            }
        }

        return new string(result);
    }

    /// <summary>
    /// False for the last index and for any index out of range.
    /// </summary>
    private static bool FollowedByEuropeanNumber(ushort[] types, int index)
    {
        if (types == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
        }

        if (index < 0 || index >= types.Length - 1)
        {
            return false;
        }

        return IsEuropeanNumber(types[index + 1]);
    }

    /// <summary>
    /// False at index 0, and also at the last index because the upper bound excludes types.Length -
    /// 1.
    /// </summary>
    private static bool PrecededByEuropeanNumber(ushort[] types, int index)
    {
        if (types == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        }

        if (index - 1 < 0 || index >= types.Length - 1)
        {
            return false;
        }

        return IsEuropeanNumber(types[index - 1]);
    }

    /// <summary>
    /// Closes the pending run by moving position past it, stores the character there, then steps
    /// one place in the fill direction.
    /// </summary>
    private static void AppendAfterRun(char[] buffer, char ch, bool rightToLeft, ref int position, ref int pending)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }

        // Example, right to left: position 3 with pending 2 writes at index 1 and leaves position
        // at 0.
        position = rightToLeft ? position - pending : position + pending;
        pending = 0;
        buffer[position] = ch;
        position = rightToLeft ? position - 1 : position + 1;
    }

    private static bool HasRightToLeft(ushort[] types)
    {
        if (types == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        }

        for (int i = 0; i < types.Length; i++)
        {
            if (IsRightToLeftOrArabicNumber(types[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds a character to the pending run at the current position, shifting the run's earlier
    /// characters by one to make room; position itself does not move.
    /// </summary>
    private static void InsertIntoRun(char[] buffer, char ch, bool rightToLeft, ref int position, ref int pending)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        }

        if (rightToLeft)
        {
            // Shifts the run toward lower indexes, so the run keeps its reading order as it grows.
            for (int i = pending; i > 0; i--)
            {
                buffer[position - i] = buffer[position - i + 1];
            }
        }
        else
        {
            // Shifts the run toward higher indexes, so each new character goes before the earlier
            // ones and the run comes out reversed.
            for (int i = pending; i > 0; i--)
            {
                buffer[i + position] = buffer[i + position - 1];
            }
        }

        buffer[position] = ch;
        pending = pending + 1;
    }

    /// <summary>
    /// Used only by the right-to-left pass: like AppendAfterRun, except that it always steps
    /// downward and writes the opposite parenthesis.
    /// </summary>
    private static void MirrorParenthesis(char[] buffer, char ch, ref int position, ref int pending)
    {
        if (buffer == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13));
        }

        position = position - pending;
        pending = 0;
        buffer[position] = ch == OpenParenthesis ? CloseParenthesis : OpenParenthesis;
        position = position - 1;
    }

    private static bool IsLeftToRight(ushort type)
    {
        return type == 1;
    }

    private static bool IsRightToLeftOrArabicNumber(ushort type)
    {
        // True for character type 2 (IsRightToLeft) and type 6, so Arabic numbers are grouped with
        // right-to-left text.
        return type == 2 || type == 6;
    }

    private static bool IsRightToLeft(ushort type)
    {
        return type == 2;
    }

    private static bool IsEuropeanNumberOrSeparator(ushort type)
    {
        return type == 3 || type == 4;
    }

    private static bool IsEuropeanNumber(ushort type)
    {
        return type == 3;
    }

    private static bool IsEuropeanTerminator(ushort type)
    {
        return type == 5;
    }

    private static bool IsWhitespace(ushort type)
    {
        return type == 10;
    }

    private static bool IsParenthesis(char ch)
    {
        return ch == OpenParenthesis || ch == CloseParenthesis;
    }

    /// <summary>
    /// Fallback for SplitTextWithFontCheck: only the reordering is used, splitWords is not
    /// consulted, and the words come back unencoded.
    /// </summary>
    private static string[] SplitReordered(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        }

        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        }

        string reordered = ReorderText(text, rightToLeft);
        return reordered.Split(null);
    }

    /// <summary>
    /// Creates the shared measuring bitmap before any shaping call can lock on it.
    /// </summary>
    static FontTextSplitter()
    {
        measureBitmap = new System.Drawing.Bitmap(1, 1);
    }
}
