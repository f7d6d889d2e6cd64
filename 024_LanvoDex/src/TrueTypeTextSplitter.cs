/// <summary>
/// Splits and encodes text for a TrueType font, choosing between glyph shaping through the Windows
/// Uniscribe functions and a character-level bidirectional reordering done in managed code.
/// SplitFontText is the entry point: non-Unicode fonts get the text back untouched, Unicode fonts
/// backed by a System.Drawing font are shaped, and the rest are reordered, with each piece then
/// passed through EncodeText or EncodeGlyphs. Shaping runs ScriptItemize, ScriptLayout and
/// ScriptShape in that order, and a failure at any stage drops back to ReorderText. Reordering
/// classifies each char with GetStringTypeExW and fills a copy of the text through a position and
/// pending count that PlaceChar and InsertChar update together. The only shared state is a static
/// 1x1 bitmap used to obtain a device context for shaping.
/// </summary>
internal class TrueTypeTextSplitter
{
    /// <summary>
    /// Parentheses are the only chars PlaceMirroredBracket swaps, because reversing a right-to-left
    /// run would otherwise leave them facing the wrong way.
    /// </summary>
    private const char OpeningBracket = '(';
    private const char ClosingBracket = ')';

    /// <summary>
    /// Gives ShapeItems a Graphics, and through it an HDC to select the font into, without drawing
    /// anything; it is locked only while Graphics.FromImage runs.
    /// </summary>
    private static System.Drawing.Bitmap measureBitmap;

    static TrueTypeTextSplitter()
    {
        TrueTypeTextSplitter.measureBitmap = new System.Drawing.Bitmap(1, 1);
    }

    /// <summary>
    /// The private constructor keeps the class from being instantiated; every member is static.
    /// </summary>
    private TrueTypeTextSplitter()
    {
    }

    /// <summary>
    /// Returns encoded pieces except in the non-Unicode case, where the text comes back unchanged
    /// as a single element; a null text or font throws ArgumentNullException.
    /// </summary>
    public static string[] SplitFontText(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        string[] result;
        if (font.Unicode)
        {
            // Shaping is attempted only when a System.Drawing font stands behind the PDF font,
            // because ShapeItems selects that font into a device context.
            bool hasFont = font.Font != null;
            if (hasFont)
            {
                result = TrueTypeTextSplitter.SplitAndEncodeShaped(text, font, rightToLeft, splitWords);
            }
            else
            {
                result = TrueTypeTextSplitter.SplitAndEncodeReordered(text, font, rightToLeft, splitWords);
            }
        }
        else
        {
            result = new string[]
            {
                text
            };
        }
        return result;
    }

    /// <summary>
    /// Returns unencoded pieces: it first tries turning shaped glyphs back into chars, and when
    /// shaping fails, gives no glyphs, or the font is not Unicode, it reorders the text and splits
    /// it on whitespace. SplitAndEncodeShaped relies on this to get word pieces it can encode.
    /// </summary>
    internal static string[] SplitFontTextFallback(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        bool canShape;
        if (font.Unicode)
        {
            canShape = font.Font != null;
        }
        else
        {
            canShape = false;
        }
        string[] result = null;
        if (canShape)
        {
            result = TrueTypeTextSplitter.SplitShapedGlyphText(text, font, rightToLeft, splitWords);
        }
        if (result == null)
        {
            result = TrueTypeTextSplitter.SplitReordered(text, font, rightToLeft, splitWords);
        }
        return result;
    }

    private static string[] SplitAndEncodeShaped(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        // Without word splitting the whole text is shaped and encoded as one string.
        if (!splitWords)
        {
            return new string[]
            {
                TrueTypeTextSplitter.EncodeShapedText(text, font, rightToLeft)
            };
        }
        // With word splitting the text is first broken into plain pieces by SplitFontTextFallback,
        // then each piece goes through EncodeText, giving one encoded string per piece.
        string[] array = TrueTypeTextSplitter.SplitFontTextFallback(text, font, rightToLeft, splitWords);
        string[] array2 = new string[array.Length];
        int i = 0;
        int num = array.Length;
        while (i < num)
        {
            array2[i] = TrueTypeTextSplitter.EncodeText(font, array[i]);
            i++;
        }
        return array2;
    }

