/*
 * Turns a string into encoded PDF text for a TrueType font, either as one line or as
 * whitespace-separated words, after putting mixed left-to-right and right-to-left text into visual
 * order. When the font is Unicode and has a GDI Font, Uniscribe itemizes the text, orders the
 * items by their embedding levels and shapes each one into glyph ids. When shaping fails, or no
 * GDI Font is present, a character-level reordering based on GetStringTypeExW CT_TYPE2 classes is
 * used instead. The glyph ids or characters then pass through the font's cmap helpers and
 * PdfString to become the result, while a non-Unicode font gets its text back untouched. One
 * static 1x1 bitmap, shared by all calls, supplies the device context for shaping, and only the
 * creation of its Graphics happens under a lock.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal class FontTextSplitter
{
    private const char OpenParenthesis = '(';

    private const char CloseParenthesis = ')';

    /// <summary>
    /// Shared bitmap created by the static constructor. It serves only to obtain a Graphics whose
    /// HDC Uniscribe shapes against, and it is also the object locked while that Graphics is
    /// created.
    /// </summary>
    private static Bitmap measureBitmap;

    /// <summary>
    /// Chooses one of three paths. A non-Unicode font returns the raw text as a single element,
    /// with no reordering or encoding. A Unicode font without a GDI Font uses character reordering
    /// only. Any other font tries Uniscribe shaping first.
    /// </summary>
    public static string[] SplitTextLines(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        if (!font.Unicode)
        {
            return new string[1] { text };
        }
        if (font.Font == null)
        {
            return SplitReorderedLines(text, font, rightToLeft, splitWords);
        }
        return SplitShapedLines(text, font, rightToLeft, splitWords);
    }

    /// <summary>
    /// Returns words in visual order that are not yet encoded, so callers such as SplitShapedLines
    /// encode each one afterwards. Shaping is tried first, and a null result from it (failed
    /// shaping or no glyphs) falls back to reordering plus a whitespace split.
    /// </summary>
    internal static string[] SplitEncodedText(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        string[] words = null;
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        bool shaped = font.Unicode && font.Font != null;
        if (shaped)
        {
            words = SplitGlyphWords(text, font, rightToLeft, splitWords);
        }
        if (words == null)
        {
            words = SplitReorderedText(text, font, rightToLeft, splitWords);
        }
        return words;
    }

    /// <summary>
    /// With splitWords, the shaped words come back as characters recovered through the cmap and are
    /// encoded with EncodeCharacters. Without it, the whole text becomes one line through
    /// EncodeLine, which encodes the glyph ids directly.
    /// </summary>
    private static string[] SplitShapedLines(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        string[] lines;
        if (splitWords)
        {
            lines = SplitEncodedText(text, font, rightToLeft, splitWords);
            string[] encoded = new string[lines.Length];
            int index = 0;
            int count = lines.Length;
            while (index < count)
            {
                encoded[index] = EncodeCharacters(font, lines[index]);
                index++;
            }
            return encoded;
        }
        lines = new string[1];
        lines[0] = EncodeLine(text, font, rightToLeft);
        return lines;
    }

    /// <summary>
    /// Produces one encoded line: the glyph ids from TryShapeRuns when shaping succeeds with at
    /// least one glyph, otherwise the reordered characters encoded through the cmap.
    /// </summary>
    private static string EncodeLine(string text, PdfTrueTypeFont font, bool rightToLeft)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        ushort[] glyphs = null;
        bool shaped = TryShapeRuns(text, font, rightToLeft, out glyphs);
        string result;
        if (shaped && glyphs != null && glyphs.Length > 0)
        {
            result = EncodeGlyphs(font, glyphs);
        }
        else
        {
            string reordered = ReorderText(text, rightToLeft);
            result = EncodeCharacters(font, reordered);
        }
        return result;
    }

    private static string[] SplitReorderedLines(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        string reordered = ReorderText(text, rightToLeft);
        string[] result;
        if (!splitWords)
        {
            result = new string[1];
            result[0] = EncodeCharacters(font, reordered);
            return result;
        }
        // A null separator array makes Split break on any whitespace character. Runs of whitespace
        // produce empty strings, and those are still encoded.
        result = reordered.Split(default(char[]));
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = EncodeCharacters(font, result[i]);
        }
        return result;
    }

    /// <summary>
    /// rightToLeft picks the paragraph direction: true fills the output from its end backwards,
    /// false fills it from its start forwards.
    /// </summary>
    private static string ReorderText(string text, bool rightToLeft)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (!rightToLeft)
        {
            return ReorderLeftToRight(text);
        }
        return ReorderRightToLeft(text);
    }

    /// <summary>
    /// Runs the Uniscribe steps in a fixed order. ItemizeText splits the text into script items,
    /// GetEmbeddingLevels reads one level per item, LayoutRuns maps visual slots to item indices,
    /// and ShapeVisualRuns shapes the items in that order and joins their glyphs. The first failing
    /// step returns false with glyphs null, and the steps after it are skipped.
    /// </summary>
    internal static bool TryShapeRuns(string text, PdfTrueTypeFont font, bool rightToLeft, out ushort[] glyphs)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        glyphs = null;
        UniscribeNative.ScriptItem[] items = null;
        int itemCount = 0;
        bool success = ItemizeText(text, rightToLeft, out items, out itemCount);
        if (success)
        {
            int[] visualToLogical = null;
            int[] logicalToVisual = null;
            byte[] levels = GetEmbeddingLevels(items, itemCount);
            success = LayoutRuns(levels, itemCount, out visualToLogical, out logicalToVisual);
            if (success)
            {
                success = ShapeVisualRuns(text, items, font.Font, itemCount, visualToLogical, out glyphs);
            }
        }
        return success;
    }

    /// <summary>
    /// Calls ScriptItemize with an item buffer that can grow. Returns false for null or empty text
    /// and for any nonzero result other than the single code that triggers a retry.
    /// </summary>
    private static bool ItemizeText(string text, bool rightToLeft, out UniscribeNative.ScriptItem[] items, out int itemCount)
    {
        if (text == null || text.Length == 0)
        {
            items = null;
            itemCount = 0;
            return false;
        }
        // attempts counts retries, so ScriptItemize runs at most eleven times before the method
        // gives up.
        int maxAttempts = 10;
        uint result = 0u;
        int attempts = 0;
        // One slot beyond the text length, raised to at least 16 on every pass. Example: a
        // 5-character text starts at 16 slots, then retries with 32 and 64.
        int capacity = text.Length + 1;
        itemCount = 0;
        while (true)
        {
            // Control and state are rebuilt on each attempt, so nothing written by a failed call
            // carries over into the next one.
            UniscribeNative.ScriptControl control = default(UniscribeNative.ScriptControl);
            UniscribeNative.ScriptState state = default(UniscribeNative.ScriptState);
            capacity = Math.Max(16, capacity);
            items = new UniscribeNative.ScriptItem[capacity];
            // For a right-to-left paragraph, bit 0 of state.svc is set before itemizing.
            if (rightToLeft)
            {
                state.svc = (ushort)(state.svc | 1);
            }
            // A different ScriptItemize overload is chosen by pointer size: items[0] is passed by
            // value in a 64-bit process and by reference otherwise. Both calls receive the same
            // capacity.
            if (IntPtr.Size == 8)
            {
                result = UniscribeNative.ScriptItemize(text, text.Length, capacity, ref control, ref state, items[0], ref itemCount);
            }
            else
            {
                result = UniscribeNative.ScriptItemize(text, text.Length, capacity, ref control, ref state, ref items[0], ref itemCount);
            }
            if (result == 0)
            {
                return true;
            }
            // Only this one result code, while retries remain, leads to a larger buffer. Any other
            // failure clears both outputs.
            if (result != 2147942414u || attempts >= maxAttempts)
            {
                items = null;
                itemCount = 0;
                return false;
            }
            attempts++;
            capacity *= 2;
        }
    }

    /// <summary>
    /// Shapes each item in visual order and appends its glyph ids to one list. items needs at least
    /// itemCount + 1 entries because a run ends at the svd of the next item. visualToLogical needs
    /// exactly one entry per item.
    /// </summary>
    private static bool ShapeVisualRuns(string text, UniscribeNative.ScriptItem[] items, Font font, int itemCount, int[] visualToLogical, out ushort[] glyphs)
    {
        if (text == null || items == null || font == null || visualToLogical == null || visualToLogical.Length != itemCount || text.Length == 0 || items.Length < itemCount + 1)
        {
            glyphs = null;
            return false;
        }
        IntPtr hfont = IntPtr.Zero;
        try
        {
            hfont = font.ToHfont();
        }
        catch
        {
            font = new Font(FontFamily.GenericSerif, font.Size, font.Style);
            hfont = font.ToHfont();
        }
        Bitmap lockTarget;
        // The lock on the shared bitmap covers only the creation of the Graphics. That Graphics
        // belongs to this call and is disposed in the finally block below.
        Monitor.Enter(lockTarget = measureBitmap);
        Graphics graphics;
        try
        {
            graphics = Graphics.FromImage(measureBitmap);
        }
        finally
        {
            Monitor.Exit(lockTarget);
        }
        IntPtr hdc = graphics.GetHdc();
        // The HFONT is selected into the device context so ScriptShape shapes with it. The
        // previously selected object is kept so it can be restored.
        IntPtr previousFont = GdiNative.SelectObject(hdc, hfont);
        // One script cache is shared by every run shaped in this call. It is passed by reference
        // so ScriptShape can fill it.
        IntPtr scriptCache = IntPtr.Zero;
        int maxAttempts = 10;
        ArrayList glyphList = new ArrayList();
        try
        {
            for (int visual = 0; visual < itemCount; visual++)
            {
                // The logical item to shape is looked up from the visual slot, so glyphs come out
                // in display order. Example: with visualToLogical {1, 0}, the glyphs of item 1
                // come first.
                int item = visualToLogical[visual];
                int end = items[item + 1].svd;
                string run = text.Substring(items[item].svd, end - items[item].svd);
                int attempts = 0;
                uint result = 0u;
                int capacity = 0;
                ushort[] runGlyphs = null;
                int glyphCount = 0;
                do
                {
                    // The buffer grows by one and a half run lengths on each attempt. For a
                    // 10-character run the capacity is 15, then 30, then 45. The glyph, cluster
                    // and attribute buffers all use that size.
                    capacity += run.Length * 3 / 2;
                    runGlyphs = new ushort[capacity];
                    ushort[] clusters = new ushort[capacity];
                    UniscribeNative.ShapeAttributes[] attributes = new UniscribeNative.ShapeAttributes[capacity];
                    glyphCount = 0;
                    result = UniscribeNative.ScriptShape(hdc, ref scriptCache, run, run.Length, capacity, ref items[item].sve, ref runGlyphs[0], ref clusters[0], ref attributes[0], ref glyphCount);
                    // On this result, the low ten bits of the item's sve.svf are cleared (mask
                    // 0xFC00) and the run is shaped again with a larger buffer.
                    if (result == 2147746304u)
                    {
                        items[item].sve.svf = (ushort)(items[item].sve.svf & 0xFC00);
                    }
                    else if (result != 0 && (result != 2147942414u || attempts >= maxAttempts))
                    {
                        glyphs = null;
                        return false;
                    }
                    attempts++;
                }
                while (result != 0);
                // Only the first glyphCount entries are real glyphs; the rest of the buffer is
                // unused capacity.
                AddGlyphs(glyphList, runGlyphs, glyphCount);
            }
        }
        finally
        {
            // Runs on success and on early return alike. It restores the original object before
            // releasing the DC, then disposes the Graphics and deletes the HFONT created above.
            GdiNative.SelectObject(hdc, previousFont);
            graphics.ReleaseHdc(hdc);
            graphics.Dispose();
            graphics = null;
            GdiNative.DeleteObject(hfont);
        }
        // The ArrayList holds boxed ushort values, and ToArray with typeof(ushort) turns them into
        // a typed array.
        glyphs = (ushort[])glyphList.ToArray(typeof(ushort));
        return true;
    }

    /// <summary>
    /// Turns the per-item embedding levels into the two index maps from ScriptLayout. A null level
    /// array (which GetEmbeddingLevels returns when the item array is too short), a length
    /// mismatch, or zero items all fail without calling it.
    /// </summary>
    private static bool LayoutRuns(byte[] levels, int count, out int[] visualToLogical, out int[] logicalToVisual)
    {
        if (levels == null || levels.Length != count || count <= 0)
        {
            visualToLogical = null;
            logicalToVisual = null;
            return false;
        }
        visualToLogical = new int[count];
        logicalToVisual = new int[count];
        uint result = UniscribeNative.ScriptLayout(count, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);
        if (result != 0)
        {
            visualToLogical = null;
            logicalToVisual = null;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Appends glyphs[0] to glyphs[count - 1] in order. A null list, a null array, or a count
    /// larger than the array adds nothing.
    /// </summary>
    private static void AddGlyphs(ArrayList list, ushort[] glyphs, int count)
    {
        if (list == null || glyphs == null || glyphs.Length < count)
        {
            return;
        }
        checked
        {
            for (int i = 0; i < count; i++)
            {
                ushort value = glyphs[i];
                list.Add(value);
            }
        }
    }

    /// <summary>
    /// The level of each item is svb applied to its sve.svg.svc with arguments 0 and 5. The checked
    /// cast to byte throws OverflowException if that value falls outside 0 to 255.
    /// </summary>
    private static byte[] GetEmbeddingLevels(UniscribeNative.ScriptItem[] items, int count)
    {
        if (items == null || items.Length < count)
        {
            return null;
        }
        byte[] levels = new byte[count];
        checked
        {
            for (int i = 0; i < count; i++)
            {
                UniscribeNative.ScriptState state = items[i].sve.svg;
                int value = UniscribeNative.svb(state.svc, 0, 5);
                levels[i] = (byte)value;
            }
            return levels;
        }
    }

    /// <summary>
    /// First passes the glyph ids to font.byf. Each ushort id then becomes one UTF-16 char, so the
    /// string has exactly one char per glyph, and it is encoded with PdfString.meu followed by the
    /// PdfString conversion. The checked char cast cannot overflow, since ushort and char share a
    /// range.
    /// </summary>
    private static string EncodeGlyphs(PdfTrueTypeFont font, ushort[] glyphs)
    {
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        if (glyphs == null)
        {
            throw new ArgumentNullException("");
        }
        font.byf(glyphs);
        char[] characters = new char[glyphs.Length];
        checked
        {
            for (int i = 0; i < glyphs.Length; i++)
            {
                characters[i] = (char)glyphs[i];
            }
            string text = new string(characters);
            byte[] bytes = PdfString.meu(text, false);
            return PdfString.__n4e07408562bedb8b60ce05c1(bytes);
        }
    }

    /// <summary>
    /// Requires font.InternalFont to be a CompositeFont; otherwise the as cast gives null and the
    /// tah call throws NullReferenceException. The text goes to font.byf and then through the cmap
    /// table's aboz, and the result is encoded the same way as in EncodeGlyphs.
    /// </summary>
    private static string EncodeCharacters(PdfTrueTypeFont font, string characters)
    {
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        if (characters == null)
        {
            throw new ArgumentNullException("");
        }
        string text = characters;
        CompositeFont compositeFont = font.InternalFont as CompositeFont;
        FontCmapTable cmapTable = compositeFont.tah();
        font.byf(text);
        text = cmapTable.aboz(text);
        byte[] bytes = PdfString.meu(text, false);
        return PdfString.__n4e07408562bedb8b60ce05c1(bytes);
    }

    /// <summary>
    /// Maps shaped glyph ids back to characters through the cmap's abpa lookup and splits the
    /// result on whitespace. Returns null when shaping fails or yields no glyphs, and
    /// SplitEncodedText takes that as its cue to reorder instead.
    /// </summary>
    private static string[] SplitGlyphWords(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        string[] words = null;
        ushort[] glyphs = null;
        bool shaped = TryShapeRuns(text, font, rightToLeft, out glyphs);
        if (shaped && glyphs != null && glyphs.Length > 0)
        {
            FontCmapTable cmapTable = (font.InternalFont as CompositeFont).tah();
            char[] characters = new char[glyphs.Length];
            checked
            {
                for (int i = 0; i < glyphs.Length; i++)
                {
                    int glyphIndex = glyphs[i];
                    CmapEntry entry = cmapTable.abpa(glyphIndex);
                    // When afpi is true for an entry, that slot is skipped and keeps the default
                    // '\0' char, so the array length still equals the glyph count.
                    if (entry.afpi())
                    {
                        continue;
                    }
                    char c = (char)entry.afph;
                    characters[i] = c;
                }
                string value = new string(characters);
                words = value.Split(default(char[]));
            }
        }
        return words;
    }

    /// <summary>
    /// Builds visual order for a right-to-left paragraph inside a copy of the text. position walks
    /// from the last index toward 0. pending counts the chars of the current left-to-right run,
    /// which ends at position and stays in reading order. Right-to-left chars, and most neutral
    /// ones, close the run and take the next free slot to the left, which reverses them. Example:
    /// R1 R2 a b becomes a b R2 R1.
    /// </summary>
    private static string ReorderRightToLeft(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        string source = text;
        char[] output = source.ToCharArray();
        bool lastWasRightToLeft = true;
        bool neutralFollowsRightToLeft = true;
        ushort[] types = new ushort[text.Length];
        // Fills one CT_TYPE2 class per char, using locale 2048, and the Is helpers below test
        // those codes.
        NativeStringInfo.GetStringTypeExW(2048u, StringInfoType.CT_TYPE2, text, text.Length, types);
        int position = types.Length - 1;
        int pending = 0;
        // Text that has no code 2 or 6 comes back unchanged, even in a right-to-left paragraph.
        if (!ContainsRightToLeft(types))
        {
            return new string(output);
        }
        for (int index = 0; index < types.Length; index++)
        {
            char current = source[index];
            ushort type = types[index];
            if (IsLeftToRight(type))
            {
                InsertIntoRun(output, current, true, ref position, ref pending);
                lastWasRightToLeft = false;
            }
            else if (IsRightToLeft(type))
            {
                FlushAndPlace(output, current, true, ref position, ref pending);
                lastWasRightToLeft = true;
            }
            else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && IsPrecededByEuropeanNumber(types, index) && lastWasRightToLeft))
            {
                InsertIntoRun(output, current, true, ref position, ref pending);
            }
            else if (IsParenthesis(current))
            {
                // Parentheses close the run and are written mirrored, because right-to-left
                // placement flips their direction.
                PlaceMirroredParenthesis(output, current, ref position, ref pending);
            }
            else
            {
                // For any other char, this scan looks for the first char that decides its side. A
                // left-to-right char, or a number after a left-to-right char, puts it in the run.
                // A right-to-left char, or a number after one, places it right-to-left. If no
                // deciding char follows, the flag keeps its value from the previous neutral, which
                // starts as true.
                for (int next = index; next < types.Length; next++)
                {
                    ushort nextType = types[next];
                    if (IsLeftToRight(nextType) || (!lastWasRightToLeft && IsEuropeanNumber(nextType)))
                    {
                        neutralFollowsRightToLeft = false;
                        break;
                    }
                    if (IsRightToLeft(nextType) || (lastWasRightToLeft && IsEuropeanNumber(nextType)))
                    {
                        neutralFollowsRightToLeft = true;
                        break;
                    }
                }
                // A neutral right after a right-to-left char is always placed right-to-left,
                // whatever follows it.
                if (lastWasRightToLeft || neutralFollowsRightToLeft)
                {
                    FlushAndPlace(output, current, true, ref position, ref pending);
                }
                else
                {
                    InsertIntoRun(output, current, true, ref position, ref pending);
                }
            }
        }
        return new string(output);
    }

    /// <summary>
    /// Mirror image for a left-to-right paragraph. position walks forward from 0, and each char of
    /// a right-to-left run is inserted at position, so the run reads reversed; left-to-right chars
    /// flush the run and are placed after it. position + pending always equals the number of chars
    /// consumed so far. Example: a b R1 R2 c becomes a b R2 R1 c.
    /// </summary>
    private static string ReorderLeftToRight(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        string source = text;
        char[] output = source.ToCharArray();
        bool lastWasLeftToRight = true;
        bool neutralFollowsLeftToRight = true;
        ushort[] types = new ushort[text.Length];
        NativeStringInfo.GetStringTypeExW(2048u, StringInfoType.CT_TYPE2, text, text.Length, types);
        int position = 0;
        int pending = 0;
        if (!ContainsRightToLeft(types))
        {
            return new string(output);
        }
        for (int index = 0; index < types.Length; index++)
        {
            char current = source[index];
            ushort type = types[index];
            if (IsRightToLeft(type))
            {
                InsertIntoRun(output, current, false, ref position, ref pending);
                lastWasLeftToRight = false;
            }
            else if (IsLeftToRight(type))
            {
                FlushAndPlace(output, current, false, ref position, ref pending);
                lastWasLeftToRight = true;
            }
            else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && IsFollowedByEuropeanNumber(types, index)))
            {
                if (lastWasLeftToRight)
                {
                    FlushAndPlace(output, current, false, ref position, ref pending);
                    lastWasLeftToRight = true;
                }
                else
                {
                    InsertIntoRun(output, current, false, ref position, ref pending);
                    position++;
                    pending--;
                    lastWasLeftToRight = false;
                }
            }
            else if (IsWhitespace(type) && IsPrecededByEuropeanNumber(types, index) && !lastWasLeftToRight)
            {
                int end = pending + position;
                while (IsEuropeanNumber(types[end - 1]))
                {
                    pending++;
                    position--;
                    end--;
                }
                InsertIntoRun(output, current, false, ref position, ref pending);
                lastWasLeftToRight = false;
            }
            else
            {
                // Same forward scan as in the right-to-left case, but here only code 2 counts as
                // right-to-left. A right-to-left char, or a number after one, keeps the neutral in
                // the run. A left-to-right char, or a number after one, places it directly.
                for (int next = index; next < types.Length; next++)
                {
                    ushort nextType = types[next];
                    if (IsStrongRightToLeft(nextType) || (!lastWasLeftToRight && IsEuropeanNumber(nextType)))
                    {
                        neutralFollowsLeftToRight = false;
                        break;
                    }
                    if (IsLeftToRight(nextType) || (lastWasLeftToRight && IsEuropeanNumber(nextType)))
                    {
                        neutralFollowsLeftToRight = true;
                        break;
                    }
                }
                if (lastWasLeftToRight || neutralFollowsLeftToRight)
                {
                    FlushAndPlace(output, current, false, ref position, ref pending);
                }
                else
                {
                    InsertIntoRun(output, current, false, ref position, ref pending);
                }
            }
        }
        return new string(output);
    }

    /// <summary>
    /// True only when a next char exists and its class is code 3, so the last index gives false.
    /// </summary>
    private static bool IsFollowedByEuropeanNumber(ushort[] types, int index)
    {
        if (types == null)
        {
            throw new ArgumentNullException("");
        }
        bool result = false;
        checked
        {
            if (index >= 0 && index + 1 <= types.Length && index < types.Length - 1)
            {
                result = types[index + 1] == 3;
            }
            return result;
        }
    }

    /// <summary>
    /// True when the previous class is code 3, but index 0 and the last index both give false. A
    /// char at the end of the text is therefore never treated as following a number.
    /// </summary>
    private static bool IsPrecededByEuropeanNumber(ushort[] types, int index)
    {
        if (types == null)
        {
            throw new ArgumentNullException("");
        }
        bool result = false;
        checked
        {
            if (index >= 0 && index - 1 >= 0 && index < types.Length - 1)
            {
                result = types[index - 1] == 3;
            }
            return result;
        }
    }

    /// <summary>
    /// Skips past the pending run in the walking direction, ends the run, writes value into the
    /// next slot and moves on one more. Example: moving forward with position 2 and pending 2,
    /// value lands at index 4 and position becomes 5.
    /// </summary>
    private static void FlushAndPlace(char[] output, char value, bool backward, ref int position, ref int pending)
    {
        if (output == null)
        {
            throw new ArgumentNullException("");
        }
        position = backward ? position - pending : position + pending;
        pending = 0;
        output[position] = value;
        position = backward ? position - 1 : position + 1;
    }

    /// <summary>
    /// Stops at the first class that is 2 or 6. An empty array returns false.
    /// </summary>
    private static bool ContainsRightToLeft(ushort[] types)
    {
        if (types == null)
        {
            throw new ArgumentNullException("");
        }
        bool result = false;
        checked
        {
            int i = 0;
            for (int count = types.Length; i < count; i++)
            {
                if (types[i] != 6)
                {
                    if (types[i] == 2)
                    {
                        result = true;
                        break;
                    }
                    continue;
                }
                result = true;
                break;
            }
            return result;
        }
    }

    /// <summary>
    /// Adds value to the run without moving position. Backward, the run spans position - pending +
    /// 1 to position; it shifts one slot left and value goes at position, so the run keeps reading
    /// order. Forward, the run spans position to position + pending - 1; it shifts one slot right
    /// and value goes at position, so the run reads reversed. Either way, pending grows by one.
    /// </summary>
    private static void InsertIntoRun(char[] output, char value, bool backward, ref int position, ref int pending)
    {
        if (output == null)
        {
            throw new ArgumentNullException("");
        }
        int offset;
        if (backward)
        {
            offset = pending;
            checked
            {
                for (; offset > 0; offset--)
                {
                    output[position - offset] = output[position - offset + 1];
                }
                output[position] = value;
                pending++;
                return;
            }
        }
        offset = pending;
        checked
        {
            for (; offset > 0; offset--)
            {
                output[offset + position] = output[offset + position - 1];
            }
        }
        output[position] = value;
        pending++;
    }

    /// <summary>
    /// Used only by the backward walk. Like FlushAndPlace with backward true, it ends the pending
    /// run and writes into the next slot to the left, but it writes the opposite parenthesis: '('
    /// for ')' and ')' for '('.
    /// </summary>
    private static void PlaceMirroredParenthesis(char[] output, char value, ref int position, ref int pending)
    {
        if (output == null)
        {
            throw new ArgumentNullException("");
        }
        checked
        {
            position -= pending;
            pending = 0;
        }
        output[position] = ((value != '(') ? '(' : ')');
        checked
        {
            position--;
        }
    }

    private static bool IsLeftToRight(ushort type)
    {
        return type == 1;
    }

    private static bool IsRightToLeft(ushort type)
    {
        if (type != 2)
        {
            return type == 6;
        }
        return true;
    }

    /// <summary>
    /// Unlike IsRightToLeft, which also accepts code 6, this accepts code 2 only.
    /// </summary>
    private static bool IsStrongRightToLeft(ushort type)
    {
        return type == 2;
    }

    private static bool IsEuropeanNumberOrSeparator(ushort type)
    {
        if (type != 3)
        {
            return type == 4;
        }
        return true;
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

    private static bool IsParenthesis(char value)
    {
        if (value != '(')
        {
            return value == ')';
        }
        return true;
    }

    /// <summary>
    /// Returns the reordered words split on whitespace without encoding them, unlike
    /// SplitReorderedLines, which encodes each piece.
    /// </summary>
    private static string[] SplitReorderedText(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        return ReorderText(text, rightToLeft).Split(default(char[]));
    }

    /// <summary>
    /// Creates the shared bitmap once, before any static member is used, so ShapeVisualRuns has an
    /// object to lock and a surface for its Graphics.
    /// </summary>
    static FontTextSplitter()
    {
        measureBitmap = new Bitmap(1, 1);
    }
}
