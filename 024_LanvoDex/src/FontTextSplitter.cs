/// <summary>
/// Turns a string into PDF-encoded text for a TrueType font, either as one piece or as
/// whitespace-separated words. For Unicode fonts that have a System.Drawing.Font, the text is
/// itemized, laid out and shaped with Uniscribe, and the glyph ids are encoded. When shaping fails
/// or there is no drawing font, the string is instead reordered for bidirectional display by a
/// character-type pass, and its characters are encoded through the font's composite-font reader.
/// Non-Unicode fonts get the text back unchanged as a single element. The shaping path takes its
/// device context from one shared 1×1 bitmap and releases the font, context and Graphics it
/// acquires before returning.
/// </summary>
internal class FontTextSplitter
{
	private const char OpenParenthesis = '(';

	private const char CloseParenthesis = ')';

	/// <summary>
	/// Shared 1×1 bitmap whose Graphics supplies the device context Uniscribe shapes against. Only
	/// the creation of each Graphics happens under a lock on it, and each call disposes its own
	/// Graphics.
	/// </summary>
	private static System.Drawing.Bitmap measureBitmap;

	/// <summary>
	/// Returns one encoded string, or one per whitespace-separated word when splitWords is set. A
	/// font whose Unicode flag is false gets the raw text back as a single element, with no
	/// reordering or encoding. Otherwise a non-null font.Font selects Uniscribe shaping and a null
	/// one selects the character-type reordering path.
	/// </summary>
	public static string[] SplitText(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		string[] result = null;
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 10));
		}
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 10));
		}
		if (!font.Unicode)
		{
			result = new string[1] { text };
		}
		else
		{
			bool flag = font.Font != null;
			result = ((!flag) ? SplitReordered(text, font, rightToLeft, splitWords) : SplitShaped(text, font, rightToLeft, splitWords));
		}
		return result;
	}

	/// <summary>
	/// Returns words as plain characters rather than PDF-encoded strings. Shaping is tried only for
	/// Unicode fonts that have a drawing font. A null from SplitShapedGlyphs (shaping failed or
	/// gave no glyphs) falls back to SplitPlain.
	/// </summary>
	internal static string[] SplitGlyphs(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 17));
		}
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 17));
		}
		bool flag = font.Unicode && font.Font != null;
		string[] result = null;
		if (flag)
		{
			result = SplitShapedGlyphs(text, font, rightToLeft, splitWords);
		}
		if (result == null)
		{
			result = SplitPlain(text, font, rightToLeft, splitWords);
		}
		return result;
	}

	/// <summary>
	/// True for an empty string or when the first char is below U+00FF. ReverseSegments uses this
	/// to decide which segments form runs that keep their internal order.
	/// </summary>
	private static bool StartsWithSingleByteChar(string text)
	{
		if (text.Length <= 0)
		{
			return true;
		}
		char c = text[0];
		return c < 'ÿ';
	}

	/// <summary>
	/// Copies length items starting at source[sourceIndex] so that the last one lands at
	/// target[targetEnd]. For example, length 2 and targetEnd 3 fill target[2] and target[3] in
	/// source order.
	/// </summary>
	private static void CopyRange(string[] source, int sourceIndex, int length, string[] target, int targetEnd)
	{
		int i = 0;
		for (int num = targetEnd - length + 1; i < length; i++, num++)
		{
			target[num] = source[i + sourceIndex];
		}
	}

	/// <summary>
	/// With splitWords, the words come from SplitGlyphs (shaped glyphs mapped back to characters,
	/// or reordered text) and each word is re-encoded through EncodeText. Without it, the whole
	/// text is shaped and encoded as one string.
	/// </summary>
	private static string[] SplitShaped(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 5));
		}
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 5));
		}
		string[] result = null;
		if (splitWords)
		{
			string[] array = SplitGlyphs(text, font, rightToLeft, splitWords);
			result = new string[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				result[i] = EncodeText(font, array[i]);
			}
		}
		else
		{
			result = new string[1]
			{
				ShapeText(text, font, rightToLeft)
			};
		}
		return result;
	}

	/// <summary>
	/// Encodes the shaped glyph ids directly when shaping yields at least one glyph. A failed
	/// itemize, layout or shape, or an empty result, falls back to reordering the characters and
	/// encoding them through the font's character mapping.
	/// </summary>
	private static string ShapeText(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 2));
		}
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 2));
		}
		ushort[] glyphs = null;
		bool num = TryShapeGlyphs(text, font, rightToLeft, out glyphs);
		string result = null;
		if (!num || glyphs == null || glyphs.Length <= 0)
		{
			result = Reorder(text, rightToLeft);
			return EncodeText(font, result);
		}
		return EncodeGlyphs(font, glyphs);
	}

	/// <summary>
	/// The whole text is reordered before splitting, so word order in the result is visual order.
	/// Split with a null separator array splits on whitespace, so adjacent spaces produce empty
	/// words, and those are encoded too.
	/// </summary>
	private static string[] SplitReordered(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 4));
		}
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 4));
		}
		string text2 = Reorder(text, rightToLeft);
		string[] result = null;
		if (splitWords)
		{
			string[] array = text2.Split((char[])null);
			int num = array.Length;
			int num2 = 0;
			while (num2 < num)
			{
				array[num2] = EncodeText(font, array[num2]);
				num2++;
			}
			result = array;
		}
		else
		{
			result = new string[1] { EncodeText(font, text2) };
		}
		return result;
	}

	private static string Reorder(string text, bool rightToLeft)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 16));
		}
		string result = null;
		if (rightToLeft)
		{
			result = ReorderRightToLeft(text);
		}
		else
		{
			result = ReorderLeftToRight(text);
		}
		return result;
	}

	/// <summary>
	/// Reverses the order of segments while keeping each run of consecutive segments that start
	/// with a single-byte char (or are empty) in its original order. Example: [A, B, א, C] gives
	/// [C, א, A, B]. The run A, B is copied as a block to slots 2–3, א goes to slot 1, then C goes
	/// to slot 0.
	/// </summary>
	private static string[] ReverseSegments(string[] segments)
	{
		if (segments == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 0));
		}
		int num = segments.Length;
		string[] array = new string[num];
		string text = null;
		bool inRun = false;
		int runLength = 0;
		int index = 0;
		int target = num - 1;
		while (index < num)
		{
			if (!inRun)
			{
				text = segments[index];
				if (StartsWithSingleByteChar(text))
				{
					runLength = 0;
					inRun = true;
				}
				else
				{
					array[target] = text;
					index++;
					target--;
				}
				continue;
			}
			// Extends the current run. The run is flushed when the next segment starts with a
			// wider char or the input ends, and it is copied as a block just left of the slots
			// already filled from the end.
			runLength++;
			index++;
			if (index < num)
			{
				text = segments[index];
				if (StartsWithSingleByteChar(text))
				{
					continue;
				}
			}
			CopyRange(segments, index - runLength, runLength, array, target);
			target -= runLength;
			inRun = false;
		}
		return array;
	}

	/// <summary>
	/// Runs the Uniscribe pipeline: itemize the text into script items, turn each item's state into
	/// a byte level, let ScriptLayout compute the visual order, then shape the items in that order.
	/// Any failed step returns false with glyphs left null. On success, glyphs holds every item's
	/// glyph ids concatenated in visual order.
	/// </summary>
	internal static bool TryShapeGlyphs(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, out ushort[] glyphs)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 18));
		}
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 18));
		}
		glyphs = null;
		UniscribeNative.ScriptItem[] items = null;
		int itemCount = 0;
		if (!TryItemize(text, rightToLeft, out items, out itemCount))
		{
			return false;
		}
		int[] visualToLogical = null;
		int[] logicalToVisual = null;
		byte[] levels = GetBidiLevels(items, itemCount);
		if (!TryLayout(levels, itemCount, out visualToLogical, out logicalToVisual))
		{
			return false;
		}
		return ShapeItems(text, items, font.Font, itemCount, visualToLogical, out glyphs);
	}

	private static bool TryItemize(string text, bool rightToLeft, out UniscribeNative.ScriptItem[] items, out int itemCount)
	{
		// Null or empty text fails at once, which sends callers to their character-based fallback.
		if (text == null || text.Length == 0)
		{
			items = null;
			itemCount = 0;
			return false;
		}
		int maxAttempts = 10;
		uint result = 0u;
		int attempt = 0;
		// The item buffer starts at the text length plus one, at least 16, and doubles after each
		// retry on the one result code treated as retryable. Any other nonzero result fails, as
		// does that code on the eleventh call.
		int capacity = text.Length + 1;
		itemCount = 0;
		UniscribeNative.ScriptControl control;
		UniscribeNative.ScriptState state;
		do
		{
			control = default(UniscribeNative.ScriptControl);
			state = default(UniscribeNative.ScriptState);
			capacity = System.Math.Max(16, capacity);
			items = new UniscribeNative.ScriptItem[capacity];
			// control and state are reset on every attempt because the call takes them by
			// reference. For right-to-left text, the low bit of state.thy is set before each call.
			if (rightToLeft)
			{
				state.thy = (ushort)(state.thy | 1);
			}
			// The two ScriptItemize overloads differ in how the first item is passed, and the
			// choice follows pointer size.
			if (System.IntPtr.Size == 8)
			{
				result = UniscribeNative.ScriptItemize(text, text.Length, capacity, ref control, ref state, items[0], ref itemCount);
			}
			else
			{
				result = UniscribeNative.ScriptItemize(text, text.Length, capacity, ref control, ref state, ref items[0], ref itemCount);
			}
			if (result != 0 && (result != 2147942414u || attempt >= maxAttempts))
			{
				items = null;
				itemCount = 0;
				return false;
			}
			attempt++;
			capacity *= 2;
		}
		while (result != 0);
		return true;
	}

	/// <summary>
	/// Requires items to hold itemCount + 1 entries, because each item's end offset is read from
	/// the next item's thz. visualOrder must have exactly itemCount entries. Items are shaped in
	/// visualOrder, so the appended glyphs come out in display order.
	/// </summary>
	private static bool ShapeItems(string text, UniscribeNative.ScriptItem[] items, System.Drawing.Font font, int itemCount, int[] visualOrder, out ushort[] glyphs)
	{
		if (text == null || text.Length == 0 || items == null || items.Length < itemCount + 1 || font == null || visualOrder == null || visualOrder.Length != itemCount)
		{
			glyphs = null;
			return false;
		}
		System.IntPtr hFont = System.IntPtr.Zero;
		try
		{
			hFont = font.ToHfont();
		}
		catch
		{
			font = new System.Drawing.Font(LanvoDex.Actions.PdfNamedAction.b("Æ", 13), font.Size, font.Style);
			hFont = font.ToHfont();
		}
		System.Drawing.Graphics graphics;
		lock (measureBitmap)
		{
			graphics = System.Drawing.Graphics.FromImage(measureBitmap);
		}
		System.IntPtr hdc = graphics.GetHdc();
		// The font is selected into the context so that ScriptShape measures with it. The finally
		// block restores the previous font before the context is released.
		System.IntPtr oldFont = GdiNative.SelectObject(hdc, hFont);
		// One script cache is shared by all the items shaped in this call.
		System.IntPtr scriptCache = System.IntPtr.Zero;
		int maxAttempts = 10;
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		try
		{
			for (int i = 0; i < itemCount; i++)
			{
				int item = visualOrder[i];
				int end = items[item + 1].thz;
				string run = text.Substring(items[item].thz, end - items[item].thz);
				int attempt = 0;
				uint result = 0u;
				int capacity = 0;
				ushort[] runGlyphs = null;
				int glyphCount = 0;
				do
				{
					// Capacity grows by 1.5 times the run length on each attempt, using integer
					// division. A 10-char run gets 15, then 30, then 45 slots; a 1-char run gets
					// 1, 2, 3.
					capacity += run.Length * 3 / 2;
					runGlyphs = new ushort[capacity];
					ushort[] clusters = new ushort[capacity];
					UniscribeNative.ScriptVisualProps[] visualProps = new UniscribeNative.ScriptVisualProps[capacity];
					glyphCount = 0;
					result = UniscribeNative.ScriptShape(hdc, ref scriptCache, run, run.Length, capacity, ref items[item].tia, ref runGlyphs[0], ref clusters[0], ref visualProps[0], ref glyphCount);
					// For this specific result, the item's tia.tib is masked to the bits of 64512
					// and the run is shaped again. The retryable code grows the buffer, and any
					// other nonzero result fails the whole call.
					if (result == 2147746304u)
					{
						items[item].tia.tib = (ushort)(items[item].tia.tib & 64512);
					}
					else if (result != 0 && (result != 2147942414u || attempt >= maxAttempts))
					{
						glyphs = null;
						return false;
					}
					attempt++;
				}
				while (result != 0);
				// Only the first glyphCount entries are real glyphs; the rest of the buffer is
				// spare capacity.
				AppendGlyphs(arrayList, runGlyphs, glyphCount);
			}
		}
		finally
		{
			// This also runs on the early false return, so the context, Graphics and font handle
			// are released on every path out of the loop.
			GdiNative.SelectObject(hdc, oldFont);
			graphics.ReleaseHdc(hdc);
			graphics.Dispose();
			graphics = null;
			GdiNative.DeleteObject(hFont);
		}
		// The ArrayList holds boxed ushort values, so ToArray with typeof(ushort) yields a
		// ushort[].
		glyphs = (ushort[])arrayList.ToArray(typeof(ushort));
		return true;
	}

	/// <summary>
	/// Fails unless levels has exactly count entries, which also covers a null from GetBidiLevels.
	/// On a nonzero ScriptLayout result, both maps are reset to null.
	/// </summary>
	private static bool TryLayout(byte[] levels, int count, out int[] visualToLogical, out int[] logicalToVisual)
	{
		visualToLogical = null;
		logicalToVisual = null;
		if (levels == null || count <= 0 || levels.Length != count)
		{
			return false;
		}
		visualToLogical = new int[count];
		logicalToVisual = new int[count];
		bool result = true;
		uint num = UniscribeNative.ScriptLayout(count, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);
		if (num != 0)
		{
			result = false;
			visualToLogical = null;
			logicalToVisual = null;
		}
		return result;
	}

	private static void AppendGlyphs(System.Collections.ArrayList list, ushort[] glyphs, int count)
	{
		// Appends nothing when the buffer is shorter than count.
		if (list == null || glyphs == null || glyphs.Length < count)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ushort value = glyphs[i];
			list.Add(value);
		}
	}

	/// <summary>
	/// Extracts a value from each item's tia.tic.thy through thx and narrows it to a byte. The
	/// result has one entry per item and is passed to ScriptLayout as the item levels.
	/// </summary>
	private static byte[] GetBidiLevels(UniscribeNative.ScriptItem[] items, int count)
	{
		if (items == null || items.Length < count)
		{
			return null;
		}
		byte[] array = new byte[count];
		for (int i = 0; i < count; i++)
		{
			UniscribeNative.ScriptState state = items[i].tia.tic;
			int level = UniscribeNative.thx(state.thy, 0, 5);
			array[i] = (byte)level;
		}
		return array;
	}

	/// <summary>
	/// Hands the glyph ids to font.awqd, then builds a string whose chars are the glyph ids
	/// themselves. The PDF bytes therefore carry glyph ids rather than Unicode code points.
	/// </summary>
	private static string EncodeGlyphs(LanvoDex.Graphics.PdfTrueTypeFont font, ushort[] glyphs)
	{
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 11));
		}
		if (glyphs == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 11));
		}
		string text = null;
		font.awqd(glyphs);
		char[] array = new char[glyphs.Length];
		for (int i = 0; i < glyphs.Length; i++)
		{
			array[i] = (char)glyphs[i];
		}
		text = new string(array);
		byte[] bytes = PdfString.mqs(text, false);
		return PdfString.__n4e07408562bedb8b60ce05c1(bytes);
	}

	/// <summary>
	/// Unlike EncodeGlyphs, this maps the characters through the composite font's reader (abzw)
	/// before byte conversion. font.InternalFont is expected to be a CompositeFont.
	/// </summary>
	private static string EncodeText(LanvoDex.Graphics.PdfTrueTypeFont font, string text)
	{
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 12));
		}
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 12));
		}
		string text2 = text;
		CompositeFont obj = font.InternalFont as CompositeFont;
		FontDataReader obj2 = obj.tnc();
		font.awqd(text2);
		text2 = obj2.abzw(text2);
		byte[] bytes = PdfString.mqs(text2, false);
		return PdfString.__n4e07408562bedb8b60ce05c1(bytes);
	}

	/// <summary>
	/// Maps each shaped glyph id back to a character through the reader's abzx entry. Entries whose
	/// agab() is true leave '\0' in that slot, and '\0' is not whitespace, so it stays inside a
	/// word. Returns null when shaping fails or yields no glyphs, which SplitGlyphs answers with
	/// SplitPlain.
	/// </summary>
	private static string[] SplitShapedGlyphs(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 17));
		}
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 17));
		}
		string[] result = null;
		ushort[] glyphs = null;
		bool flag = TryShapeGlyphs(text, font, rightToLeft, out glyphs);
		if (flag)
		{
			if (glyphs == null)
			{
				return null;
			}
			if (glyphs.Length <= 0)
			{
				return null;
			}
			FontDataReader obj = (font.InternalFont as CompositeFont).tnc();
			char[] array = new char[glyphs.Length];
			for (int i = 0; i < glyphs.Length; i++)
			{
				int num = glyphs[i];
				GlyphEntry2 obj2 = obj.abzx(num);
				if (!obj2.agab())
				{
					array[i] = (char)obj2.agaa;
				}
			}
			string s = new string(array);
			result = s.Split((char[])null);
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Fills a same-length buffer from its right end, so right-to-left chars come out reversed
	/// while each left-to-right run keeps its order. Example: alef, a, b puts alef at index 2 and a
	/// at 1, then shifts a to 0 and writes b at 1, giving a, b, alef. Text with no char that
	/// IsRightToLeft accepts is returned unchanged.
	/// </summary>
	private static string ReorderRightToLeft(string text)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 13));
		}
		string text2 = text;
		char[] array = text2.ToCharArray();
		bool inBaseRun = true;
		bool nextInBase = true;
		ushort[] charType = new ushort[text.Length];
		// CT_TYPE2 yields one directional type per char, and these are the values the Is* helpers
		// test.
		CharTypeNative.GetStringTypeExW(2048u, LanvoDex.Native.StringInfoType.CT_TYPE2, text, text.Length, charType);
		int position = charType.Length - 1;
		int runLength = 0;
		if (!ContainsRightToLeft(charType))
		{
			return new string(array);
		}
		for (int i = 0; i < charType.Length; i++)
		{
			char c = text2[i];
			ushort type = charType[i];
			if (IsLeftToRight(type))
			{
				InsertIntoRun(array, c, true, ref position, ref runLength);
				inBaseRun = false;
			}
			else if (IsRightToLeft(type))
			{
				WriteAfterRun(array, c, true, ref position, ref runLength);
				inBaseRun = true;
			}
			else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && IsPreviousEuropeanNumber(charType, i) && inBaseRun))
			{
				InsertIntoRun(array, c, true, ref position, ref runLength);
			}
			else if (IsParenthesis(c))
			{
				WriteMirroredParenthesis(array, c, ref position, ref runLength);
			}
			else
			{
				// A neutral char looks ahead to the next strong char or digit to decide which side
				// it belongs to. If none is found, nextInBase keeps its earlier value.
				for (int j = i; j < charType.Length; j++)
				{
					if (IsLeftToRight(charType[j]) || (!inBaseRun && IsEuropeanNumber(charType[j])))
					{
						nextInBase = false;
						break;
					}
					if (IsRightToLeft(charType[j]) || (inBaseRun && IsEuropeanNumber(charType[j])))
					{
						nextInBase = true;
						break;
					}
				}
				// The char goes in base order if either side is the base; only a neutral between
				// two left-to-right stretches joins the run.
				if (inBaseRun || nextInBase)
				{
					WriteAfterRun(array, c, true, ref position, ref runLength);
				}
				else
				{
					InsertIntoRun(array, c, true, ref position, ref runLength);
				}
			}
		}
		return new string(array);
	}

	/// <summary>
	/// Mirror of ReorderRightToLeft, filling from index 0. Left-to-right chars go straight through,
	/// and each right-to-left run is built by inserting every new char at its front, which reverses
	/// it. Example: a, alef, bet, b gives a, bet, alef, b.
	/// </summary>
	private static string ReorderLeftToRight(string text)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 5));
		}
		string text2 = text;
		char[] array = text2.ToCharArray();
		bool inBaseRun = true;
		bool nextInBase = true;
		ushort[] charType = new ushort[text.Length];
		CharTypeNative.GetStringTypeExW(2048u, LanvoDex.Native.StringInfoType.CT_TYPE2, text, text.Length, charType);
		int position = 0;
		int runLength = 0;
		if (!ContainsRightToLeft(charType))
		{
			return new string(array);
		}
		for (int i = 0; i < charType.Length; i++)
		{
			char c = text2[i];
			ushort type = charType[i];
			if (IsRightToLeft(type))
			{
				InsertIntoRun(array, c, false, ref position, ref runLength);
				inBaseRun = false;
			}
			else if (IsLeftToRight(type))
			{
				WriteAfterRun(array, c, false, ref position, ref runLength);
				inBaseRun = true;
			}
			else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && IsNextEuropeanNumber(charType, i)))
			{
				if (inBaseRun)
				{
					WriteAfterRun(array, c, false, ref position, ref runLength);
					inBaseRun = true;
				}
				else
				{
					InsertIntoRun(array, c, false, ref position, ref runLength);
					position++;
					runLength--;
					inBaseRun = false;
				}
			}
			else if (IsWhiteSpace(type) && IsPreviousEuropeanNumber(charType, i) && !inBaseRun)
			{
				// Walks position back while the type at position + runLength - 1 is a European
				// number, growing the run by one each step, then inserts the space at the new
				// front.
				int index = runLength + position;
				while (IsEuropeanNumber(charType[index - 1]))
				{
					runLength++;
					position--;
					index--;
				}
				InsertIntoRun(array, c, false, ref position, ref runLength);
				inBaseRun = false;
			}
			else
			{
				for (int j = i; j < charType.Length; j++)
				{
					// Unlike the right-to-left pass, only the strong right-to-left type counts as
					// the opposite side when looking ahead.
					if (IsStrongRightToLeft(charType[j]) || (!inBaseRun && IsEuropeanNumber(charType[j])))
					{
						nextInBase = false;
						break;
					}
					if (IsLeftToRight(charType[j]) || (inBaseRun && IsEuropeanNumber(charType[j])))
					{
						nextInBase = true;
						break;
					}
				}
				if (inBaseRun || nextInBase)
				{
					WriteAfterRun(array, c, false, ref position, ref runLength);
				}
				else
				{
					InsertIntoRun(array, c, false, ref position, ref runLength);
				}
			}
		}
		return new string(array);
	}

	/// <summary>
	/// False for the last index or any out-of-range index; otherwise tests the following char's
	/// type.
	/// </summary>
	private static bool IsNextEuropeanNumber(ushort[] charTypes, int index)
	{
		if (charTypes == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 14));
		}
		if (index + 1 > charTypes.Length)
		{
			return false;
		}
		if (index >= charTypes.Length - 1)
		{
			return false;
		}
		if (index < 0)
		{
			return false;
		}
		return charTypes[index + 1] == 3;
	}

	/// <summary>
	/// False at index 0 and also at the last index, so a char in final position is never treated as
	/// following a digit.
	/// </summary>
	private static bool IsPreviousEuropeanNumber(ushort[] charTypes, int index)
	{
		if (charTypes == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 10));
		}
		if (index - 1 < 0)
		{
			return false;
		}
		if (index >= charTypes.Length - 1)
		{
			return false;
		}
		if (index < 0)
		{
			return false;
		}
		return charTypes[index - 1] == 3;
	}

	/// <summary>
	/// Skips past the current run (leftwards when rightToLeft, else rightwards), writes value
	/// there, closes the run and advances position one more slot. Example: rightToLeft with
	/// position 5 and runLength 2 writes at index 3 and leaves position at 2.
	/// </summary>
	private static void WriteAfterRun(char[] buffer, char value, bool rightToLeft, ref int position, ref int runLength)
	{
		if (buffer == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 17));
		}
		position = (rightToLeft ? (position - runLength) : (position + runLength));
		runLength = 0;
		buffer[position] = value;
		position = (rightToLeft ? (position - 1) : (position + 1));
	}

	/// <summary>
	/// Stops at the first char of either type that IsRightToLeft accepts; an empty array gives
	/// false.
	/// </summary>
	private static bool ContainsRightToLeft(ushort[] charTypes)
	{
		if (charTypes == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 18));
		}
		bool result = false;
		int num = 0;
		int num2 = charTypes.Length;
		while (num < num2)
		{
			if (charTypes[num] == 2)
			{
				result = true;
				break;
			}
			if (charTypes[num] == 6)
			{
				result = true;
				break;
			}
			num++;
		}
		return result;
	}

	/// <summary>
	/// position does not move. Right-to-left: the run occupies the runLength slots ending at
	/// position; its chars shift one slot left and value goes at position, so the run keeps logical
	/// order. Left-to-right: the run starts at position; its chars shift one slot right and value
	/// goes at the front, so the run ends up reversed.
	/// </summary>
	private static void InsertIntoRun(char[] buffer, char value, bool rightToLeft, ref int position, ref int runLength)
	{
		if (buffer == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 11));
		}
		if (rightToLeft)
		{
			for (int num = runLength; num > 0; num--)
			{
				buffer[position - num] = buffer[position - num + 1];
			}
			buffer[position] = value;
			runLength++;
		}
		else
		{
			for (int num = runLength; num > 0; num--)
			{
				buffer[num + position] = buffer[num + position - 1];
			}
			buffer[position] = value;
			runLength++;
		}
	}

	/// <summary>
	/// Always moves leftwards, so it suits only the right-to-left fill. It closes the run like
	/// WriteAfterRun and writes the opposite parenthesis.
	/// </summary>
	private static void WriteMirroredParenthesis(char[] buffer, char value, ref int position, ref int runLength)
	{
		if (buffer == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 1));
		}
		position -= runLength;
		runLength = 0;
		buffer[position] = ((value != '(') ? '(' : ')');
		position--;
	}

	private static bool IsLeftToRight(ushort charType)
	{
		if (charType != 1)
		{
			return false;
		}
		return true;
	}

	private static bool IsRightToLeft(ushort charType)
	{
		switch (charType)
		{
		case 2:
		case 6:
			return true;
		default:
			return false;
		}
	}

	private static bool IsStrongRightToLeft(ushort charType)
	{
		if (charType == 2)
		{
			return true;
		}
		return false;
	}

	private static bool IsEuropeanNumberOrSeparator(ushort charType)
	{
		switch (charType)
		{
		case 3:
		case 4:
			return true;
		default:
			return false;
		}
	}

	private static bool IsEuropeanNumber(ushort charType)
	{
		if (charType == 3)
		{
			return true;
		}
		return false;
	}

	private static bool IsEuropeanTerminator(ushort charType)
	{
		if (charType == 5)
		{
			return true;
		}
		return false;
	}

	private static bool IsWhiteSpace(ushort charType)
	{
		if (charType == 10)
		{
			return true;
		}
		return false;
	}

	private static bool IsParenthesis(char value)
	{
		switch (value)
		{
		case '(':
		case ')':
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Reorders the text and splits it on whitespace without encoding. splitWords is not consulted,
	/// and font is only checked for null.
	/// </summary>
	private static string[] SplitPlain(string text, LanvoDex.Graphics.PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 9));
		}
		if (font != null)
		{
			string text2 = Reorder(text, rightToLeft);
			string[] array = text2.Split((char[])null);
			return array;
		}
		throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("Ś", 9));
	}

	static FontTextSplitter()
	{
		// Creates the shared measuring bitmap once, before any member of the class runs.
		measureBitmap = new System.Drawing.Bitmap(1, 1);
	}
}