    private static string EncodeShapedText(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        ushort[] array = null;
        bool flag = TrueTypeTextSplitter.TryShapeText(text, font, rightToLeft, out array);
        string result;
        // Shaping counts as successful only with a non-empty glyph array; an empty text, for
        // instance, fails in ItemizeText and so takes the reordering branch.
        if (flag && array != null && array.Length > 0)
        {
            result = TrueTypeTextSplitter.EncodeGlyphs(font, array);
        }
        else
        {
            // The fallback reorders the chars in managed code and encodes them as text rather than
            // as glyph ids.
            result = TrueTypeTextSplitter.ReorderText(text, rightToLeft);
            result = TrueTypeTextSplitter.EncodeText(font, result);
        }
        return result;
    }

    private static string[] SplitAndEncodeReordered(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        // The whole text is reordered before splitting, so the split pieces come out in their
        // reordered positions.
        string reordered = TrueTypeTextSplitter.ReorderText(text, rightToLeft);
        if (splitWords)
        {
            // An empty separator array makes String.Split break on whitespace chars; adjacent
            // whitespace yields empty strings, which are encoded like any other piece.
            string[] array = reordered.Split(new char[0]);
            int num = array.Length;
            int i = 0;
            while (i < num)
            {
                array[i] = TrueTypeTextSplitter.EncodeText(font, array[i]);
                i++;
            }
            return array;
        }
        return new string[]
        {
            TrueTypeTextSplitter.EncodeText(font, reordered)
        };
    }

    /// <summary>
    /// Picks the backward fill for a right-to-left base direction and the forward fill otherwise.
    /// </summary>
    private static string ReorderText(string text, bool rightToLeft)
    {
        if (text != null)
        {
            if (rightToLeft)
            {
                return TrueTypeTextSplitter.ReorderRightToLeft(text);
            }
            return TrueTypeTextSplitter.ReorderLeftToRight(text);
        }
        throw new System.ArgumentNullException("text");
    }

