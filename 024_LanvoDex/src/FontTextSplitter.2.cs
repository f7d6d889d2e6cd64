/*
 * Turns a string into encoded text pieces for a TrueType font, optionally split at whitespace and
 * reordered for mixed left-to-right and right-to-left text. For a Unicode font with a Font
 * attached, text is itemized, laid out and shaped through ScriptItemize, ScriptLayout and
 * ScriptShape on a device context taken from a shared 1×1 bitmap, and the glyph IDs are encoded.
 * When shaping fails, a character-level reorder driven by GetStringTypeExW CT_TYPE2 classes takes
 * over. Both paths finish with font.bwl, PdfString.lyh and PdfString.__n4e07408562bedb8b60ce05c1.
 * Non-Unicode fonts get the text back whole and unencoded.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal class FontTextSplitter
{
	private const char OpenBracket = '(';

	private const char CloseBracket = ')';

	/// <summary>
	/// ScriptItemize and ScriptShape retry with a larger buffer only on this result; any other
	/// nonzero result fails at once.
	/// </summary>
	private const uint E_OUTOFMEMORY = 2147942414U;

	/// <summary>
	/// ScriptShape returns this when the run's script cannot be drawn with the selected font; the
	/// run's analysis is then masked and shaped again.
	/// </summary>
	private const uint USP_E_SCRIPT_NOT_IN_FONT = 2147746304U;

	/// <summary>
	/// Locale passed to GetStringTypeExW when the reorder routines classify characters.
	/// </summary>
	private const uint LocaleSystemDefault = 2048U;

	/// <summary>
	/// Shared, created once by the static constructor; a Graphics is made from it for each shaping
	/// call only to obtain a device context.
	/// </summary>
	private static Bitmap measureBitmap;

	public static string[] SplitTextForFont(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		string[] result = null;
		// Three outcomes: shaped and encoded when the font has a Font, encoded after a
		// character-level reorder when it has none, or the raw text as one element for a
		// non-Unicode font.
		if (font.Unicode)
		{
			bool hasFont = font.Font != null;
			if (hasFont)
			{
				result = FontTextSplitter.SplitShapedText(text, font, rightToLeft, splitWords);
			}
			else
			{
				result = FontTextSplitter.SplitEncodedText(text, font, rightToLeft, splitWords);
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
	/// Produces unencoded words. The glyph-based path is tried only for a Unicode font with a Font;
	/// a null from it means shaping failed, and the plain reorder-and-split path runs instead.
	/// </summary>
	internal static string[] SplitTextByCharMap(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		bool useGlyphMap;
		if (!font.Unicode)
		{
			useGlyphMap = false;
		}
		else
		{
			useGlyphMap = font.Font != null;
		}
		string[] result = null;
		if (useGlyphMap)
		{
			result = FontTextSplitter.SplitByGlyphCharacters(text, font, rightToLeft, splitWords);
		}
		if (result == null)
		{
			result = FontTextSplitter.SplitPlainText(text, font, rightToLeft, splitWords);
		}
		return result;
	}

	/// <summary>
	/// An empty word yields '\0', so it counts as single-byte and joins a run in ReverseWordOrder.
	/// </summary>
	private static bool StartsWithSingleByteChar(string word)
	{
		char first = word.Length > 0 ? word[0] : '\0';
		return first < 255;
	}

	/// <summary>
	/// Writes count items so that the last lands at targetEnd; for example, count 3 and targetEnd 5
	/// fill target slots 3, 4 and 5 from source[start] onward, keeping their order.
	/// </summary>
	private static void CopyRun(string[] source, int start, int count, string[] target, int targetEnd)
	{
		int targetIndex = targetEnd - count + 1;
		for (int i = 0; i < count; i++)
		{
			target[targetIndex] = source[i + start];
			targetIndex++;
		}
	}

	private static string[] SplitShapedText(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		string[] result = null;
		// With splitting on, words come from SplitTextByCharMap, which can be built from shaped
		// glyphs mapped back to characters, and each is encoded on its own; without splitting the
		// whole text is shaped and encoded as one string.
		if (splitWords)
		{
			string[] words = FontTextSplitter.SplitTextByCharMap(text, font, rightToLeft, splitWords);
			string[] encoded = new string[words.Length];
			for (int i = 0; i < words.Length; i++)
			{
				encoded[i] = FontTextSplitter.EncodeText(font, words[i]);
			}
			result = encoded;
		}
		else
		{
			result = new string[]
			{
				FontTextSplitter.ConvertText(text, font, rightToLeft)
			};
		}
		return result;
	}

	private static string ConvertText(string text, PdfTrueTypeFont font, bool rightToLeft)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		ushort[] glyphs = null;
		bool shaped = FontTextSplitter.TryShapeText(text, font, rightToLeft, out glyphs);
		string result = null;
		// A successful shape that yields no glyphs is handled the same as a failure.
		if (shaped && glyphs != null && glyphs.Length > 0)
		{
			result = FontTextSplitter.EncodeGlyphs(font, glyphs);
		}
		else
		{
			result = FontTextSplitter.Reorder(text, rightToLeft);
			result = FontTextSplitter.EncodeText(font, result);
		}
		return result;
	}

	private static string[] SplitEncodedText(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		// The reorder runs before splitting, so the words come out in visual order rather than
		// logical order.
		string reordered = FontTextSplitter.Reorder(text, rightToLeft);
		string[] result = null;
		if (splitWords)
		{
			// An empty separator array makes String.Split break on whitespace, and consecutive
			// spaces produce empty entries.
			string[] words = reordered.Split(new char[0]);
			for (int i = 0; i < words.Length; i++)
			{
				words[i] = FontTextSplitter.EncodeText(font, words[i]);
			}
			result = words;
		}
		else
		{
			result = new string[]
			{
				FontTextSplitter.EncodeText(font, reordered)
			};
		}
		return result;
	}

	private static string Reorder(string text, bool rightToLeft)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		string result = null;
		if (rightToLeft)
		{
			result = FontTextSplitter.ReorderRightToLeft(text);
		}
		else
		{
			result = FontTextSplitter.ReorderLeftToRight(text);
		}
		return result;
	}

	/// <summary>
	/// Reverses word order but keeps each run of consecutive words whose first char is below 255 in
	/// its own order. Example: ["A","b","c","D"] with A and D at or above 255 gives
	/// ["D","b","c","A"]: A goes to slot 3, run b,c is copied to slots 1–2, D goes to slot 0.
	/// </summary>
	private static string[] ReverseWordOrder(string[] words)
	{
		if (words == null)
		{
			throw new ArgumentNullException("value");
		}
		int count = words.Length;
		string[] result = new string[count];
		string word = null;
		bool inRun = false;
		int runLength = 0;
		int index = 0;
		// Output fills from the end backward, so target is always the next free slot counting
		// down.
		int target = count - 1;
		while (index < count)
		{
			if (!inRun)
			{
				word = words[index];
				if (FontTextSplitter.StartsWithSingleByteChar(word))
				{
					runLength = 0;
					inRun = true;
				}
				else
				{
					result[target] = word;
					index++;
					target--;
				}
			}
			else
			{
				// Each pass counts the current word into the run and peeks at the next; the run is
				// flushed when the next word does not qualify or the input ends.
				runLength++;
				index++;
				if (index < count)
				{
					word = words[index];
					if (FontTextSplitter.StartsWithSingleByteChar(word))
					{
						continue;
					}
				}
				FontTextSplitter.CopyRun(words, index - runLength, runLength, result, target);
				target -= runLength;
				inRun = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Steps must run in order: itemize into script runs, turn each run's state into an embedding
	/// level, get the visual order from ScriptLayout, then shape each run in that order. Any
	/// failing step returns false, and glyphs stays null.
	/// </summary>
	internal static bool TryShapeText(string text, PdfTrueTypeFont font, bool rightToLeft, out ushort[] glyphs)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		glyphs = null;
		ScriptEngine.ScriptRun[] items = null;
		int itemCount = 0;
		bool result = FontTextSplitter.TryItemize(text, rightToLeft, out items, out itemCount);
		if (result)
		{
			int[] visualToLogical = null;
			int[] logicalToVisual = null;
			byte[] levels = FontTextSplitter.GetEmbeddingLevels(items, itemCount);
			result = FontTextSplitter.TryLayoutRuns(levels, itemCount, out visualToLogical, out logicalToVisual);
			if (result)
			{
				result = FontTextSplitter.TryShapeRuns(text, items, font.Font, itemCount, visualToLogical, out glyphs);
			}
		}
		return result;
	}

	/// <summary>
	/// Capacity starts at text length + 1, raised to at least 16, and doubles after each attempt,
	/// so a 5-char text tries 16, 32, 64 items. Only E_OUTOFMEMORY is retried, up to 10 retries; an
	/// empty or null text fails immediately.
	/// </summary>
	private static bool TryItemize(string text, bool rightToLeft, out ScriptEngine.ScriptRun[] items, out int itemCount)
	{
		if (text == null || text.Length == 0)
		{
			items = null;
			itemCount = 0;
			return false;
		}
		int maxAttempts = 10;
		uint hr = 0U;
		int attempts = 0;
		int capacity = text.Length + 1;
		itemCount = 0;
		while (true)
		{
			ScriptEngine.ScriptControl control = default(ScriptEngine.ScriptControl);
			ScriptEngine.ScriptState state = default(ScriptEngine.ScriptState);
			capacity = Math.Max(16, capacity);
			items = new ScriptEngine.ScriptRun[capacity];
			if (rightToLeft)
			{
				// Sets the low bit of state.soo for right-to-left input.
				state.soo = (ushort)(state.soo | 1);
			}
			// The ScriptItemize overload is chosen by pointer size.
			if (IntPtr.Size == 8)
			{
				hr = ScriptEngine.ScriptItemize(text, text.Length, capacity, ref control, ref state, items[0], ref itemCount);
			}
			else
			{
				hr = ScriptEngine.ScriptItemize(text, text.Length, capacity, ref control, ref state, ref items[0], ref itemCount);
			}
			if (hr != 0U && hr != E_OUTOFMEMORY)
			{
				items = null;
				itemCount = 0;
				return false;
			}
			if (hr != 0U && attempts >= maxAttempts)
			{
				items = null;
				itemCount = 0;
				return false;
			}
			// The counter and capacity also advance on success, but the method returns right
			// after.
			attempts++;
			capacity *= 2;
			if (hr == 0U)
			{
				return true;
			}
		}
	}

	/// <summary>
	/// Shapes each run in visual order, reusing one device context, selected HFONT and script cache
	/// across all runs, and joins the glyphs into one array. The HFONT, device context and Graphics
	/// are released in the finally block even when a run fails.
	/// </summary>
	private static bool TryShapeRuns(string text, ScriptEngine.ScriptRun[] items, Font font, int itemCount, int[] visualToLogical, out ushort[] glyphs)
	{
		// items must hold itemCount + 1 entries because each run ends where the next item's soq
		// begins.
		if (text == null || text.Length == 0 || items == null || items.Length < itemCount + 1 || font == null || visualToLogical == null || visualToLogical.Length != itemCount)
		{
			glyphs = null;
			return false;
		}
		IntPtr hFont = IntPtr.Zero;
		try
		{
			hFont = font.ToHfont();
		}
		catch
		{
			// If the Font cannot produce an HFONT, a font named "FallbackFont" with the same size
			// and style is used.
			font = new Font("FallbackFont", font.Size, font.Style);
			hFont = font.ToHfont();
		}
		Graphics graphics;
		// The lock covers only creating the Graphics from the shared bitmap; the device context is
		// used outside it.
		lock (measureBitmap)
		{
			graphics = Graphics.FromImage(measureBitmap);
		}
		IntPtr hdc = graphics.GetHdc();
		IntPtr oldFont = GdiNative.SelectObject(hdc, hFont);
		IntPtr scriptCache = IntPtr.Zero;
		int maxAttempts = 10;
		ArrayList glyphList = new ArrayList();
		try
		{
			for (int run = 0; run < itemCount; run++)
			{
				// visualToLogical maps the run's visual position to its logical item index.
				int itemIndex = visualToLogical[run];
				int end = items[itemIndex + 1].soq;
				string segment = text.Substring(items[itemIndex].soq, end - items[itemIndex].soq);
				int attempts = 0;
				uint hr = 0U;
				int capacity = 0;
				ushort[] runGlyphs = null;
				int glyphCount = 0;
				do
				{
					// The glyph buffer grows by 1.5× the segment length each attempt; a 4-char
					// segment tries 6, then 12, then 18 slots.
					capacity += segment.Length * 3 / 2;
					runGlyphs = new ushort[capacity];
					ushort[] clusters = new ushort[capacity];
					ScriptEngine.GlyphInfo[] visualAttributes = new ScriptEngine.GlyphInfo[capacity];
					glyphCount = 0;
					hr = ScriptEngine.ScriptShape(hdc, ref scriptCache, segment, segment.Length, capacity, ref items[itemIndex].sor, ref runGlyphs[0], ref clusters[0], ref visualAttributes[0], ref glyphCount);
					// sos & 0xFC00 keeps only the top six bits of that field; the loop then shapes
					// the run again.
					if (hr == USP_E_SCRIPT_NOT_IN_FONT)
					{
						items[itemIndex].sor.sos = (ushort)(items[itemIndex].sor.sos & 0xFC00);
					}
					else if (hr != 0U && (hr != E_OUTOFMEMORY || attempts >= maxAttempts))
					{
						glyphs = null;
						return false;
					}
					attempts++;
				}
				while (hr != 0U);
				// Only the first glyphCount entries of the buffer hold results.
				FontTextSplitter.AppendGlyphs(glyphList, runGlyphs, glyphCount);
			}
		}
		finally
		{
			// Restores the previous font before releasing the device context, then deletes the
			// HFONT.
			GdiNative.SelectObject(hdc, oldFont);
			graphics.ReleaseHdc(hdc);
			graphics.Dispose();
			graphics = null;
			GdiNative.DeleteObject(hFont);
		}
		glyphs = (ushort[])glyphList.ToArray(typeof(ushort));
		return true;
	}

	/// <summary>
	/// Fills visual-to-logical and logical-to-visual index maps from one embedding level per run; a
	/// null or wrong-length level array, a count of zero or less, or a nonzero result leaves both
	/// maps null.
	/// </summary>
	private static bool TryLayoutRuns(byte[] levels, int count, out int[] visualToLogical, out int[] logicalToVisual)
	{
		visualToLogical = null;
		logicalToVisual = null;
		bool result = false;
		if (levels == null || levels.Length != count || count <= 0)
		{
			return result;
		}
		visualToLogical = new int[count];
		logicalToVisual = new int[count];
		result = true;
		uint hr = ScriptEngine.ScriptLayout(count, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);
		if (hr != 0U)
		{
			result = false;
			visualToLogical = null;
			logicalToVisual = null;
		}
		return result;
	}

	/// <summary>
	/// Does nothing when the buffer is shorter than count.
	/// </summary>
	private static void AppendGlyphs(ArrayList list, ushort[] glyphs, int count)
	{
		if (list == null || glyphs == null || glyphs.Length < count)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ushort glyph = glyphs[i];
			list.Add(glyph);
		}
	}

	/// <summary>
	/// One level per run, taken from ScriptEngine.son applied to the run's state.soo with arguments
	/// 0 and 5; null when items is null or has fewer than count entries.
	/// </summary>
	private static byte[] GetEmbeddingLevels(ScriptEngine.ScriptRun[] items, int count)
	{
		byte[] levels = null;
		if (items == null || items.Length < count)
		{
			return levels;
		}
		levels = new byte[count];
		for (int i = 0; i < count; i++)
		{
			ScriptEngine.ScriptState state = items[i].sor.sot;
			int level = ScriptEngine.son(state.soo, 0, 5);
			levels[i] = (byte)level;
		}
		return levels;
	}

	private static string EncodeGlyphs(PdfTrueTypeFont font, ushort[] glyphs)
	{
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		if (glyphs == null)
		{
			throw new ArgumentNullException("value");
		}
		font.bwl(glyphs);
		char[] chars = new char[glyphs.Length];
		for (int i = 0; i < glyphs.Length; i++)
		{
			// Each glyph ID becomes one char of the string passed to PdfString.lyh.
			chars[i] = (char)glyphs[i];
		}
		string result = new string(chars);
		byte[] bytes = PdfString.lyh(result, false);
		result = PdfString.__n4e07408562bedb8b60ce05c1(bytes);
		return result;
	}

	/// <summary>
	/// Requires font.InternalFont to be a CompositeFontConverter; any other value leaves converter
	/// null and the stw call throws NullReferenceException.
	/// </summary>
	private static string EncodeText(PdfTrueTypeFont font, string text)
	{
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		string result = text;
		CompositeFontConverter converter = font.InternalFont as CompositeFontConverter;
		FontGlyphTable glyphTable = converter.stw();
		font.bwl(result);
		result = glyphTable.abgv(result);
		byte[] bytes = PdfString.lyh(result, false);
		result = PdfString.__n4e07408562bedb8b60ce05c1(bytes);
		return result;
	}

	/// <summary>
	/// Returns null when shaping fails, which tells SplitTextByCharMap to use the plain path.
	/// </summary>
	private static string[] SplitByGlyphCharacters(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		string[] result = null;
		ushort[] glyphs = null;
		bool shaped = FontTextSplitter.TryShapeText(text, font, rightToLeft, out glyphs);
		if (shaped && glyphs != null && glyphs.Length > 0)
		{
			FontGlyphTable glyphTable = (font.InternalFont as CompositeFontConverter).stw();
			char[] chars = new char[glyphs.Length];
			for (int i = 0; i < glyphs.Length; i++)
			{
				int glyphId = glyphs[i];
				GlyphEntry entry = glyphTable.abgw(glyphId);
				// Slots whose entry reports afha() stay '\0' in the mapped string.
				if (!entry.afha())
				{
					chars[i] = (char)entry.afgz;
				}
			}
			string mapped = new string(chars);
			// Splits the glyph-mapped characters on whitespace, so word breaks follow the
			// characters the glyph table returns.
			result = mapped.Split(new char[0]);
		}
		return result;
	}

	/// <summary>
	/// Builds the visual string from the right end: right-to-left characters are written at
	/// position and step it left, while runs of left-to-right characters and numbers are inserted
	/// so they keep their reading order. Example: "AxyB" with A and B right-to-left gives "BxyA".
	/// </summary>
	private static string ReorderRightToLeft(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		string source = text;
		char[] chars = source.ToCharArray();
		bool lastWasRightToLeft = true;
		bool nextIsRightToLeft = true;
		// CT_TYPE2 gives one bidirectional class per character, tested by the Is… helpers below.
		ushort[] types = new ushort[text.Length];
		NativeKernel.GetStringTypeExW(LocaleSystemDefault, StringInfoType.CT_TYPE2, text, text.Length, types);
		// position is the slot for the next right-to-left char; pending counts chars in the
		// current left-to-right run, which occupy the pending slots ending at position.
		int position = types.Length - 1;
		int pending = 0;
		// Text with no right-to-left or Arabic-number class comes back unchanged.
		if (!FontTextSplitter.ContainsRightToLeft(types))
		{
			return new string(chars);
		}
		for (int i = 0; i < types.Length; i++)
		{
			char ch = source[i];
			ushort type = types[i];
			if (FontTextSplitter.IsLeftToRight(type))
			{
				FontTextSplitter.InsertChar(chars, ch, true, ref position, ref pending);
				lastWasRightToLeft = false;
			}
			else if (FontTextSplitter.IsRightToLeftOrArabicNumber(type))
			{
				// Places the character as its own slot, which ends any pending left-to-right run.
				FontTextSplitter.PlaceChar(chars, ch, true, ref position, ref pending);
				lastWasRightToLeft = true;
			}
			else if (FontTextSplitter.IsEuropeanNumberOrSeparator(type) || (FontTextSplitter.IsEuropeanTerminator(type) && FontTextSplitter.IsPrecededByEuropeanNumber(types, i) && lastWasRightToLeft))
			{
				// European digits and separators, and a terminator right after a digit following
				// right-to-left text, join the pending run so numbers read left to right.
				FontTextSplitter.InsertChar(chars, ch, true, ref position, ref pending);
			}
			else if (FontTextSplitter.IsBracket(ch))
			{
				// In right-to-left output each parenthesis is swapped for its mirror.
				FontTextSplitter.PlaceMirroredBracket(chars, ch, ref position, ref pending);
			}
			else
			{
				// For neutral characters, the first strong class or European number ahead decides
				// direction; if nothing decides it, nextIsRightToLeft keeps its value from earlier
				// characters.
				for (int j = i; j < types.Length; j++)
				{
					if (FontTextSplitter.IsLeftToRight(types[j]))
					{
						nextIsRightToLeft = false;
						break;
					}
					if (!lastWasRightToLeft && FontTextSplitter.IsEuropeanNumber(types[j]))
					{
						nextIsRightToLeft = false;
						break;
					}
					if (FontTextSplitter.IsRightToLeftOrArabicNumber(types[j]))
					{
						nextIsRightToLeft = true;
						break;
					}
					if (lastWasRightToLeft && FontTextSplitter.IsEuropeanNumber(types[j]))
					{
						nextIsRightToLeft = true;
						break;
					}
				}
				// A neutral goes with the right-to-left flow if either neighbour side is
				// right-to-left.
				if (lastWasRightToLeft || nextIsRightToLeft)
				{
					FontTextSplitter.PlaceChar(chars, ch, true, ref position, ref pending);
				}
				else
				{
					FontTextSplitter.InsertChar(chars, ch, true, ref position, ref pending);
				}
			}
		}
		return new string(chars);
	}

	/// <summary>
	/// Mirror of ReorderRightToLeft filling from the left: left-to-right characters are placed in
	/// order while right-to-left runs are inserted at a fixed position, so each run comes out
	/// reversed. Example: "aBC" with B and C right-to-left gives "aCB".
	/// </summary>
	private static string ReorderLeftToRight(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		string source = text;
		char[] chars = source.ToCharArray();
		bool lastWasLeftToRight = true;
		bool nextIsLeftToRight = true;
		ushort[] types = new ushort[text.Length];
		NativeKernel.GetStringTypeExW(LocaleSystemDefault, StringInfoType.CT_TYPE2, text, text.Length, types);
		int position = 0;
		int pending = 0;
		if (!FontTextSplitter.ContainsRightToLeft(types))
		{
			return new string(chars);
		}
		for (int i = 0; i < types.Length; i++)
		{
			char ch = source[i];
			ushort type = types[i];
			if (FontTextSplitter.IsRightToLeftOrArabicNumber(type))
			{
				// Inserting at a fixed position pushes earlier run chars right, which reverses the
				// run.
				FontTextSplitter.InsertChar(chars, ch, false, ref position, ref pending);
				lastWasLeftToRight = false;
			}
			else if (FontTextSplitter.IsLeftToRight(type))
			{
				FontTextSplitter.PlaceChar(chars, ch, false, ref position, ref pending);
				lastWasLeftToRight = true;
			}
			else if (FontTextSplitter.IsEuropeanNumberOrSeparator(type) || (FontTextSplitter.IsEuropeanTerminator(type) && FontTextSplitter.IsFollowedByEuropeanNumber(types, i)))
			{
				if (lastWasLeftToRight)
				{
					FontTextSplitter.PlaceChar(chars, ch, false, ref position, ref pending);
					lastWasLeftToRight = true;
				}
				else
				{
					// Inside a right-to-left run a digit is inserted and then position moves past
					// it, so consecutive digits keep their order: "AB12" with A and B
					// right-to-left gives "12BA".
					FontTextSplitter.InsertChar(chars, ch, false, ref position, ref pending);
					position++;
					pending--;
					lastWasLeftToRight = false;
				}
			}
			else if (FontTextSplitter.IsWhiteSpace(type) && FontTextSplitter.IsPrecededByEuropeanNumber(types, i) && !lastWasLeftToRight)
			{
				// A space after digits in right-to-left text moves position back over the trailing
				// digits, so the space is inserted ahead of the number.
				int index = pending + position;
				while (FontTextSplitter.IsEuropeanNumber(types[index - 1]))
				{
					pending++;
					position--;
					index--;
				}
				FontTextSplitter.InsertChar(chars, ch, false, ref position, ref pending);
				lastWasLeftToRight = false;
			}
			else
			{
				// Same lookahead as the right-to-left routine, but a right-to-left character ends
				// it and Arabic numbers do not count.
				for (int j = i; j < types.Length; j++)
				{
					if (FontTextSplitter.IsRightToLeft(types[j]))
					{
						nextIsLeftToRight = false;
						break;
					}
					if (!lastWasLeftToRight && FontTextSplitter.IsEuropeanNumber(types[j]))
					{
						nextIsLeftToRight = false;
						break;
					}
					if (FontTextSplitter.IsLeftToRight(types[j]))
					{
						nextIsLeftToRight = true;
						break;
					}
					if (lastWasLeftToRight && FontTextSplitter.IsEuropeanNumber(types[j]))
					{
						nextIsLeftToRight = true;
						break;
					}
				}
				if (lastWasLeftToRight || nextIsLeftToRight)
				{
					FontTextSplitter.PlaceChar(chars, ch, false, ref position, ref pending);
				}
				else
				{
					FontTextSplitter.InsertChar(chars, ch, false, ref position, ref pending);
				}
			}
		}
		return new string(chars);
	}

	private static bool IsFollowedByEuropeanNumber(ushort[] types, int index)
	{
		if (types == null)
		{
			throw new ArgumentNullException("value");
		}
		// The last index has no follower, so it yields false.
		if (index < 0 || index >= types.Length - 1)
		{
			return false;
		}
		return types[index + 1] == 3;
	}

	private static bool IsPrecededByEuropeanNumber(ushort[] types, int index)
	{
		if (types == null)
		{
			throw new ArgumentNullException("value");
		}
		// The first and last indexes always yield false.
		if (index < 1 || index >= types.Length - 1)
		{
			return false;
		}
		return types[index - 1] == 3;
	}

	/// <summary>
	/// Closes the pending run by jumping over its chars, writes ch, then steps one slot in the fill
	/// direction; backward moves left, forward moves right.
	/// </summary>
	private static void PlaceChar(char[] chars, char ch, bool backward, ref int position, ref int pending)
	{
		if (chars == null)
		{
			throw new ArgumentNullException("value");
		}
		// Example backward: position 2 with pending 2 lands on slot 0.
		position = backward ? position - pending : position + pending;
		pending = 0;
		chars[position] = ch;
		position = backward ? position - 1 : position + 1;
	}

	private static bool ContainsRightToLeft(ushort[] types)
	{
		if (types == null)
		{
			throw new ArgumentNullException("value");
		}
		bool found = false;
		for (int i = 0; i < types.Length; i++)
		{
			if (types[i] == 2 || types[i] == 6)
			{
				found = true;
				break;
			}
		}
		return found;
	}

	/// <summary>
	/// Adds ch to the current run at position without moving position: existing run chars shift one
	/// slot away from the fill direction, and pending grows by one.
	/// </summary>
	private static void InsertChar(char[] chars, char ch, bool backward, ref int position, ref int pending)
	{
		if (chars == null)
		{
			throw new ArgumentNullException("value");
		}
		// Backward: the run occupies the pending slots ending at position, and each shifts one
		// slot left.
		if (backward)
		{
			for (int shift = pending; shift > 0; shift--)
			{
				chars[position - shift] = chars[position - shift + 1];
			}
		}
		else
		{
			// Forward: the run occupies the pending slots starting at position, and each shifts
			// one slot right, reversing the run.
			for (int shift = pending; shift > 0; shift--)
			{
				chars[shift + position] = chars[shift + position - 1];
			}
		}
		chars[position] = ch;
		pending++;
	}

	/// <summary>
	/// Works like a backward PlaceChar but writes the opposite parenthesis.
	/// </summary>
	private static void PlaceMirroredBracket(char[] chars, char ch, ref int position, ref int pending)
	{
		if (chars == null)
		{
			throw new ArgumentNullException("value");
		}
		position -= pending;
		pending = 0;
		chars[position] = ch == OpenBracket ? CloseBracket : OpenBracket;
		position--;
	}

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

	private static bool IsBracket(char ch)
	{
		return ch == OpenBracket || ch == CloseBracket;
	}

	/// <summary>
	/// Fallback when shaping is unavailable or fails: reorders the whole text, then splits it at
	/// whitespace without encoding.
	/// </summary>
	private static string[] SplitPlainText(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (font == null)
		{
			throw new ArgumentNullException("value");
		}
		string reordered = FontTextSplitter.Reorder(text, rightToLeft);
		return reordered.Split(new char[0]);
	}

	/// <summary>
	/// Creates the shared measuring bitmap once, before any shaping call can lock on it.
	/// </summary>
	static FontTextSplitter()
	{
		FontTextSplitter.measureBitmap = new Bitmap(1, 1);
	}
}
