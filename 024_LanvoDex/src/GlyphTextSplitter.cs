/*
 * Turns one line of text into strings ready for a TrueType font in a PDF, either as one string or
 * split at whitespace into words, for a left-to-right or right-to-left paragraph. SplitTextByFont
 * returns non-Unicode lines unchanged and sends the rest down one of two paths. When the font has
 * a Font object, Uniscribe is used where possible to itemize the text, take embedding levels,
 * order the runs visually and shape each run into glyph ids. Otherwise a character-type pass built
 * on GetStringTypeExW reorders the text, and EncodeGlyphs or EncodeText passes the result through
 * the font and PdfString calls. SplitTextForGlyphs instead returns unencoded words, and one static
 * 1x1 bitmap made in the static constructor supplies the device context for every shaping call.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Native;

class GlyphTextSplitter
{
    #region constants
    private const char OpenParenthesis = '(';
    private const char CloseParenthesis = ')';
    /// <summary>
    /// Locale passed to GetStringTypeExW by both reorder methods.
    /// </summary>
    private const uint LocaleSystemDefault = 2048u;
    /// <summary>
    /// Result codes compared with the value returned by the Uniscribe calls: OutOfMemory starts a
    /// retry with a larger buffer, and ScriptNotInFont makes ShapeRuns change the run's script
    /// field and try again.
    /// </summary>
    private const uint OutOfMemory = 2147942414u;
    private const uint ScriptNotInFont = 2147746304u;
    /// <summary>
    /// Limits the out-of-memory retries in ItemizeText and ShapeRuns; a call fails once it is out
    /// of memory again with attempts at this value, so each loop makes at most eleven calls.
    /// </summary>
    private const int MaxAttempts = 10;
    /// <summary>
    /// Mask ANDed into a run's sox field when its script is not in the font.
    /// </summary>
    private const ushort UndefinedScriptMask = 64512;
    /// <summary>
    /// Character-type codes compared against the CT_TYPE2 values that GetStringTypeExW writes for
    /// each character of the line.
    /// </summary>
    private const ushort LeftToRight = 1;
    private const ushort RightToLeft = 2;
    private const ushort EuropeanNumber = 3;
    private const ushort EuropeanSeparator = 4;
    private const ushort EuropeanTerminator = 5;
    private const ushort ArabicNumber = 6;
    private const ushort WhiteSpace = 10;
    #endregion
    #region fields
    /// <summary>
    /// Shared by every ShapeRuns call for its device context; the lock is held only while a
    /// Graphics is created from it.
    /// </summary>
    private static Bitmap measureBitmap;
    #endregion
    #region methods
    /// <summary>
    /// Returns the strings to write for textLine; when splitWords is true, each element is one
    /// whitespace-separated word, already encoded for the font.
    /// </summary>
    public static string[] SplitTextByFont(string textLine, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        string[] result = null;

        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (font == null)
            throw new ArgumentNullException("font");

        // Non-Unicode fonts skip reordering and encoding: the result is a one-element array
        // holding textLine as given.
        if (!font.Unicode)
        {
            result = new string[1];
            result[0] = textLine;
            return result;
        }

        // Only a font with a Font object can be shaped, because ShapeRuns needs a GDI font handle
        // from it.
        bool hasFont = !(font.Font == null);
        if (hasFont)
        {
            result = SplitWithShaping(textLine, font, rightToLeft, splitWords);
        }
        else
        {
            result = SplitWithoutShaping(textLine, font, rightToLeft, splitWords);
        }

        return result;
    }

    /// <summary>
    /// Unlike SplitTextByFont, returns plain words, not encoded strings, and always splits at
    /// whitespace, whatever splitWords says.
    /// </summary>
    internal static string[] SplitTextForGlyphs(
        string textLine,
        PdfTrueTypeFont font,
        bool rightToLeft,
        bool splitWords)
    {
        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (font == null)
            throw new ArgumentNullException("font");

        // Shaping is tried only for Unicode fonts with a Font object; a non-Unicode font still
        // goes through the reordering fallback here.
        bool useShaping = false;
        if (!font.Unicode)
        {
            useShaping = false;
        }
        else
        {
            useShaping = !(font.Font == null);
        }
        string[] result = null;

        if (useShaping)
        {
            result = ShapeAndSplit(textLine, font, rightToLeft, splitWords);
        }

        // ShapeAndSplit returns null when shaping fails or yields no glyphs, so this fallback also
        // covers those cases.
        if (result == null)
        {
            result = SplitByWords(textLine, font, rightToLeft, splitWords);
        }

        return result;
    }

    private static bool IsSingleByte(string text)
    {
        char first = '\0';
        if (text.Length > 0)
        {
            first = text[0];
        }

        return first >= '\0' && first < (char)255;
    }

    /// <summary>
    /// Copies length entries starting at source[start] into destination so that the last one lands
    /// at index end; for example start 0, length 2 and end 3 fill destination[2] and
    /// destination[3].
    /// </summary>
    private static void CopyRun(
        string[] source,
        int start,
        int length,
        string[] destination,
        int end)
    {
        for (int sourceIndex = 0, targetIndex = end - length + 1;
            sourceIndex < length;
            sourceIndex++, targetIndex++)
        {
            destination[targetIndex] = source[sourceIndex + start];
        }
    }

    /// <summary>
    /// With splitWords false, the whole line is shaped as one glyph string; with it true, the words
    /// from SplitTextForGlyphs are encoded one by one as text.
    /// </summary>
    private static string[] SplitWithShaping(
        string textLine,
        PdfTrueTypeFont font,
        bool rightToLeft,
        bool splitWords)
    {
        string[] result;

        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (font == null)
            throw new ArgumentNullException("font");

        if (!splitWords)
        {
            result = new string[1];
            result[0] = ShapeLine(textLine, font, rightToLeft);
        }
        else
        {
            // This call can itself shape the line, and its words are then chars mapped back from
            // glyph ids, which EncodeText encodes again.
            string[] words = SplitTextForGlyphs(textLine, font, rightToLeft, splitWords);
            string[] encoded = new string[words.Length];

            for (int index = 0, count = words.Length;
                index < count;
                ++index)
            {
                encoded[index] = EncodeText(font, words[index]);
            }
            result = encoded;
        }

        return result;
    }

    /// <summary>
    /// Uses the shaped glyph ids when shaping works and gives at least one glyph, and otherwise
    /// falls back to reordering the chars and encoding them as text.
    /// </summary>
    private static string ShapeLine(string textLine, PdfTrueTypeFont font, bool rightToLeft)
    {
        ushort[] glyphs = null;
        string result = null;

        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (font == null)
            throw new ArgumentNullException("font");

        bool shaped = TryShapeText(textLine, font, rightToLeft, out glyphs);
        if (shaped && glyphs != null && glyphs.Length > 0)
        {
            result = EncodeGlyphs(font, glyphs);
        }
        else
        {
            result = ReorderText(textLine, rightToLeft);
            result = EncodeText(font, result);
        }

        return result;
    }

    /// <summary>
    /// Reorders the whole line before any split, so the words come out in visual order;
    /// String.Split with a null separator splits at every whitespace char and keeps empty entries
    /// where whitespace repeats.
    /// </summary>
    private static string[] SplitWithoutShaping(
        string textLine,
        PdfTrueTypeFont font,
        bool rightToLeft,
        bool splitWords)
    {
        string[] result;

        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (font == null)
            throw new ArgumentNullException("font");

        string reordered = ReorderText(textLine, rightToLeft);

        if (splitWords)
        {
            string[] words = reordered.Split((char[])null);
            for (int index = 0, count = words.Length;
                index < count;
                ++index)
            {
                words[index] = EncodeText(font, words[index]);
            }
            result = words;
        }
        else
        {
            result = new string[1];
            result[0] = EncodeText(font, reordered);
        }

        return result;
    }

    /// <summary>
    /// Chooses the reorder pass by paragraph direction; both passes return the text unchanged when
    /// it has no right-to-left or Arabic-number characters.
    /// </summary>
    private static string ReorderText(string textLine, bool rightToLeft)
    {
        string result = null;

        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (!rightToLeft)
        {
            result = ReorderLeftToRight(textLine);
        }
        else
        {
            result = ReorderRightToLeft(textLine);
        }

        return result;
    }

    /// <summary>
    /// Reverses the order of the entries while keeping each stretch of consecutive single-byte
    /// entries in its original order. With H an entry starting at or above char 255,
    /// ["a","b",H,"c"] becomes ["c",H,"a","b"].
    /// </summary>
    private static string[] ReorderRuns(string[] textLines)
    {
        if (textLines == null)
            throw new ArgumentNullException("textLines");

        int count = textLines.Length;
        string[] result = new string[count];
        string line = null;
        bool inRun = false;
        int runLength = 0;
        int index = 0;
        // Result slots are filled from the end toward index 0.
        int target = count - 1;

        while (index < count)
        {
            if (!inRun)
            {
                line = textLines[index];
                if (!IsSingleByte(line))
                {
                    result[target] = line;
                    ++index;
                    --target;
                }
                else
                {
                    runLength = 0;
                    inRun = true;
                }
            }
            else
            {
                ++runLength;
                ++index;
                if (index < count)
                {
                    line = textLines[index];
                }
                // A run ends at the end of the array or at the first entry that is not
                // single-byte; index then points just past the run, so the run starts at index -
                // runLength.
                if (index >= count || !IsSingleByte(line))
                {
                    CopyRun(textLines, index - runLength, runLength, result, target);
                    target -= runLength;
                    inRun = false;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Shaping runs as a chain in which each step needs the previous one to succeed: itemize into
    /// runs, read each run's embedding level, get the visual order, and shape the runs in that
    /// order. On false, glyphString may be null.
    /// </summary>
    internal static bool TryShapeText(
        string textLine,
        PdfTrueTypeFont font,
        bool rightToLeft,
        out ushort[] glyphString)
    {
        UniscribeNative.ScriptRunItem[] items = null;
        int itemCount = 0;
        bool result = false;
        int[] visualToLogical = null;
        int[] logicalToVisual = null;

        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (font == null)
            throw new ArgumentNullException("fontHeight");

        glyphString = null;
        result = ItemizeText(textLine, rightToLeft, out items, out itemCount);
        if (result)
        {
            byte[] levels;

            // A null levels array makes LayoutRuns fail, so shaping fails.
            levels = GetEmbeddingLevels(items, itemCount);

            result = LayoutRuns(levels, itemCount, out visualToLogical, out logicalToVisual);
            if (result)
            {
                // visualToLogical lists the logical run index for each visual slot, so runs are
                // shaped and joined in display order.
                result = ShapeRuns(textLine, items, font.Font, itemCount, visualToLogical, out glyphString);
            }
        }

        return result;
    }

    /// <summary>
    /// Fills items through ScriptItemize and returns false for null or empty text or any failure
    /// other than a retried out-of-memory result.
    /// </summary>
    private static bool ItemizeText(
        string textLine,
        bool rightToLeft,
        out UniscribeNative.ScriptRunItem[] items,
        out int itemCount)
    {
        uint hr = 0;
        int attempts = 0;
        int capacity = 0;
        UniscribeNative.ScriptControl control;
        UniscribeNative.ScriptStateInfo state;

        if (textLine == null || textLine.Length == 0)
        {
            items = null;
            itemCount = 0;
            return false;
        }

        // The extra slot holds the item after the last run; ShapeRuns reads its sov field as the
        // end of the final run.
        capacity = textLine.Length + 1;
        itemCount = 0;

        do
        {
            control = default(UniscribeNative.ScriptControl);
            state = default(UniscribeNative.ScriptStateInfo);
            // Length 5 gives capacity 6, raised here to 16; an out-of-memory result doubles it to
            // 32 for the next try.
            capacity = Math.Max(16, capacity);
            items = new UniscribeNative.ScriptRunItem[capacity];

            if (rightToLeft)
            {
                // Sets bit 0 of the state's sou field when the paragraph is right-to-left; state
                // is reset at the top of every attempt, so the bit is set again each time.
                state.sou = (ushort)(state.sou | 1);
            }

            // Pointer size chooses between the two ScriptItemize declarations, which differ in how
            // the first item is passed.
            if (IntPtr.Size == 8)
            {
                hr = UniscribeNative.ScriptItemize(textLine, textLine.Length, capacity, ref control, ref state, items[0], ref itemCount);
            }
            else
            {
                hr = UniscribeNative.ScriptItemize(textLine, textLine.Length, capacity, ref control, ref state, ref items[0], ref itemCount);
            }

            // Any failure other than out-of-memory ends the call at once, and out-of-memory does
            // too once MaxAttempts retries have been used.
            if (hr != 0 && (hr != OutOfMemory || attempts >= MaxAttempts))
            {
                items = null;
                itemCount = 0;
                return false;
            }

            attempts++;
            capacity *= 2;
        }
        while (hr != 0);

        return true;
    }

    /// <summary>
    /// Shapes each run through ScriptShape on a device context holding the font, and concatenates
    /// the glyph ids in the order given by visualOrder.
    /// </summary>
    private static bool ShapeRuns(
        string textLine,
        UniscribeNative.ScriptRunItem[] items,
        Font font,
        int itemCount,
        int[] visualOrder,
        out ushort[] glyphString)
    {
        IntPtr hFont;
        IntPtr hdc;
        IntPtr hOld;
        IntPtr scriptCache;
        Graphics graphics;
        ArrayList output;

        if (textLine == null || textLine.Length == 0)
        {
            glyphString = null;
            return false;
        }

        // One more item than itemCount is needed, because each run's end is read from the next
        // item's sov field.
        if (items == null || items.Length < itemCount + 1)
        {
            glyphString = null;
            return false;
        }

        if (font == null)
        {
            glyphString = null;
            return false;
        }

        // visualOrder must hold exactly one logical index per run.
        if (visualOrder == null || visualOrder.Length != itemCount)
        {
            glyphString = null;
            return false;
        }

        hFont = IntPtr.Zero;
        try
        {
            // If ToHfont throws, the same size and style is tried in a fixed fallback family; a
            // second failure there is not caught.
            hFont = font.ToHfont();
        }
        catch
        {
            font = new Font("Arial", font.Size, font.Style);
            hFont = font.ToHfont();
        }

        lock (measureBitmap)
        {
            graphics = Graphics.FromImage(measureBitmap);
        }

        // The HDC, the selected font and the Graphics are all undone in the finally block below,
        // including on the early return inside the loop.
        hdc = graphics.GetHdc();
        hOld = GdiNative.SelectObject(hdc, hFont);
        scriptCache = IntPtr.Zero;
        output = new ArrayList();

        try
        {
            for (int run = 0; run < itemCount; ++run)
            {
                int itemIndex = visualOrder[run];
                // A run's text spans from its sov offset to the next item's sov offset.
                int nextPosition = items[itemIndex + 1].sov;
                string runText = textLine.Substring(
                    items[itemIndex].sov,
                    nextPosition - items[itemIndex].sov);
                int attempts = 0;
                uint hr = 0;
                int maxGlyphs = 0;
                ushort[] glyphs = null;
                int glyphCount = 0;

                do
                {
                    // The buffer grows by half again the run length on each retry: a 4-char run
                    // tries 6 slots, then 12, then 18.
                    maxGlyphs += runText.Length * 3 / 2;
                    glyphs = new ushort[maxGlyphs];
                    ushort[] clusters = new ushort[maxGlyphs];
                    UniscribeNative.ScriptVisualAttributes[] attributes = new UniscribeNative.ScriptVisualAttributes[maxGlyphs];
                    glyphCount = 0;

                    hr = UniscribeNative.ScriptShape(hdc, ref scriptCache, runText, runText.Length, maxGlyphs,
                        ref items[itemIndex].sow, ref glyphs[0], ref clusters[0], ref attributes[0], ref glyphCount);

                    // On ScriptNotInFont, the run's sox field is masked and the run is shaped
                    // again; the attempt limit below is checked only for other failures.
                    if (hr == ScriptNotInFont)
                    {
                        items[itemIndex].sow.sox = (ushort)(items[itemIndex].sow.sox & UndefinedScriptMask);
                    }
                    else if (hr != 0 && (hr != OutOfMemory || attempts >= MaxAttempts))
                    {
                        glyphString = null;
                        return false;
                    }

                    ++attempts;
                }
                while (hr != 0);

                // Only the first glyphCount entries are appended; the rest of the buffer is unused
                // space.
                AppendGlyphs(output, glyphs, glyphCount);
            }
        }
        finally
        {
            // The previous object is selected back before the font handle is deleted, so the HDC
            // does not keep a deleted object selected.
            GdiNative.SelectObject(hdc, hOld);
            graphics.ReleaseHdc(hdc);
            graphics.Dispose();
            graphics = null;
            GdiNative.DeleteObject(hFont);
        }

        // The ArrayList holds boxed ushort values, and ToArray with typeof(ushort) unboxes them
        // into a typed array.
        glyphString = (ushort[])output.ToArray(typeof(ushort));
        return true;
    }

    /// <summary>
    /// Uses ScriptLayout to build the two maps between logical and visual run order from one
    /// embedding level per run.
    /// </summary>
    private static bool LayoutRuns(byte[] levels, int count, out int[] visualToLogical, out int[] logicalToVisual)
    {
        bool result;
        uint hr;

        visualToLogical = null;
        logicalToVisual = null;
        result = false;

        // levels must match count exactly; an empty run list fails here, before levels[0] is taken
        // by reference.
        if (levels == null || count <= 0 || levels.Length != count)
        {
            return result;
        }

        visualToLogical = new int[count];
        logicalToVisual = new int[count];
        result = true;
        hr = UniscribeNative.ScriptLayout(count, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);
        if (hr != 0)
        {
            result = false;
            visualToLogical = null;
            logicalToVisual = null;
        }

        return result;
    }

    /// <summary>
    /// Appends the first count glyph ids; a null list or too short an array adds nothing, without
    /// an error.
    /// </summary>
    private static void AppendGlyphs(
        ArrayList output,
        ushort[] glyphs,
        int count)
    {
        if (output == null)
            return;

        if (glyphs == null || glyphs.Length < count)
            return;

        for (int index = 0; index < count; index++)
        {
            ushort glyph = glyphs[index];
            output.Add(glyph);
        }
    }

    /// <summary>
    /// Returns null when items holds fewer than count entries; otherwise each run's level is the
    /// value of sot over its state's sou field with arguments 0 and 5, cut to a byte.
    /// </summary>
    private static byte[] GetEmbeddingLevels(UniscribeNative.ScriptRunItem[] items, int count)
    {
        int index;
        byte[] result;

        if (items == null || items.Length < count)
        {
            result = null;
        }
        else
        {
            result = new byte[count];
            for (index = 0; index < count; ++index)
            {
                UniscribeNative.ScriptStateInfo state = items[index].sow.soy;
                int level = UniscribeNative.sot(state.sou, 0, 5);
                result[index] = (byte)level;
            }
        }

        return result;
    }

    /// <summary>
    /// Passes the glyph ids to font.byb first and then copies them one by one into chars, so the
    /// string has one char per glyph id; that string goes through PdfString.lyl and the second
    /// PdfString call to give the result.
    /// </summary>
    private static string EncodeGlyphs(PdfTrueTypeFont font, ushort[] glyphs)
    {
        char[] chars = null;
        int index = 0;
        string result;

        if (font == null)
            throw new ArgumentNullException("font");

        if (glyphs == null)
            throw new ArgumentNullException("glyphString");

        result = null;
        font.byb(glyphs);

        chars = new char[glyphs.Length];
        index = 0;

        for (; index < glyphs.Length; ++index)
        {
            chars[index] = (char)glyphs[index];
        }

        result = new string(chars);

        byte[] bytes = PdfString.lyl(result, false);

        result = PdfString.__n4e07408562bedb8b60ce05c1(bytes);

        return result;
    }

    /// <summary>
    /// Expects font.InternalFont to be a CompositeFont, since the result of the cast is used
    /// directly to get the subset.
    /// </summary>
    private static string EncodeText(PdfTrueTypeFont font, string textLine)
    {
        string result;

        if (font == null)
            throw new ArgumentNullException("font");

        if (textLine == null)
            throw new ArgumentNullException("textLine");

        result = textLine;
        CompositeFont compositeFont = font.InternalFont as CompositeFont;

        CompositeFontSubset subset = compositeFont.sub();

        // font.byb gets the text before the subset's abha call replaces it; the replaced text then
        // takes the same PdfString steps as in EncodeGlyphs.
        font.byb(result);
        result = subset.abha(result);
        byte[] bytes = PdfString.lyl(result, false);

        result = PdfString.__n4e07408562bedb8b60ce05c1(bytes);

        return result;
    }

    /// <summary>
    /// Shapes the line and maps each glyph id back to a char through the font subset, then splits
    /// the text at whitespace. Returns null when shaping fails or yields no glyphs, which sends the
    /// caller to its fallback.
    /// </summary>
    private static string[] ShapeAndSplit(
        string textLine,
        PdfTrueTypeFont font,
        bool rightToLeft,
        bool splitWords)
    {
        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (font == null)
            throw new ArgumentNullException("font");

        string[] result = null;
        ushort[] glyphs = null;

        bool shaped = TryShapeText(textLine, font, rightToLeft, out glyphs);
        if (shaped && glyphs != null && glyphs.Length > 0)
        {
            CompositeFontSubset subset = (font.InternalFont as CompositeFont).sub();
            char[] chars = new char[glyphs.Length];
            int index = 0;

            while (index < glyphs.Length)
            {
                int glyphIndex = glyphs[index];
                GlyphEntry entry = subset.abhb(glyphIndex);
                // Where afhb() is true, the slot keeps its default '\0', so the string still has
                // one char per glyph.
                if (!entry.afhb())
                {
                    chars[index] = (char)entry.afha;
                }

                ++index;
            }
            string shapedText = new string(chars);
            result = shapedText.Split((char[])null);
        }

        return result;
    }

    /// <summary>
    /// Builds the visual order for a right-to-left paragraph by filling output from its last slot
    /// toward slot 0. Right-to-left chars land in reverse order, while left-to-right chars and
    /// numbers are kept in reading order as a pending group. For example, R1 R2 a b becomes a b R2
    /// R1.
    /// </summary>
    private static string ReorderRightToLeft(string textLine)
    {
        if (textLine == null)
            throw new ArgumentNullException("textLine");

        string source = textLine;
        char[] output = source.ToCharArray();
        bool lastWasRightToLeft = true;
        bool resolvedRightToLeft = true;
        ushort[] types = new ushort[textLine.Length];

        NativeStringTypeInfo.GetStringTypeExW(
            LocaleSystemDefault,
            StringInfoType.CT_TYPE2,
            textLine, textLine.Length,
            types);

        // Throughout the loop, position - pending equals textLine.Length - 1 - index, so each char
        // takes one slot and the array is filled exactly.
        int position = types.Length - 1;
        int pending = 0;

        // With no right-to-left or Arabic-number char, the output is the unchanged copy made from
        // the source.
        if (!ContainsRightToLeft(types))
        {
            return new string(output);
        }

        for (int index = 0, count = types.Length; index < count; ++index)
        {
            char character = source[index];
            ushort type = types[index];

            if (IsLeftToRight(type))
            {
                InsertChar(output, character, true, ref position, ref pending);
                lastWasRightToLeft = false;
            }
            else if (IsRightToLeftOrArabicNumber(type))
            {
                PlaceChar(output, character, true, ref position, ref pending);
                lastWasRightToLeft = true;
            }
            else if (IsEuropeanNumberOrSeparator(type)
                || (IsEuropeanTerminator(type) && IsPrecededByNumber(types, index) && lastWasRightToLeft))
            {
                // European numbers and separators join the pending left-to-right group, and so
                // does a terminator that follows a number inside right-to-left text, so "12%"
                // keeps its order.
                InsertChar(output, character, true, ref position, ref pending);
            }
            else if (IsParenthesis(character))
            {
                // Parentheses are placed like right-to-left chars but swapped, because the text is
                // reversed around them.
                PlaceMirrored(output, character, ref position, ref pending);
            }
            else
            {
                // A neutral char takes its direction from the first strong type found from here
                // on. When none is found, resolvedRightToLeft keeps its last value, which starts
                // true and carries over between chars.
                for (int next = index, end = types.Length; next < end; ++next)
                {
                    if (IsLeftToRight(types[next]))
                    {
                        resolvedRightToLeft = false;
                        break;
                    }
                    if (!lastWasRightToLeft && IsEuropeanNumber(types[next]))
                    {
                        resolvedRightToLeft = false;
                        break;
                    }
                    if (IsRightToLeftOrArabicNumber(types[next]))
                    {
                        resolvedRightToLeft = true;
                        break;
                    }
                    if (lastWasRightToLeft && IsEuropeanNumber(types[next]))
                    {
                        resolvedRightToLeft = true;
                        break;
                    }
                }

                // A neutral right after right-to-left text always stays right-to-left, whatever
                // the scan found.
                if (lastWasRightToLeft || resolvedRightToLeft)
                {
                    PlaceChar(output, character, true, ref position, ref pending);
                }
                else
                {
                    InsertChar(output, character, true, ref position, ref pending);
                }
            }
        }

        return new string(output);
    }

    /// <summary>
    /// Builds the visual order for a left-to-right paragraph by filling output from slot 0 upward.
    /// Left-to-right chars land in order, while each right-to-left run is reversed in place through
    /// pending inserts; for example, a R1 R2 b becomes a R2 R1 b.
    /// </summary>
    private static string ReorderLeftToRight(string textLine)
    {
        if (textLine == null)
            throw new ArgumentNullException("textLine");

        string source = textLine;
        char[] output = source.ToCharArray();
        bool lastWasLeftToRight = true;
        bool resolvedLeftToRight = true;
        ushort[] types = new ushort[textLine.Length];

        NativeStringTypeInfo.GetStringTypeExW(
            LocaleSystemDefault,
            StringInfoType.CT_TYPE2,
            textLine, textLine.Length,
            types);

        // Throughout the loop, position + pending equals index, the number of chars handled so
        // far; the whitespace branch depends on this to find source types.
        int position = 0;
        int pending = 0;

        if (!ContainsRightToLeft(types))
        {
            return new string(output);
        }

        for (int index = 0, count = types.Length; index < count; ++index)
        {
            char character = source[index];
            ushort type = types[index];

            // Arabic numbers are treated like right-to-left letters here.
            if (IsRightToLeftOrArabicNumber(type))
            {
                InsertChar(output, character, false, ref position, ref pending);
                lastWasLeftToRight = false;
            }
            else if (IsLeftToRight(type))
            {
                PlaceChar(output, character, false, ref position, ref pending);
                lastWasLeftToRight = true;
            }
            else if (IsEuropeanNumberOrSeparator(type)
                || (IsEuropeanTerminator(type) && IsFollowedByNumber(types, index)))
            {
                // Inside right-to-left text, each digit is inserted at the left of the pending
                // group and position then steps past it, so later digits follow it in order. For
                // example, R1 1 2 becomes 1 2 R1.
                if (lastWasLeftToRight)
                {
                    PlaceChar(output, character, false, ref position, ref pending);
                    lastWasLeftToRight = true;
                }
                else
                {
                    InsertChar(output, character, false, ref position, ref pending);
                    ++position;
                    --pending;
                    lastWasLeftToRight = false;
                }
            }
            else if (IsWhiteSpace(type) && IsPrecededByNumber(types, index) && !lastWasLeftToRight)
            {
                // previous equals index here, so types[previous - 1] is the type of the source
                // char just before. Each number found before the space is pulled back into the
                // pending group, and the space is then inserted to its left.
                int previous = pending + position;
                // The loop stops at the right-to-left or Arabic-number char that made
                // lastWasLeftToRight false, so previous never goes below 1.
                while (IsEuropeanNumber(types[previous - 1]))
                {
                    ++pending;
                    --position;
                    --previous;
                }

                InsertChar(output, character, false, ref position, ref pending);
                lastWasLeftToRight = false;
            }
            else
            {
                // Mirrors the neutral scan of the right-to-left pass, except that only a plain
                // right-to-left type counts, not an Arabic number.
                for (int next = index, end = types.Length; next < end; ++next)
                {
                    if (IsRightToLeft(types[next]))
                    {
                        resolvedLeftToRight = false;
                        break;
                    }
                    if (!lastWasLeftToRight && IsEuropeanNumber(types[next]))
                    {
                        resolvedLeftToRight = false;
                        break;
                    }
                    if (IsLeftToRight(types[next]))
                    {
                        resolvedLeftToRight = true;
                        break;
                    }
                    if (lastWasLeftToRight && IsEuropeanNumber(types[next]))
                    {
                        resolvedLeftToRight = true;
                        break;
                    }
                }

                if (lastWasLeftToRight || resolvedLeftToRight)
                {
                    PlaceChar(output, character, false, ref position, ref pending);
                }
                else
                {
                    InsertChar(output, character, false, ref position, ref pending);
                }
            }
        }

        return new string(output);
    }
    #region helpers
    /// <summary>
    /// True only when a next element exists and is a European number; an index of -1 checks
    /// types[0].
    /// </summary>
    private static bool IsFollowedByNumber(ushort[] types, int index)
    {
        bool result = false;

        if (types == null)
            throw new ArgumentNullException("attrs");

        if (index + 1 > types.Length)
        {
            return false;
        }

        if (index >= 0 && index < types.Length - 1)
        {
            result = types[index + 1] == EuropeanNumber;
        }

        return result;
    }

    /// <summary>
    /// True only when the element before is a European number; the upper bound also makes the last
    /// index return false.
    /// </summary>
    private static bool IsPrecededByNumber(ushort[] types, int index)
    {
        bool result = false;

        if (types == null)
            throw new ArgumentNullException("attrs");

        if (index - 1 < 0)
        {
            return false;
        }

        if (index >= 0 && index < types.Length - 1)
        {
            result = types[index - 1] == EuropeanNumber;
        }

        return result;
    }

    /// <summary>
    /// Closes the pending group by moving position past it, writes the char there, then steps one
    /// slot in the fill direction.
    /// </summary>
    private static void PlaceChar(char[] output, char character, bool rightToLeft, ref int position, ref int pending)
    {
        if (output == null)
            throw new ArgumentNullException("output");

        if (rightToLeft)
        {
            position -= pending;
        }
        else
        {
            position += pending;
        }

        pending = 0;
        output[position] = character;
        position += rightToLeft ? -1 : 1;
    }

    /// <summary>
    /// A single right-to-left or Arabic-number code is enough to need reordering.
    /// </summary>
    private static bool ContainsRightToLeft(ushort[] types)
    {
        if (types == null)
            throw new ArgumentNullException("attrs");

        for (int index = 0, count = types.Length; index < count; ++index)
        {
            if (types[index] == RightToLeft || types[index] == ArabicNumber)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Writes the char at position and shifts the pending group one slot away from the fill
    /// direction, without moving position. Right-to-left fill shifts the group left and keeps its
    /// reading order, while left-to-right fill shifts it right and so reverses it.
    /// </summary>
    private static void InsertChar(
        char[] output,
        char character,
        bool rightToLeft,
        ref int position,
        ref int pending)
    {
        int index;

        if (output == null)
            throw new ArgumentNullException("output");

        if (rightToLeft)
        {
            for (index = pending; index > 0; --index)
            {
                output[position - index] = output[position - index + 1];
            }
        }
        else
        {
            for (index = pending; index > 0; --index)
            {
                output[index + position] = output[index + position - 1];
            }
        }

        output[position] = character;
        pending += 1;
    }

    /// <summary>
    /// Used only by the right-to-left pass: flushes the pending group, writes the other
    /// parenthesis, and moves one slot left.
    /// </summary>
    private static void PlaceMirrored(
        char[] output,
        char character,
        ref int position,
        ref int pending)
    {
        if (output == null)
            throw new ArgumentNullException("output");

        position -= pending;
        pending = 0;
        output[position] = character == OpenParenthesis ? CloseParenthesis : OpenParenthesis;
        position -= 1;
    }

    private static bool IsLeftToRight(ushort type)
    {
        return type == LeftToRight;
    }

    private static bool IsRightToLeftOrArabicNumber(ushort type)
    {
        return type == RightToLeft || type == ArabicNumber;
    }

    private static bool IsRightToLeft(ushort type)
    {
        return type == RightToLeft;
    }

    private static bool IsEuropeanNumberOrSeparator(ushort type)
    {
        return type == EuropeanNumber || type == EuropeanSeparator;
    }

    private static bool IsEuropeanNumber(ushort type)
    {
        return type == EuropeanNumber;
    }

    private static bool IsEuropeanTerminator(ushort type)
    {
        return type == EuropeanTerminator;
    }

    private static bool IsWhiteSpace(ushort type)
    {
        return type == WhiteSpace;
    }

    private static bool IsParenthesis(char character)
    {
        return character == OpenParenthesis || character == CloseParenthesis;
    }
    #endregion

    /// <summary>
    /// Fallback used when shaping gives nothing: reorders the whole line and splits it at
    /// whitespace, without encoding. The font is checked but not used.
    /// </summary>
    private static string[] SplitByWords(string textLine, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (textLine == null)
            throw new ArgumentNullException("textLine");

        if (font == null)
            throw new ArgumentNullException("font_testing");

        string reordered = ReorderText(textLine, rightToLeft);

        string[] result = reordered.Split((char[])null);
        return result;
    }
    #endregion

    /// <summary>
    /// Creates the shared measuring bitmap once, before any shaping call can lock it.
    /// </summary>
    static GlyphTextSplitter()
    {
        measureBitmap = new Bitmap(1, 1);
    }
}