    /// <summary>
    /// Runs the Uniscribe pipeline: ItemizeText splits the text into script items,
    /// GetEmbeddingLevels and LayoutItems turn those into a visual order, and ShapeItems produces
    /// glyph ids for the items in that order.
    /// </summary>
    internal static bool TryShapeText(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, out ushort[] glyphs)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        // glyphs is cleared before the first stage so that every false return leaves it null.
        glyphs = null;
        ScriptNative.ScriptItem[] items = null;
        int itemCount = 0;
        bool flag = TrueTypeTextSplitter.ItemizeText(text, rightToLeft, out items, out itemCount);
        if (!flag)
        {
            return false;
        }
        int[] visualToLogical = null;
        int[] logicalToVisual = null;
        byte[] levels = TrueTypeTextSplitter.GetEmbeddingLevels(items, itemCount);
        flag = TrueTypeTextSplitter.LayoutItems(levels, itemCount, out visualToLogical, out logicalToVisual);
        if (!flag)
        {
            return false;
        }
        return TrueTypeTextSplitter.ShapeItems(text, items, font.Font, itemCount, visualToLogical, out glyphs);
    }

    private static bool ItemizeText(string text, bool rightToLeft, out ScriptNative.ScriptItem[] items, out int itemCount)
    {
        // Empty text is reported as a failure without calling ScriptItemize.
        if (text == null || text.Length == 0)
        {
            items = null;
            itemCount = 0;
            return false;
        }
        // ScriptItemize is retried with a larger buffer for one specific failure code, at most ten
        // extra times.
        int maxAttempts = 10;
        uint hr = 0u;
        int attempt = 0;
        // The buffer gets one more slot than the text has chars and never fewer than 16; a 5-char
        // text starts at 16, then tries 32, 64 and so on, since capacity doubles after each
        // retryable failure.
        int capacity = text.Length + 1;
        itemCount = 0;
        while (true)
        {
            ScriptNative.ScriptControl pScriptControl = default(ScriptNative.ScriptControl);
            ScriptNative.ScriptState pScriptState = default(ScriptNative.ScriptState);
            capacity = System.Math.Max(16, capacity);
            items = new ScriptNative.ScriptItem[capacity];
            if (rightToLeft)
            {
                // A right-to-left base direction is requested by setting bit 0 of the state's spj
                // field.
                pScriptState.spj = (ushort)(pScriptState.spj | 1);
            }
            // The 64-bit process calls an overload that takes items[0] without ref, while the
            // 32-bit process passes it by reference.
            if (System.IntPtr.Size == 8)
            {
                hr = ScriptNative.ScriptItemize(text, text.Length, capacity, ref pScriptControl, ref pScriptState, items[0], ref itemCount);
            }
            else
            {
                hr = ScriptNative.ScriptItemize(text, text.Length, capacity, ref pScriptControl, ref pScriptState, ref items[0], ref itemCount);
            }
            // Success leaves itemCount holding the number of items; ShapeItems also reads the
            // entry after the last item to find where the final run ends.
            if (hr == 0u)
            {
                return true;
            }
            // Any other failure code, or the retryable one after ten retries, clears both outputs
            // and reports failure.
            if (hr != 2147942414u || attempt >= maxAttempts)
            {
                items = null;
                itemCount = 0;
                return false;
            }
            attempt++;
            capacity *= 2;
        }
    }

    /// <summary>
    /// Shapes each item in visual order and concatenates the glyph ids of all items into one array.
    /// It returns false without shaping when the inputs disagree, such as fewer than itemCount+1
    /// items or a visualToLogical map of a different length.
    /// </summary>
    private static bool ShapeItems(string text, ScriptNative.ScriptItem[] items, System.Drawing.Font font, int itemCount, int[] visualToLogical, out ushort[] glyphs)
    {
        if (text == null || text.Length == 0 || items == null || items.Length < itemCount + 1 || font == null || visualToLogical == null || visualToLogical.Length != itemCount)
        {
            glyphs = null;
            return false;
        }
        System.IntPtr intPtr = System.IntPtr.Zero;
        try
        {
            // If ToHfont throws, a replacement font is built with the same size and style and the
            // name returned by PdfNamedAction.b, and its handle is used instead.
            intPtr = font.ToHfont();
        }
        catch
        {
            font = new System.Drawing.Font(LanvoDex.Actions.PdfNamedAction.b("", 18), font.Size, font.Style);
            intPtr = font.ToHfont();
        }
        System.Drawing.Graphics graphics;
        lock (TrueTypeTextSplitter.measureBitmap)
        {
            graphics = System.Drawing.Graphics.FromImage(TrueTypeTextSplitter.measureBitmap);
        }
        System.IntPtr hdc = graphics.GetHdc();
        // ScriptShape reads glyphs from the font currently selected into the DC; hObject keeps the
        // previous selection so it can be restored.
        System.IntPtr hObject = GdiNative.SelectObject(hdc, intPtr);
        System.IntPtr scriptCache = System.IntPtr.Zero;
        int maxAttempts = 10;
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        try
        {
            for (int i = 0; i < itemCount; i++)
            {
                // i walks the visual order, and visualToLogical[i] names the logical item shown in
                // that slot; its chars run from its spk up to the next item's spk, so items
                // starting at 0 and 4 give the first run text.Substring(0, 4).
                int itemIndex = visualToLogical[i];
                int nextStart = items[itemIndex + 1].spk;
                string run = text.Substring(items[itemIndex].spk, nextStart - items[itemIndex].spk);
                int attempt = 0;
                uint hr = 0u;
                int capacity = 0;
                ushort[] runGlyphs = null;
                int glyphCount = 0;
                while (true)
                {
                    // Capacity grows by one and a half times the run length on every pass, so a
                    // 10-char run tries 15, then 30, then 45 slots.
                    capacity += run.Length * 3 / 2;
                    runGlyphs = new ushort[capacity];
                    ushort[] clusters = new ushort[capacity];
                    ScriptNative.VisualAttributes[] attributes = new ScriptNative.VisualAttributes[capacity];
                    glyphCount = 0;
                    // The same scriptCache handle is passed to every call, letting Uniscribe reuse
                    // cached font data across runs.
                    hr = ScriptNative.ScriptShape(hdc, ref scriptCache, run, run.Length, capacity, ref items[itemIndex].spl, ref runGlyphs[0], ref clusters[0], ref attributes[0], ref glyphCount);
                    if (hr == 0u)
                    {
                        break;
                    }
                    // For this failure code the item's spm field is masked with 64512 in the items
                    // array itself and the call is repeated with the larger buffer.
                    if (hr == 2147746304u)
                    {
                        items[itemIndex].spl.spm = (ushort)(items[itemIndex].spl.spm & 64512);
                    }
                    else if (hr != 2147942414u || attempt >= maxAttempts)
                    {
                        glyphs = null;
                        return false;
                    }
                    attempt++;
                }
                // Only the first glyphCount entries are real glyphs; the rest of the buffer is
                // spare capacity.
                TrueTypeTextSplitter.AddGlyphs(arrayList, runGlyphs, glyphCount);
            }
        }
        finally
        {
            // The old object is selected back before the DC is released and the font handle
            // deleted, since a GDI object should not be deleted while it is selected into a DC.
            GdiNative.SelectObject(hdc, hObject);
            graphics.ReleaseHdc(hdc);
            graphics.Dispose();
            graphics = null;
            GdiNative.DeleteObject(intPtr);
        }
        // The ArrayList holds boxed ushort values, and ToArray with typeof(ushort) unboxes them
        // into a typed array.
        glyphs = (ushort[])arrayList.ToArray(typeof(ushort));
        return true;
    }

    /// <summary>
    /// Wraps ScriptLayout: from one embedding level per item it fills visualToLogical and
    /// logicalToVisual, each of length count. Null levels, a length mismatch or zero items return
    /// false with both maps null.
    /// </summary>
    private static bool LayoutItems(byte[] levels, int count, out int[] visualToLogical, out int[] logicalToVisual)
    {
        visualToLogical = null;
        logicalToVisual = null;
        if (levels == null)
        {
            return false;
        }
        if (levels.Length != count)
        {
            return false;
        }
        if (count <= 0)
        {
            return false;
        }
        visualToLogical = new int[count];
        logicalToVisual = new int[count];
        // Passing the first elements by ref lets the native function read and write the whole
        // arrays.
        uint hr = ScriptNative.ScriptLayout(count, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);
        if (hr == 0u)
        {
            return true;
        }
        visualToLogical = null;
        logicalToVisual = null;
        return false;
    }

    /// <summary>
    /// Appends the first count glyphs of a run to list; a null list or array, or an array shorter
    /// than count, adds nothing.
    /// </summary>
    private static void AddGlyphs(System.Collections.ArrayList list, ushort[] glyphs, int count)
    {
        if (list == null || glyphs == null)
        {
            return;
        }
        if (glyphs.Length < count)
        {
            return;
        }
        int i = 0;
        while (i < count)
        {
            ushort value = glyphs[i];
            list.Add(value);
            i++;
        }
    }

    /// <summary>
    /// Builds the per-item level array ScriptLayout needs, taking for each item the value
    /// ScriptNative.spi returns for the spj field of its state with arguments 0 and 5. Returns null
    /// when items has fewer than count entries, which LayoutItems then treats as failure.
    /// </summary>
    private static byte[] GetEmbeddingLevels(ScriptNative.ScriptItem[] items, int count)
    {
        if (items == null)
        {
            return null;
        }
        if (items.Length < count)
        {
            return null;
        }
        byte[] array = new byte[count];
        for (int i = 0; i < count; i++)
        {
            ScriptNative.ScriptState state = items[i].spl.spn;
            int value = ScriptNative.spi(state.spj, 0, 5);
            array[i] = (byte)value;
        }
        return array;
    }

    /// <summary>
    /// Turns shaped glyph ids into a PDF string: font.bxn receives the glyph array, each id becomes
    /// one char of the same numeric value, so glyph 65 becomes 'A', and that string goes through
    /// PdfString.lyx and then the second PdfString conversion.
    /// </summary>
    private static string EncodeGlyphs(LanvoDex.Graphics.PdfTrueTypeFont font, ushort[] glyphs)
    {
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        if (glyphs == null)
        {
            throw new System.ArgumentNullException("glyphs");
        }
        font.bxn(glyphs);
        char[] array = new char[glyphs.Length];
        int i = 0;
        while (i < glyphs.Length)
        {
            array[i] = (char)glyphs[i];
            i++;
        }
        string s = new string(array);
        byte[] bytes = PdfString.lyx(s, false);
        return PdfString.__n4e07408562bedb8b60ce05c1(bytes);
    }

    /// <summary>
    /// Encodes ordinary text: font.bxn receives it and FontGlyphs.abhm maps it before the same two
    /// PdfString calls EncodeGlyphs uses. InternalFont must be a CompositeFont here, since the as
    /// cast gives null otherwise and calling sur on it throws NullReferenceException.
    /// </summary>
    private static string EncodeText(LanvoDex.Graphics.PdfTrueTypeFont font, string text)
    {
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        string encoded = text;
        CompositeFont compositeFont = font.InternalFont as CompositeFont;
        FontGlyphs fontGlyphs = compositeFont.sur();
        font.bxn(encoded);
        encoded = fontGlyphs.abhm(encoded);
        byte[] bytes = PdfString.lyx(encoded, false);
        return PdfString.__n4e07408562bedb8b60ce05c1(bytes);
    }

    /// <summary>
    /// Shapes the text, maps every glyph id back to a char through the font's glyph table, then
    /// splits the resulting string on whitespace. Returns null when shaping fails or yields no
    /// glyphs, which SplitFontTextFallback takes as the signal to reorder instead.
    /// </summary>
    private static string[] SplitShapedGlyphText(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        string[] array = null;
        ushort[] glyphs = null;
        bool flag = TrueTypeTextSplitter.TryShapeText(text, font, rightToLeft, out glyphs);
        if (flag && glyphs != null && glyphs.Length > 0)
        {
            FontGlyphs fontGlyphs = (font.InternalFont as CompositeFont).sur();
            char[] chars = new char[glyphs.Length];
            int i = 0;
            while (i < glyphs.Length)
            {
                int glyphIndex = glyphs[i];
                Glyph glyph = fontGlyphs.abhn(glyphIndex);
                // Slots for glyphs where afhs returns true keep the default value of a new char
                // array.
                if (!glyph.afhs())
                {
                    chars[i] = (char)glyph.afhr;
                }
                i++;
            }
            string value = new string(chars);
            array = value.Split(new char[0]);
        }
        return array;
    }

    /// <summary>
    /// Lays out text for a right-to-left base by filling a copy of it from the last slot backward.
    /// Right-to-left chars and Arabic numbers are placed one per slot moving left, while
    /// left-to-right chars and European numbers are inserted as a group that keeps its reading
    /// order. For "abX" with X right-to-left, a and b are both inserted at slot 2 and end in slots
    /// 1 and 2, then X is placed at slot 0, giving "Xab".
    /// </summary>
    private static string ReorderRightToLeft(string text)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        char[] chars = text.ToCharArray();
        bool previousRightToLeft = true;
        bool followingRightToLeft = true;
        ushort[] types = new ushort[text.Length];
        // GetStringTypeExW with CT_TYPE2 gives one bidirectional category per char, which the Is
        // predicates below test.
        StringTypeNative.GetStringTypeExW(2048u, LanvoDex.Native.StringInfoType.CT_TYPE2, text, text.Length, types);
        int position = types.Length - 1;
        int pending = 0;
        // Text without right-to-left or Arabic-number chars is returned as it is.
        if (!TrueTypeTextSplitter.ContainsRightToLeft(types))
        {
            return new string(chars);
        }
        for (int i = 0; i < types.Length; i++)
        {
            char current = text[i];
            ushort type = types[i];
            if (TrueTypeTextSplitter.IsLeftToRight(type))
            {
                TrueTypeTextSplitter.InsertChar(chars, current, true, ref position, ref pending);
                previousRightToLeft = false;
            }
            else if (TrueTypeTextSplitter.IsRightToLeftOrArabicNumber(type))
            {
                TrueTypeTextSplitter.PlaceChar(chars, current, true, ref position, ref pending);
                previousRightToLeft = true;
            }
            else if (TrueTypeTextSplitter.IsEuropeanNumberOrSeparator(type) || (TrueTypeTextSplitter.IsEuropeanTerminator(type) && TrueTypeTextSplitter.PrecededByEuropeanNumber(types, i) && previousRightToLeft))
            {
                // European digits and separators, and a terminator right after a digit in a
                // right-to-left context, join the pending left-to-right group so numbers read in
                // order.
                TrueTypeTextSplitter.InsertChar(chars, current, true, ref position, ref pending);
            }
            else if (TrueTypeTextSplitter.IsBracket(current))
            {
                // A parenthesis is written as its mirror image, because its place in the reversed
                // output flips which side it opens.
                TrueTypeTextSplitter.PlaceMirroredBracket(chars, current, ref position, ref pending);
            }
            else
            {
                // A neutral char looks ahead for the next char with a strong direction; the loop
                // starts at the neutral itself, which matches neither test. If the scan finds
                // nothing, followingRightToLeft keeps its value from an earlier char, starting as
                // true.
                for (int j = i; j < types.Length; j++)
                {
                    ushort next = types[j];
                    if (TrueTypeTextSplitter.IsLeftToRight(next) || (!previousRightToLeft && TrueTypeTextSplitter.IsEuropeanNumber(next)))
                    {
                        followingRightToLeft = false;
                        break;
                    }
                    if (TrueTypeTextSplitter.IsRightToLeftOrArabicNumber(next) || (previousRightToLeft && TrueTypeTextSplitter.IsEuropeanNumber(next)))
                    {
                        followingRightToLeft = true;
                        break;
                    }
                }
                // A neutral joins the right-to-left flow when either side is right-to-left, and
                // joins the left-to-right group only when neither is.
                if (previousRightToLeft || followingRightToLeft)
                {
                    TrueTypeTextSplitter.PlaceChar(chars, current, true, ref position, ref pending);
                }
                else
                {
                    TrueTypeTextSplitter.InsertChar(chars, current, true, ref position, ref pending);
                }
            }
        }
        return new string(chars);
    }

    /// <summary>
    /// Counterpart of ReorderRightToLeft for a left-to-right base: the copy fills forward from slot
    /// 0, left-to-right chars are placed one by one, and right-to-left chars are inserted at a
    /// fixed slot so each new one pushes the earlier ones right and the run comes out reversed. For
    /// "aXYb", a goes to slot 0, X then Y are inserted at slot 1 leaving "YX", and b is placed
    /// after them at slot 3, giving "aYXb".
    /// </summary>
    private static string ReorderLeftToRight(string text)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        char[] chars = text.ToCharArray();
        bool previousLeftToRight = true;
        bool followingLeftToRight = true;
        ushort[] types = new ushort[text.Length];
        StringTypeNative.GetStringTypeExW(2048u, LanvoDex.Native.StringInfoType.CT_TYPE2, text, text.Length, types);
        int position = 0;
        int pending = 0;
        if (!TrueTypeTextSplitter.ContainsRightToLeft(types))
        {
            return new string(chars);
        }
        for (int i = 0; i < types.Length; i++)
        {
            char current = text[i];
            ushort type = types[i];
            if (TrueTypeTextSplitter.IsRightToLeftOrArabicNumber(type))
            {
                TrueTypeTextSplitter.InsertChar(chars, current, false, ref position, ref pending);
                previousLeftToRight = false;
            }
            else if (TrueTypeTextSplitter.IsLeftToRight(type))
            {
                TrueTypeTextSplitter.PlaceChar(chars, current, false, ref position, ref pending);
                previousLeftToRight = true;
            }
            else if (TrueTypeTextSplitter.IsEuropeanNumberOrSeparator(type) || (TrueTypeTextSplitter.IsEuropeanTerminator(type) && TrueTypeTextSplitter.FollowedByEuropeanNumber(types, i)))
            {
                if (previousLeftToRight)
                {
                    // After left-to-right text a number simply continues the forward fill.
                    TrueTypeTextSplitter.PlaceChar(chars, current, false, ref position, ref pending);
                    previousLeftToRight = true;
                }
                else
                {
                    // Inside a right-to-left run a digit is inserted and position then moves past
                    // it, so the digits keep their order while the run still reverses around them:
                    // with X pending at slot 1, digits 1 and 2 land in slots 1 and 2 and push X to
                    // slot 3.
                    TrueTypeTextSplitter.InsertChar(chars, current, false, ref position, ref pending);
                    position++;
                    pending--;
                    previousLeftToRight = false;
                }
            }
            else if (TrueTypeTextSplitter.IsWhiteSpace(type) && TrueTypeTextSplitter.PrecededByEuropeanNumber(types, i) && !previousLeftToRight)
            {
                // Before inserting the space, position moves back and pending rises to match, once
                // for each European-number category found going backward from slot
                // pending+position-1.
                int index = pending + position;
                while (TrueTypeTextSplitter.IsEuropeanNumber(types[index - 1]))
                {
                    pending++;
                    position--;
                    index--;
                }
                TrueTypeTextSplitter.InsertChar(chars, current, false, ref position, ref pending);
                previousLeftToRight = false;
            }
            else
            {
                // Same look-ahead as the right-to-left version with the two directions swapped; a
                // scan that finds nothing keeps the earlier value of followingLeftToRight.
                for (int j = i; j < types.Length; j++)
                {
                    ushort next = types[j];
                    if (TrueTypeTextSplitter.IsRightToLeft(next) || (!previousLeftToRight && TrueTypeTextSplitter.IsEuropeanNumber(next)))
                    {
                        followingLeftToRight = false;
                        break;
                    }
                    if (TrueTypeTextSplitter.IsLeftToRight(next) || (previousLeftToRight && TrueTypeTextSplitter.IsEuropeanNumber(next)))
                    {
                        followingLeftToRight = true;
                        break;
                    }
                }
                if (previousLeftToRight || followingLeftToRight)
                {
                    TrueTypeTextSplitter.PlaceChar(chars, current, false, ref position, ref pending);
                }
                else
                {
                    TrueTypeTextSplitter.InsertChar(chars, current, false, ref position, ref pending);
                }
            }
        }
        return new string(chars);
    }

    /// <summary>
    /// True only when the char after index is a European number; the last index and out-of-range
    /// indexes give false.
    /// </summary>
    private static bool FollowedByEuropeanNumber(ushort[] types, int index)
    {
        if (types == null)
        {
            throw new System.ArgumentNullException("levels");
        }
        if (index + 1 > types.Length)
        {
            return false;
        }
        if (index >= types.Length - 1)
        {
            return false;
        }
        if (index < 0)
        {
            return false;
        }
        return types[index + 1] == 3;
    }

    /// <summary>
    /// True only when the char before index is a European number; index 0, the last index and
    /// negative indexes give false.
    /// </summary>
    private static bool PrecededByEuropeanNumber(ushort[] types, int index)
    {
        if (types == null)
        {
            throw new System.ArgumentNullException("levels");
        }
        if (index - 1 < 0)
        {
            return false;
        }
        if (index >= types.Length - 1)
        {
            return false;
        }
        if (index < 0)
        {
            return false;
        }
        return types[index - 1] == 3;
    }

    /// <summary>
    /// Closes the pending group and writes a char in its own slot: position first skips over the
    /// pending chars, then after the write steps one slot in the fill direction. For a backward
    /// fill at position 5 with pending 2, the char goes to slot 3 and position ends at 2.
    /// </summary>
    private static void PlaceChar(char[] dst, char value, bool backward, ref int position, ref int pending)
    {
        if (dst == null)
        {
            throw new System.ArgumentNullException("dst");
        }
        position = backward ? position - pending : position + pending;
        pending = 0;
        dst[position] = value;
        position = backward ? position - 1 : position + 1;
    }

    /// <summary>
    /// Matches the same two categories that IsRightToLeftOrArabicNumber tests.
    /// </summary>
    private static bool ContainsRightToLeft(ushort[] types)
    {
        if (types == null)
        {
            throw new System.ArgumentNullException("levels");
        }
        int i = 0;
        int num = types.Length;
        while (i < num)
        {
            if (types[i] == 2)
            {
                return true;
            }
            if (types[i] == 6)
            {
                return true;
            }
            i++;
        }
        return false;
    }

    /// <summary>
    /// Adds a char to the open group without moving position: the pending chars shift one slot to
    /// make room and the new char is written at position. Forward fills shift toward higher slots,
    /// so each new char lands before the earlier ones; backward fills shift toward lower slots, so
    /// the group keeps its reading order.
    /// </summary>
    private static void InsertChar(char[] dst, char value, bool backward, ref int position, ref int pending)
    {
        if (dst == null)
        {
            throw new System.ArgumentNullException("dst");
        }
        if (!backward)
        {
            int num = pending;
            while (num > 0)
            {
                dst[num + position] = dst[num + position - 1];
                num--;
            }
        }
        else
        {
            int num2 = pending;
            while (num2 > 0)
            {
                dst[position - num2] = dst[position - num2 + 1];
                num2--;
            }
        }
        dst[position] = value;
        pending += 1;
    }

    /// <summary>
    /// Always steps backward, like PlaceChar with backward set, writing the opposite parenthesis;
    /// only the right-to-left fill calls it.
    /// </summary>
    private static void PlaceMirroredBracket(char[] dst, char value, ref int position, ref int pending)
    {
        if (dst == null)
        {
            throw new System.ArgumentNullException("dst");
        }
        position -= pending;
        pending = 0;
        dst[position] = ((value == OpeningBracket) ? ClosingBracket : OpeningBracket);
        position -= 1;
    }

    /// <summary>
    /// Each of these predicates tests the code of one CT_TYPE2 category, or two, as returned by
    /// GetStringTypeExW.
    /// </summary>
    private static bool IsLeftToRight(ushort type)
    {
        return type == 1;
    }

    private static bool IsRightToLeftOrArabicNumber(ushort type)
    {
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

    private static bool IsWhiteSpace(ushort type)
    {
        return type == 10;
    }

    private static bool IsBracket(char value)
    {
        return value == OpeningBracket || value == ClosingBracket;
    }

    /// <summary>
    /// Reorders the whole text and splits it on whitespace without encoding; SplitFontTextFallback
    /// uses it when shaping gives no result.
    /// </summary>
    private static string[] SplitReordered(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        string reordered = TrueTypeTextSplitter.ReorderText(text, rightToLeft);
        string[] array = reordered.Split(new char[0]);
        return array;
    }
}
