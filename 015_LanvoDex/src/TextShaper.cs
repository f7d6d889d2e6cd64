/*
 * Turns a string into PDF text strings for a TrueType font, either as one string or as one string
 * per word. For a Unicode font with a system Font, the text is itemized with Uniscribe, its runs
 * are ordered by bidirectional level and each run is shaped into glyph indices. When any of these
 * steps fails, or no system Font is present, the characters are instead reordered into visual
 * order by a simple bidirectional pass over their Windows character types. SplitTextByFont then
 * passes the glyphs or characters through the font and PdfString encoding in EncodeGlyphs or
 * EncodeText. The only shared state is a 1×1 bitmap used to obtain a GDI device context for
 * shaping.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal class TextShaper
{
    const char OpenParenthesis = '(';

    const char CloseParenthesis = ')';

    /// <summary>
    /// System default locale, passed to GetStringTypeExW when asking for the bidirectional type of
    /// each character.
    /// </summary>
    const uint LocaleSystemDefault = 0x0800;

    const uint S_OK = 0;

    /// <summary>
    /// Returned by Uniscribe when the caller's buffer is too small; both retry loops grow their
    /// buffer on this code.
    /// </summary>
    const uint E_OUTOFMEMORY = 0x8007000E;

    /// <summary>
    /// Returned by ScriptShape when the font has no glyphs for the run's script; the run is then
    /// retried with the script id cleared.
    /// </summary>
    const uint USP_E_SCRIPT_NOT_IN_FONT = 0x80040200;

    /// <summary>
    /// Lower bound on the item buffer, so a 5-character text starts with 16 slots instead of 6.
    /// </summary>
    const int MinItemBufferSize = 16;

    /// <summary>
    /// Retries after the first call, so ScriptItemize runs at most 11 times and a short text's
    /// buffer ends at 16 × 2^10 = 16384 items.
    /// </summary>
    const int MaxItemizeAttempts = 10;

    /// <summary>
    /// Retries for each run after its first ScriptShape call.
    /// </summary>
    const int MaxShapeAttempts = 10;

    // Keeps the analysis flags and clears the script id, so the run is shaped as an undefined script.
    const ushort ScriptIdClearMask = 0xFC00;

    /// <summary>
    /// bitmap required by Graphic object to
    /// get access to windows GDI font handling
    /// functions.
    /// </summary>
    static Bitmap measureBitmap = new Bitmap(1, 1);

    /// <summary>
    /// Private constructor; every member is static.
    /// </summary>
    private TextShaper()
    {
    }

    /// <summary>
    ///    Converts the text into encoded glyph strings of the font.
    /// </summary>
    public static string[] SplitTextByFont(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        // A font without Unicode support gets the text back as the single element, unencoded.
        if (font.Unicode == false)
            return new string[] { text };

        // Having a system Font decides between Uniscribe shaping and the reordering path;
        // EncodeShapedString still falls back to reordering if shaping fails.
        if (font.Font != (object)(null))
            return EncodeShapedText(text, font, rightToLeft, splitWords);

        return EncodeReorderedText(text, font, rightToLeft, splitWords);
    }

    /// <summary>
    ///    Splits the text into words in visual order.
    /// </summary>
    internal static string[] SplitGlyphRuns(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        // Shaping is tried only for a Unicode font with a system Font; a null result, from skipped
        // or failed shaping, falls through to the reordering split.
        bool hasFont = font.Unicode && font.Font != (object)(null);
        string[] runs = null;

        if (hasFont)
            runs = ShapeToWords(text, font, rightToLeft, splitWords);

        if (runs == (object)(null))
            runs = SplitReorderedText(text, font, rightToLeft, splitWords);

        return runs;
    }

    /// <summary>
    ///    Determines if the first character of a string is below 255.
    /// </summary>
    private static bool IsFirstCharAnsi(string text)
    {
        // An empty string yields '\0', so it counts as ANSI; the character 255 itself does not.
        char firstChar = text.Length > 0 ? text[0] : '\0';

        return firstChar < 255;
    }

    /// <summary>
    /// Copies count words starting at sourceIndex into the slots that end at lastIndex, keeping
    /// their order; for count 3 and lastIndex 9 they land in slots 7, 8 and 9.
    /// </summary>
    private static void CopyWords(string[] source, int sourceIndex, int count,
                                  string[] destination, int lastIndex)
    {
        int offset = 0;
        int destinationIndex = lastIndex - count + 1;
        while (offset < count)
        {
            destination[destinationIndex] = source[offset + sourceIndex];
            offset++;
            destinationIndex++;
        }
    }

    private static string[] EncodeShapedText(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 16));

        // With word splitting, the text is shaped and mapped back to characters by SplitGlyphRuns,
        // split on whitespace, and each word is encoded again through the font's
        // character-to-glyph mapping in EncodeText.
        if (splitWords)
        {
            string[] runs = SplitGlyphRuns(text, font, rightToLeft, splitWords);
            string[] encoded = new string[runs.Length];

            for (int index = 0; index < runs.Length; index++)
            {
                encoded[index] = EncodeText(font, runs[index]);
            }

            return encoded;
        }

        // Without splitting the whole text stays one string, encoded straight from its shaped
        // glyph indices.
        return new string[] { EncodeShapedString(text, font, rightToLeft) };
    }

    /// <summary>
    /// Shapes the string into glyph indices of the font; when shaping fails,
    /// the string is reordered and its characters are mapped to glyphs.
    /// </summary>
    private static string EncodeShapedString(string text, PdfTrueTypeFont font, bool rightToLeft)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 7));

        ushort[] glyphs = null;
        // An empty glyph array counts as a failure too, so the reordered characters are used
        // instead.
        if (TryShapeGlyphs(text, font, rightToLeft, out glyphs) && glyphs != null && glyphs.Length > 0)
            return EncodeGlyphs(font, glyphs);

        string reordered = ReorderText(text, rightToLeft);
        return EncodeText(font, reordered);
    }

    private static string[] EncodeReorderedText(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        // Reordering comes before splitting, so the words are cut from the visual-order string and
        // come back in visual order.
        string reordered = ReorderText(text, rightToLeft);

        if (!splitWords)
            return new string[] { EncodeText(font, reordered) };

        // Split(null) splits on any whitespace character, and adjacent whitespace yields empty
        // words, which are passed to EncodeText as well.
        string[] words = reordered.Split(null);
        int count = words.Length;

        for (int index = 0; index < count; index++)
        {
            words[index] = EncodeText(font, words[index]);
        }

        return words;
    }

    private static string ReorderText(string text, bool rightToLeft)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 17));

        // The paragraph direction picks the pass; both return the text unchanged when it holds no
        // right-to-left letter or Arabic number.
        if (rightToLeft)
            return ReorderRightToLeft(text);

        return ReorderLeftToRight(text);
    }

    /// <summary>
    ///    Reverses the word order, keeping runs of words that start with an ANSI character in their order.
    /// </summary>
    private static string[] ReverseWordOrder(string[] words)
    {
        if (words == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        int length = words.Length;
        string[] result = new string[length];
        string word = null;
        // State 0 handles one word at a time; state 1 counts a run of words starting with an ANSI
        // character and then copies that run as a block.
        int state = 0;
        int runLength = 0;
        int index = 0;
        int target = length - 1;

        while (index < length)
        {
            switch (state)
            {
                case 0:
                    word = words[index];
                    // A non-ANSI word goes to the next free slot from the end, reversing its
                    // position; an ANSI word opens a run without advancing index.
                    if (IsFirstCharAnsi(word))
                    {
                        runLength = 0;
                        state = 1;
                    }
                    else
                    {
                        result[target] = word;
                        index++;
                        target--;
                    }
                    break;

                case 1:
                    runLength++;
                    index++;
                    if (index < length)
                    {
                        word = words[index];
                        if (IsFirstCharAnsi(word))
                            break;
                    }
                    // The run ended at a non-ANSI word or the array's end, and index - runLength
                    // is its first word. For [x, "ab", "cd", y] with x and y non-ANSI, x goes to
                    // slot 3, the run fills slots 1 and 2 in order and y goes to slot 0, giving
                    // [y, "ab", "cd", x].
                    CopyWords(words, index - runLength, runLength, result, target);
                    target -= runLength;
                    state = 0;
                    break;

                default:
                    // Only states 0 and 1 are ever set.
                    throw new PdfException(PdfNamedAction.b("", 8));
            }
        }

        return result;
    }

    /// <summary>
    ///    Gets the glyph indices of the string in visual order.
    /// </summary>
    /// <param name="text">The string we need get glyphs.</param>
    /// <param name="glyphIndices">Glyph array.</param>
    /// <returns>
    ///    If the string could not be shaped return false, else return true.
    /// </returns>
    internal static bool TryShapeGlyphs(string text, PdfTrueTypeFont font, bool rightToLeft, out ushort[] glyphIndices)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        // glyphIndices is set to null first, so every false return leaves it null.
        glyphIndices = null;
        UniscribeNative.ScriptItem[] items = null;
        int itemCount = 0;

        // Itemization splits the text into runs of one script and bidi level; an empty text fails
        // here, so callers fall back to reordering.
        bool succeeded = TryItemize(text, rightToLeft, out items, out itemCount);
        if (!succeeded)
            return false;

        int[] visualToLogical = null;
        int[] logicalToVisual = null;
        // ScriptLayout needs one embedding level per item in logical order and returns
        // visualToLogical, whose entry i is the logical index of the run shown i-th from the left.
        byte[] levels = GetEmbeddingLevels(items, itemCount);

        succeeded = TryLayout(levels, itemCount, out visualToLogical, out logicalToVisual);
        if (!succeeded)
            return false;

        // Runs are shaped in visual order, so the returned glyphs are concatenated in display
        // order across runs.
        return TryShapeItems(text, items, font.Font, itemCount, visualToLogical, out glyphIndices);
    }

    private static bool TryItemize(string text, bool rightToLeft, out UniscribeNative.ScriptItem[] items, out int itemCount)
    {
        if (text == (object)(null) || text.Length == 0)
        {
            items = null;
            itemCount = 0;
            return false;
        }

        int attempts = 0;
        // Start size for the item buffer: one item per character plus one.
        int maxItems = text.Length + 1;   // Maximum number of items to return
        itemCount = 0;

        while (true)
        {
            UniscribeNative.ScriptControl control = default(UniscribeNative.ScriptControl);
            UniscribeNative.ScriptState state = default(UniscribeNative.ScriptState);
            // The buffer is never below 16 items and is allocated anew on each attempt, with the
            // control and state structures reset each time.
            maxItems = Math.Max(MinItemBufferSize, maxItems);
            items = new UniscribeNative.ScriptItem[maxItems];

            // Bit 0 of the state flags is the low bit of the five-bit embedding level, so setting
            // it gives level 1, a right-to-left base direction.
            if (rightToLeft)
                state.Flags = (ushort)(state.Flags | 1);

            uint result;
            // A 64-bit process uses a different declaration of the native call, passing the first
            // item without ref.
            if (IntPtr.Size == 8)
                result = UniscribeNative.ScriptItemize(text, text.Length, maxItems, ref control, ref state,
                                                       items[0], ref itemCount);
            else
                result = UniscribeNative.ScriptItemize(text, text.Length, maxItems, ref control, ref state,
                                                       ref items[0], ref itemCount);

            // On success itemCount holds the number of items; Uniscribe also writes the item after
            // the last, whose start marks the text's end and is read by TryShapeItems.
            if (result == S_OK)
                return true;

            // The buffer is too small: retry a few times with a larger one.
            if (result != E_OUTOFMEMORY || attempts >= MaxItemizeAttempts)
            {
                items = null;
                itemCount = 0;
                return false;
            }

            // The buffer doubles, 16, 32, 64 and so on, until success or the eleventh failure.
            attempts++;
            maxItems *= 2;
        }
    }

    private static bool TryShapeItems(string text, UniscribeNative.ScriptItem[] items, Font font, int itemCount,
                                      int[] visualToLogical, out ushort[] glyphIndices)
    {
        // Items must hold one entry past itemCount, because each run's end offset is read from the
        // next item.
        if (text == (object)(null) || text.Length == 0 || items == (object)(null) || items.Length < itemCount + 1
            || font == (object)(null) || visualToLogical == (object)(null) || visualToLogical.Length != itemCount)
        {
            glyphIndices = null;
            return false;
        }

        IntPtr fontHandle = IntPtr.Zero;
        try
        {
            // ToHfont creates a new GDI font handle, which the finally block deletes.
            fontHandle = font.ToHfont();
        }
        catch
        {
            // When the font cannot give a GDI handle, a replacement of the same size and style is
            // built; a second failure propagates out of this method.
            font = new Font(PdfNamedAction.b("", 1), font.Size, font.Style);
            fontHandle = font.ToHfont();
        }

        Graphics graphics;
        // The shared bitmap is locked only while creating the Graphics; each call then works on
        // its own Graphics and device context.
        lock (measureBitmap)
        {
            graphics = Graphics.FromImage(measureBitmap);
        }

        // Select the font into the device context.
        IntPtr hdc = graphics.GetHdc();
        // The previous font is kept so it can be selected back before the created handle is
        // deleted.
        IntPtr originalFontHandle = GdiNative.SelectObject(hdc, fontHandle);
        // One script cache is shared by every ScriptShape call of this loop.
        IntPtr scriptCache = IntPtr.Zero;
        ArrayList glyphList = new ArrayList();

        try
        {
            for (int run = 0; run < itemCount; run++)
            {
                // run counts visual positions; visualToLogical turns it into the item to shape,
                // and the segment runs from that item's start to the next item's start.
                int itemIndex = visualToLogical[run];
                int end = items[itemIndex + 1].AnalysisIndex;
                string segment = text.Substring(items[itemIndex].AnalysisIndex, end - items[itemIndex].AnalysisIndex);

                int attempts = 0;
                int maxGlyphs = 0;
                ushort[] glyphs = null;
                int glyphCount = 0;

                while (true)
                {
                    // The glyph buffer grows by one and a half times the segment length per
                    // attempt, so an 8-character segment gets 12, then 24, then 36 slots.
                    maxGlyphs += segment.Length * 3 / 2;
                    glyphs = new ushort[maxGlyphs];
                    ushort[] clusters = new ushort[maxGlyphs];
                    UniscribeNative.ScriptVisualAttributes[] attributes = new UniscribeNative.ScriptVisualAttributes[maxGlyphs];
                    glyphCount = 0;

                    uint result = UniscribeNative.ScriptShape(hdc, ref scriptCache, segment, segment.Length, maxGlyphs,
                                                              ref items[itemIndex].Analysis, ref glyphs[0],
                                                              ref clusters[0], ref attributes[0], ref glyphCount);

                    if (result == S_OK)
                        break;

                    if (result == USP_E_SCRIPT_NOT_IN_FONT)
                    {
                        // The changed flags are written into items itself, so the retry shapes
                        // with them, and the glyph buffer grows on this retry as well.
                        items[itemIndex].Analysis.Flags = (ushort)(items[itemIndex].Analysis.Flags & ScriptIdClearMask);
                    }
                    else if (result != E_OUTOFMEMORY || attempts >= MaxShapeAttempts)
                    {
                        glyphIndices = null;
                        return false;
                    }

                    // Both retry causes count as an attempt, but the limit is tested only on the
                    // out-of-memory branch.
                    attempts++;
                }

                // Only glyphs from a call that returned S_OK are appended, in the order
                // ScriptShape produced them.
                AppendGlyphs(glyphList, glyphs, glyphCount);
            }
        }
        finally
        {
            // The original font goes back into the device context first, so the handle deleted
            // last is no longer selected into it.
            GdiNative.SelectObject(hdc, originalFontHandle);

            graphics.ReleaseHdc(hdc);
            graphics.Dispose();
            graphics = null;
            GdiNative.DeleteObject(fontHandle);
        }

        // Every element was added as a boxed ushort, which ToArray(typeof(ushort)) requires.
        glyphIndices = (ushort[])glyphList.ToArray(typeof(ushort));
        return true;
    }

    /// <summary>
    /// Gets the visual order of the runs from their embedding levels.
    /// </summary>
    private static bool TryLayout(byte[] levels, int runCount, out int[] visualToLogical, out int[] logicalToVisual)
    {
        // A null level array, zero runs or a length mismatch fails without calling ScriptLayout.
        if (levels != null && runCount > 0 && levels.Length == runCount)
        {
            visualToLogical = new int[runCount];
            logicalToVisual = new int[runCount];
            bool succeeded = true;
            // ScriptLayout fills both maps from the levels; logicalToVisual is the inverse of
            // visualToLogical.
            uint result = UniscribeNative.ScriptLayout(runCount, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);

            if (result != S_OK)
            {
                succeeded = false;
                visualToLogical = null;
                logicalToVisual = null;
            }
            return succeeded;
        }
        visualToLogical = null;
        logicalToVisual = null;
        return false;
    }

    private static void AppendGlyphs(ArrayList glyphList, ushort[] glyphs, int count)
    {
        // A missing list or array, or a glyph array shorter than count, adds nothing and reports
        // nothing.
        if (glyphList == null || glyphs == null || glyphs.Length < count)
            return;

        int index = 0;

        while (index < count)
        {
            ushort glyph = glyphs[index];

            glyphList.Add(glyph);
            index++;
        }
    }

    /// <summary>
    /// Gets the bidirectional embedding level of each script item.
    /// </summary>
    /// <param name="items">The script items.</param>
    /// <param name="count">The number of items.</param>
    /// <returns>The embedding levels, or null if the items are missing.</returns>
    private static byte[] GetEmbeddingLevels(UniscribeNative.ScriptItem[] items, int count)
    {
        // A null item array or one shorter than count gives null, which TryLayout turns into a
        // failure.
        if (items == null)
            return null;

        if (items.Length < count)
            return null;

        byte[] levels = new byte[count];
        int index = 0;
        while (index < count)
        {
            UniscribeNative.ScriptState state = items[index].Analysis.State;

            // The embedding level occupies the low five bits.
            int level = UniscribeNative.ExtractBits(state.Flags, 0, 5);

            levels[index] = (byte)level;
            index++;
        }
        return levels;
    }

    /// <summary>
    ///    Encodes glyph indices as a string of the font.
    /// </summary>
    /// <param name="font">The PdfTrueTypeFont.</param>
    /// <param name="glyphs">The glyph indices.</param>
    /// <returns>
    ///    The new string.
    /// </returns>
    private static string EncodeGlyphs(PdfTrueTypeFont font, ushort[] glyphs)
    {
        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        if (glyphs == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 8));

        // font.ajgn receives the glyph indices before they are turned into text.
        font.ajgn(glyphs);

        char[] chars = new char[glyphs.Length];

        // Each glyph index becomes a char with the same 16-bit value, so the string carries glyph
        // ids, not character codes.
        for (int i = 0; i < glyphs.Length; i++)
        {
            chars[i] = (char)glyphs[i];
        }

        string result = new string(chars);

        // The glyph string goes through PdfString.EncodeUnicode with false and back through
        // BytesToString, giving the returned string.
        byte[] bytes = PdfString.EncodeUnicode(result, false);

        result = PdfString.BytesToString(bytes);

        return result;
    }

    private static string EncodeText(PdfTrueTypeFont font, string text)
    {
        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        string result = text;
        // InternalFont must be a CompositeFont; otherwise the as-cast yields null and the kwm call
        // throws NullReferenceException.
        FontNameTableReader reader = (font.InternalFont as CompositeFont).kwm();

        // font.ajgn receives the characters before they are mapped.
        font.ajgn(result);

        // Map the characters to glyph ids.
        result = reader.qnq(result);

        byte[] bytes = PdfString.EncodeUnicode(result, false);

        result = PdfString.BytesToString(bytes);

        return result;
    }

    /// <summary>
    ///    Shapes the string and maps the glyphs back to characters.
    /// </summary>
    /// <returns>
    ///    The words of the shaped string, or null if it could not be shaped.
    /// </returns>
    private static string[] ShapeToWords(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        ushort[] glyphs = null;

        // A failed shaping returns null, which SplitGlyphRuns takes as the cue to reorder instead.
        if (!TryShapeGlyphs(text, font, rightToLeft, out glyphs))
            return null;

        if (glyphs != (object)(null))
        {
            if (glyphs.Length > 0)
            {
                // Same CompositeFont requirement as in EncodeText.
                FontNameTableReader reader = (font.InternalFont as CompositeFont).kwm();

                char[] chars = new char[glyphs.Length];

                for (int i = 0; i < glyphs.Length; i++)
                {
                    // Each glyph id is looked up through the reader, and the entry's tro value
                    // becomes the character at the same position.
                    int cid = glyphs[i];
                    GlyphEntry glyph = reader.qnr(cid);

                    // When trp() holds for the entry, the slot keeps '\0', so the string still has
                    // one character per glyph.
                    if (glyph.trp())
                        continue;

                    char mapped = (char)glyph.tro;
                    chars[i] = mapped;
                }

                string shaped = new String(chars);
                // Splitting on whitespace gives words in the visual order of the glyphs.
                return shaped.Split(null);
            }
        }

        return null;
    }

    /// <summary>
    ///    Reorders a string for right-to-left paragraph direction.
    /// </summary>
    /// <param name="text">The string need convert.</param>
    /// <returns>
    ///    The string in visual order.
    /// </returns>
    private static string ReorderRightToLeft(string text)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 15));

        // The output starts as a copy of the text and is overwritten from its right end.
        char[] chars = text.ToCharArray();

        // These track the direction of the last strong character seen and of the next one found by
        // scanning ahead; both start right-to-left.
        bool lastStrongRightToLeft = true, nextStrongRightToLeft = true;

        ushort[] types = new ushort[text.Length];

        // CT_TYPE2 gives the bidirectional character type of each character.
        CharTypeNative.GetStringTypeExW(LocaleSystemDefault, StringInfoType.CT_TYPE2,
                                        text, text.Length, types);

        // position is the rightmost slot of the pending left-to-right group and pending its
        // length; the next free slot is position - pending, which always equals text.Length - 1 -
        // index.
        int position = types.Length - 1;

        int pending = 0;

        if (!ContainsRightToLeft(types))
            return new string(chars);

        for (int index = 0; index < types.Length; index++)
        {
            char ch = text[index];
            ushort type = types[index];

            if (IsLeftToRight(type))
            {
                // A left-to-right character joins the pending group as its rightmost member, so a
                // run keeps its reading order. With h1 and h2 as right-to-left letters, h1 h2
                // space A B puts h1 in slot 4, h2 in 3, the space in 2, A in 1, then B pushes A to
                // 0, giving "AB h2h1".
                InsertChar(chars, ch, true, ref position, ref pending);
                lastStrongRightToLeft = false;
            }
            else if (IsRightToLeftOrArabicNumber(type))
            {
                // Right-to-left letters and Arabic numbers close the pending group and take the
                // next free slot to its left.
                PlaceChar(chars, ch, true, ref position, ref pending);
                lastStrongRightToLeft = true;
            }
            else if (IsEuropeanNumberOrSeparator(type)
                     || (IsEuropeanTerminator(type) && IsPreviousEuropeanNumber(types, index) && lastStrongRightToLeft))
            {
                // European digits and separators, and a terminator right after a digit while the
                // last strong character is right-to-left, join the pending group so numbers read
                // left to right; IsPreviousEuropeanNumber is false at the first and last index.
                InsertChar(chars, ch, true, ref position, ref pending);
            }
            else if (IsParenthesis(ch))
            {
                // Parentheses close the pending group and are written mirrored, since their slot
                // is read in the opposite direction.
                PlaceMirroredParenthesis(chars, ch, ref position, ref pending);
            }
            else
            {
                // The scan starts at the neutral itself and stops at the first strong type, a
                // European digit counting as the last strong direction; if nothing strong follows,
                // nextStrongRightToLeft keeps its earlier value.
                for (int ahead = index; ahead < types.Length; ahead++)
                {
                    if (IsLeftToRight(types[ahead]) || (!lastStrongRightToLeft && IsEuropeanNumber(types[ahead])))
                    {
                        nextStrongRightToLeft = false;
                        break;
                    }

                    if (IsRightToLeftOrArabicNumber(types[ahead]) || (lastStrongRightToLeft && IsEuropeanNumber(types[ahead])))
                    {
                        nextStrongRightToLeft = true;
                        break;
                    }
                }

                // A neutral is placed right-to-left if either side is right-to-left, and joins the
                // pending left-to-right group only between two left-to-right sides.
                if (lastStrongRightToLeft || nextStrongRightToLeft)
                    PlaceChar(chars, ch, true, ref position, ref pending);
                else
                    InsertChar(chars, ch, true, ref position, ref pending);
            }
        }

        string result = new string(chars);
        return result;
    }

    /// <summary>
    ///    Reorders a string for left-to-right paragraph direction.
    /// </summary>
    /// <param name="text">The string need convert.</param>
    /// <returns>
    ///    The string in visual order.
    /// </returns>
    private static string ReorderLeftToRight(string text)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        // Same scheme mirrored: the output fills from the left, and right-to-left characters form
        // the pending group.
        char[] chars = text.ToCharArray();

        bool lastStrongLeftToRight = true;
        bool nextStrongLeftToRight = true;

        ushort[] types = new ushort[text.Length];

        CharTypeNative.GetStringTypeExW(LocaleSystemDefault, StringInfoType.CT_TYPE2, text, text.Length, types);

        // position is the leftmost slot of the pending right-to-left group and pending its length;
        // position + pending always equals index, the count of characters already written.
        int position = 0, pending = 0;

        if (!ContainsRightToLeft(types))
            return new string(chars);

        for (int index = 0; index < types.Length; index++)
        {
            char ch = text[index];
            ushort type = types[index];

            if (IsRightToLeftOrArabicNumber(type))
            {
                // A right-to-left character or Arabic number is written at the left end of the
                // pending group, so the group comes out reversed; A, space, h1, h2 becomes "A
                // h2h1".
                InsertChar(chars, ch, false, ref position, ref pending);
                lastStrongLeftToRight = false;
            }
            else if (IsLeftToRight(type))
            {
                // Left-to-right characters close the pending group and take the next free slot
                // after it.
                PlaceChar(chars, ch, false, ref position, ref pending);
                lastStrongLeftToRight = true;
            }
            else if (IsEuropeanNumberOrSeparator(type)
                     || (IsEuropeanTerminator(type) && IsNextEuropeanNumber(types, index)))
            {
                if (lastStrongLeftToRight)
                {
                    PlaceChar(chars, ch, false, ref position, ref pending);
                    lastStrongLeftToRight = true;
                }
                else
                {
                    // After right-to-left text each digit is inserted at the group's left end and
                    // position then steps past it, so digits stay in logical order ahead of the
                    // group: h1, 1, 2 becomes "12h1".
                    InsertChar(chars, ch, false, ref position, ref pending);
                    position++;
                    pending--;
                    lastStrongLeftToRight = false;
                }
            }
            else if (IsWhiteSpace(type) && IsPreviousEuropeanNumber(types, index) && !lastStrongLeftToRight)
            {
                // Since position + pending equals index, ahead - 1 is the previous character; the
                // loop moves back over the digits just written, pulling them into the pending
                // group so the space is inserted before them.
                int ahead = pending + position;
                while (IsEuropeanNumber(types[ahead - 1]))
                {
                    pending++;
                    position--;
                    ahead--;
                }

                InsertChar(chars, ch, false, ref position, ref pending);
                lastStrongLeftToRight = false;
            }
            else
            {
                // Same look-ahead as the right-to-left pass with directions swapped; here only a
                // right-to-left letter, not an Arabic number, counts as right-to-left.
                for (int ahead = index; ahead < types.Length; ahead++)
                {
                    if (IsRightToLeft(types[ahead]) || (!lastStrongLeftToRight && IsEuropeanNumber(types[ahead])))
                    {
                        nextStrongLeftToRight = false;
                        break;
                    }

                    if (IsLeftToRight(types[ahead]) || (lastStrongLeftToRight && IsEuropeanNumber(types[ahead])))
                    {
                        nextStrongLeftToRight = true;
                        break;
                    }
                }

                if (lastStrongLeftToRight || nextStrongLeftToRight)
                    PlaceChar(chars, ch, false, ref position, ref pending);
                else
                    InsertChar(chars, ch, false, ref position, ref pending);
            }
        }

        string result = new string(chars);
        return result;
    }

    /// <summary>
    /// True when the next type is a European digit; false for a negative index, the last index or
    /// beyond.
    /// </summary>
    private static bool IsNextEuropeanNumber(ushort[] types, int index)
    {
        if (types == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 0));

        if (index < 0)
            return false;

        if (index + 1 > types.Length)
            return false;

        if (index >= types.Length - 1)
            return false;

        return types[index + 1] == 3;
    }

    /// <summary>
    /// True when the previous type is a European digit; false for index 0 and also for the last
    /// index and beyond.
    /// </summary>
    private static bool IsPreviousEuropeanNumber(ushort[] types, int index)
    {
        if (types == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 2));

        if (index < 0)
            return false;

        if (index - 1 < 0)
            return false;

        if (index >= types.Length - 1)
            return false;

        return types[index - 1] == 3;
    }

    /// <summary>
    /// Ends the pending group: moves position past it, writes ch in the next free slot and steps
    /// onward, leaving pending at 0.
    /// </summary>
    private static void PlaceChar(char[] chars, char ch, bool rightToLeft, ref int position, ref int pending)
    {
        if (chars == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        if (rightToLeft)
        {
            position -= pending;
            pending = 0;
            chars[position] = ch;
            position--;
        }
        else
        {
            position += pending;
            pending = 0;
            chars[position] = ch;
            position++;
        }
    }

    /// <summary>
    /// Looks for a right-to-left letter or an Arabic number, the same types
    /// IsRightToLeftOrArabicNumber accepts.
    /// </summary>
    private static bool ContainsRightToLeft(ushort[] types)
    {
        if (types == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 12));

        bool found = false;

        int index = 0, count = types.Length;

        while (index < count)
        {
            if (types[index] == 2 || types[index] == 6)
            {
                found = true;
                break;
            }
            index++;
        }
        return found;
    }

    /// <summary>
    /// Adds ch to the pending group at position after shifting the group one slot away; in
    /// right-to-left mode it moves left so the newest character sits rightmost, in left-to-right
    /// mode it moves right so the newest sits leftmost.
    /// </summary>
    private static void InsertChar(char[] chars, char ch, bool rightToLeft,
                                   ref int position, ref int pending)
    {
        if (chars == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 18));

        if (rightToLeft)
        {
            int shift = pending;

            while (shift > 0)
            {
                chars[position - shift] = chars[position - shift + 1];
                shift--;
            }

            chars[position] = ch;
            pending++;
        }
        else
        {
            int shift = pending;

            while (shift > 0)
            {
                chars[shift + position] = chars[shift + position - 1];
                shift--;
            }

            chars[position] = ch;
            pending++;
        }
    }

    /// <summary>
    /// Same slot handling as PlaceChar in right-to-left mode, writing '(' as ')' and ')' as '(';
    /// only the right-to-left pass calls it.
    /// </summary>
    private static void PlaceMirroredParenthesis(char[] chars, char ch, ref int position, ref int pending)
    {
        if (chars == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 15));

        position -= pending;
        pending = 0;
        chars[position] = (ch == OpenParenthesis) ? CloseParenthesis : OpenParenthesis;
        position = position - 1;
    }

    /// <summary>
    /// The type tests use the CT_TYPE2 values from GetStringTypeExW: 1 left-to-right, 2
    /// right-to-left, 3 European number, 4 European separator, 5 European terminator, 6 Arabic
    /// number, 10 whitespace.
    /// </summary>
    private static bool IsLeftToRight(ushort type)
    {
        bool result = (type == 1);
        return result;
    }

    private static bool IsRightToLeftOrArabicNumber(ushort type)
    {
        bool result = (type == 2 || type == 6);
        return result;
    }

    private static bool IsRightToLeft(ushort type)
    {
        bool result = (type == 2);
        return result;
    }

    private static bool IsEuropeanNumberOrSeparator(ushort type)
    {
        bool result = (type == 3 || type == 4);
        return result;
    }

    private static bool IsEuropeanNumber(ushort type)
    {
        bool result = (type == 3);
        return result;
    }

    private static bool IsEuropeanTerminator(ushort type)
    {
        bool result = (type == 5);
        return result;
    }

    private static bool IsWhiteSpace(ushort type)
    {
        bool result = (type == 10);
        return result;
    }

    private static bool IsParenthesis(char ch)
    {
        if (ch == OpenParenthesis || ch == CloseParenthesis)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The fallback for SplitGlyphRuns: the text is reordered into visual order and split on
    /// whitespace without encoding, and font is only checked for null.
    /// </summary>
    private static string[] SplitReorderedText(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        if (font == (object)(null))
            throw new ArgumentNullException(PdfNamedAction.b("", 3));

        string reordered = ReorderText(text, rightToLeft);

        string[] words = reordered.Split(null);
        return words;
    }
}
