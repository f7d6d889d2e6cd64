/*
 * Converts a string into glyph-encoded strings for a PDF TrueType font, either as one whole line
 * or split at whitespace into words, with right-to-left text put into visual order. When the font
 * carries a System.Drawing font, Uniscribe itemizes the text, ScriptLayout orders the runs
 * visually and ScriptShape yields glyph codes. When shaping fails or no such font exists, a
 * hand-written reorder driven by GetStringTypeExW character classes builds the visual string,
 * which the font's glyph table then maps to glyphs. Both paths end in PdfString.EncodeUtf16
 * followed by PdfString.__n4e07408562bedb8b60ce05c1, and the only shared state is a static
 * one-pixel bitmap that supplies a device context for shaping.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;
using System;
using System.Collections;
using System.Drawing;

internal class FontTextSplitter
{
	private const char OpenParenthesis = '(';

	private const char CloseParenthesis = ')';

	/// <summary>
	/// HRESULT that makes itemizing and shaping retry with a larger buffer, up to a fixed number of
	/// attempts.
	/// </summary>
	private const uint E_OUTOFMEMORY = 0x8007000Eu;

	/// <summary>
	/// HRESULT from ScriptShape when the font lacks the run's script; ShapeRuns then clears
	/// analysis bits and shapes again instead of failing.
	/// </summary>
	private const uint USP_E_SCRIPT_NOT_IN_FONT = 0x80040200u;

	/// <summary>
	/// Created by the static constructor and shared by every thread; ShapeRuns locks on it, so it
	/// must never be null.
	/// </summary>
	private static Bitmap measureBitmap;

	/// <summary>
	/// Entry point: a non-Unicode font gets the text back unchanged as a single element with no
	/// encoding; otherwise the Font property chooses between Uniscribe shaping and the
	/// character-class reorder.
	/// </summary>
	public static string[] SplitTextLines(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 14));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 14));
		}
		if (!font.Unicode)
		{
			return new string[1] { text };
		}
		bool hasFont = font.Font != null;
		if (hasFont)
		{
			return ShapeLines(text, font, rightToLeft, splitWords);
		}
		return ReorderLines(text, font, rightToLeft, splitWords);
	}

	/// <summary>
	/// Returns plain, unencoded words; it uses shaping when possible, and a null result (shaping
	/// failed or produced no glyphs) falls through to the reorder path, so the return value is
	/// never null.
	/// </summary>
	internal static string[] SplitTextWithFallback(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 9));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 9));
		}
		bool useShaping = font.Unicode && font.Font != null;
		string[] words = null;
		if (useShaping)
		{
			words = SplitShapedWords(text, font, rightToLeft, splitWords);
		}
		if (words == null)
		{
			words = SplitReorderedWords(text, font, rightToLeft, splitWords);
		}
		return words;
	}

	/// <summary>
	/// An empty string counts as Latin because it yields '\0'; U+00FF itself does not count.
	/// </summary>
	private static bool StartsWithLatin(string text)
	{
		char first = text.Length > 0 ? text[0] : '\0';
		return first < '\u00ff';
	}

	/// <summary>
	/// Copies length items starting at sourceIndex so that the last one lands on targetEnd, keeping
	/// their order; for example length 3 and targetEnd 7 fill target[5], target[6] and target[7].
	/// </summary>
	private static void CopyRun(string[] source, int sourceIndex, int length, string[] target, int targetEnd)
	{
		int index = 0;
		int targetIndex = targetEnd - length + 1;
		while (index < length)
		{
			target[targetIndex] = source[index + sourceIndex];
			index++;
			targetIndex++;
		}
	}

	/// <summary>
	/// With splitWords, each word from SplitTextWithFallback is re-encoded through the
	/// character-to-glyph table; without it, the whole text is shaped as a single line.
	/// </summary>
	private static string[] ShapeLines(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 5));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 5));
		}
		string[] lines = null;
		if (splitWords)
		{
			string[] words = SplitTextWithFallback(text, font, rightToLeft, splitWords);
			string[] encoded = new string[words.Length];
			for (int i = 0; i < words.Length; i++)
			{
				encoded[i] = EncodeText(font, words[i]);
			}
			lines = encoded;
		}
		else
		{
			lines = new string[1] { ShapeLine(text, font, rightToLeft) };
		}
		return lines;
	}

	/// <summary>
	/// Prefers the shaped glyph codes; if shaping fails or returns no glyphs, the text is reordered
	/// by character class and mapped through the font's glyph table instead.
	/// </summary>
	private static string ShapeLine(string text, PdfTrueTypeFont font, bool rightToLeft)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 12));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 12));
		}
		ushort[] glyphCodes = null;
		bool shaped = TryShapeText(text, font, rightToLeft, out glyphCodes);
		string result = null;
		if (shaped && glyphCodes != null && glyphCodes.Length > 0)
		{
			result = EncodeGlyphs(font, glyphCodes);
		}
		else
		{
			result = ReorderText(text, rightToLeft);
			result = EncodeText(font, result);
		}
		return result;
	}

	/// <summary>
	/// Path for fonts without a System.Drawing font: the whole text is reordered first and only
	/// then split, so words come out in visual order.
	/// </summary>
	private static string[] ReorderLines(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 6));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 6));
		}
		string reordered = ReorderText(text, rightToLeft);
		string[] lines = null;
		if (splitWords)
		{
			// Split() with no arguments breaks at every whitespace character, so adjacent spaces
			// produce empty entries, and those are encoded as well.
			string[] words = reordered.Split();
			for (int i = 0; i < words.Length; i++)
			{
				words[i] = EncodeText(font, words[i]);
			}
			lines = words;
		}
		else
		{
			lines = new string[1] { EncodeText(font, reordered) };
		}
		return lines;
	}

	private static string ReorderText(string text, bool rightToLeft)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 16));
		}
		if (rightToLeft)
		{
			return ReorderRightToLeft(text);
		}
		return ReorderLeftToRight(text);
	}

	/// <summary>
	/// Reverses the entry order while keeping each run of consecutive Latin-starting entries in its
	/// own order; for example ["A","B","x","y","C"] with x and y non-Latin becomes
	/// ["C","y","x","A","B"].
	/// </summary>
	private static string[] ReverseLineOrder(string[] lines)
	{
		if (lines == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 4));
		}
		int count = lines.Length;
		string[] result = new string[count];
		string current = null;
		bool inRun = false;
		int runLength = 0;
		int index = 0;
		int target = count - 1;
		while (index < count)
		{
			if (!inRun)
			{
				current = lines[index];
				if (!StartsWithLatin(current))
				{
					result[target] = current;
					index++;
					target--;
				}
				else
				{
					runLength = 0;
					inRun = true;
				}
				continue;
			}
			runLength++;
			index++;
			if (index < count)
			{
				current = lines[index];
			}
			// A run ends at the array end or at the first non-Latin entry; CopyRun places it so it
			// finishes at the current target slot, and target then moves left past it.
			if (index >= count || !StartsWithLatin(current))
			{
				CopyRun(lines, index - runLength, runLength, result, target);
				target -= runLength;
				inRun = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Runs three steps in order, each dependent on the one before: itemize into script runs,
	/// convert their embedding levels into a visual order, then shape each run in that order. Any
	/// failed step returns false with glyphCodes left null.
	/// </summary>
	internal static bool TryShapeText(string text, PdfTrueTypeFont font, bool rightToLeft, out ushort[] glyphCodes)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 19));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 19));
		}
		glyphCodes = null;
		UniscribeInterop.ScriptItem[] items = null;
		int itemCount = 0;
		bool success = ItemizeText(text, rightToLeft, out items, out itemCount);
		if (!success)
		{
			return success;
		}
		int[] visualToLogical = null;
		int[] logicalToVisual = null;
		byte[] levels = GetEmbeddingLevels(items, itemCount);
		success = LayoutRuns(levels, itemCount, out visualToLogical, out logicalToVisual);
		if (!success)
		{
			return success;
		}
		// visualToLogical makes ShapeRuns visit runs left to right on screen, so the concatenated
		// glyphs are already in display order.
		return ShapeRuns(text, items, font.Font, itemCount, visualToLogical, out glyphCodes);
	}

	/// <summary>
	/// Calls ScriptItemize with a buffer that grows until it fits; empty text returns false at once
	/// because there is nothing to itemize.
	/// </summary>
	private static bool ItemizeText(string text, bool rightToLeft, out UniscribeInterop.ScriptItem[] items, out int itemCount)
	{
		if (text == null || text.Length == 0)
		{
			items = null;
			itemCount = 0;
			return false;
		}
		// The counter is checked before it is incremented, so up to eleven calls can be made
		// before giving up.
		int maxAttempts = 10;
		uint result = 0u;
		int attempt = 0;
		int capacity = text.Length + 1;
		itemCount = 0;
		while (true)
		{
			UniscribeInterop.ItemizeOptions control = default(UniscribeInterop.ItemizeOptions);
			UniscribeInterop.ScriptState state = default(UniscribeInterop.ScriptState);
			// The buffer starts at no fewer than 16 items and doubles after each out-of-memory
			// result; a 5-character text tries 16, then 32, then 64 items.
			capacity = Math.Max(16, capacity);
			items = new UniscribeInterop.ScriptItem[capacity];
			if (rightToLeft)
			{
				// Setting the low bit of the starting level makes the paragraph right-to-left for
				// itemizing.
				state.Level = (ushort)(state.Level | 1);
			}
			// Two interop overloads differ in how the first item is passed, and the choice depends
			// on the process pointer size.
			if (IntPtr.Size == 8)
			{
				result = UniscribeInterop.ScriptItemize(text, text.Length, capacity, ref control, ref state, items[0], ref itemCount);
			}
			else
			{
				result = UniscribeInterop.ScriptItemize(text, text.Length, capacity, ref control, ref state, ref items[0], ref itemCount);
			}
			if (result != 0u && (result != E_OUTOFMEMORY || attempt >= maxAttempts))
			{
				items = null;
				itemCount = 0;
				return false;
			}
			attempt++;
			capacity *= 2;
			if (result == 0u)
			{
				return true;
			}
		}
	}

	/// <summary>
	/// Requires the sentinel item after the last run, because each run's end is the next item's
	/// Offset, and a visual order with exactly one entry per run.
	/// </summary>
	private static bool ShapeRuns(string text, UniscribeInterop.ScriptItem[] items, Font font, int itemCount, int[] visualOrder, out ushort[] glyphCodes)
	{
		if (text == null || text.Length == 0 || items == null || items.Length < itemCount + 1 || font == null || visualOrder == null || visualOrder.Length != itemCount)
		{
			glyphCodes = null;
			return false;
		}
		IntPtr fontHandle = IntPtr.Zero;
		try
		{
			fontHandle = font.ToHfont();
		}
		catch
		{
			// If ToHfont throws, a substitute font of the same size and style is built from the
			// family name returned by PdfNamedAction.b, and its handle is used.
			font = new Font(PdfNamedAction.b("獠栢嬤洦堨燪՜", 16), font.Size, font.Style);
			fontHandle = font.ToHfont();
		}
		Graphics graphics;
		// The lock covers only the creation of the Graphics object; work on its device context
		// afterwards happens outside the lock.
		lock (measureBitmap)
		{
			graphics = Graphics.FromImage(measureBitmap);
		}
		IntPtr hdc = graphics.GetHdc();
		// The font has to be selected into the device context for ScriptShape to read its glyph
		// data; the old selection is kept so the finally block can restore it.
		IntPtr previousFont = NativeGdi.SelectObject(hdc, fontHandle);
		IntPtr scriptCache = IntPtr.Zero;
		int maxAttempts = 10;
		ArrayList glyphList = new ArrayList();
		try
		{
			for (int run = 0; run < itemCount; run++)
			{
				int itemIndex = visualOrder[run];
				int end = items[itemIndex + 1].Offset;
				string segment = text.Substring(items[itemIndex].Offset, end - items[itemIndex].Offset);
				int attempt = 0;
				int capacity = 0;
				ushort[] runGlyphs;
				int glyphCount;
				while (true)
				{
					// Capacity grows by 1.5 times the segment length on every pass, for example 6,
					// 12, 18 for a 4-character segment, and the arrays are rebuilt each time.
					capacity += segment.Length * 3 / 2;
					runGlyphs = new ushort[capacity];
					ushort[] clusters = new ushort[capacity];
					UniscribeInterop.GlyphAttributes[] attributes = new UniscribeInterop.GlyphAttributes[capacity];
					glyphCount = 0;
					uint result = UniscribeInterop.ScriptShape(hdc, ref scriptCache, segment, segment.Length, capacity, ref items[itemIndex].Analysis, ref runGlyphs[0], ref clusters[0], ref attributes[0], ref glyphCount);
					if (result == 0u)
					{
						break;
					}
					// This result is retried without counting toward the failure limit, because
					// only the else branch tests maxAttempts.
					if (result == USP_E_SCRIPT_NOT_IN_FONT)
					{
						// Keeps only the top six bits of StateFlags, clearing the lower ten,
						// before the next pass.
						items[itemIndex].Analysis.StateFlags = (ushort)(items[itemIndex].Analysis.StateFlags & 0xFC00);
					}
					else if (result != E_OUTOFMEMORY || attempt >= maxAttempts)
					{
						glyphCodes = null;
						return false;
					}
					attempt++;
				}
				AppendGlyphs(glyphList, runGlyphs, glyphCount);
			}
		}
		finally
		{
			// Runs on success and on the early false return alike: it restores the old font,
			// releases and disposes the drawing surface and deletes the GDI font handle created by
			// ToHfont.
			NativeGdi.SelectObject(hdc, previousFont);
			graphics.ReleaseHdc(hdc);
			graphics.Dispose();
			NativeGdi.DeleteObject(fontHandle);
		}
		glyphCodes = (ushort[])glyphList.ToArray(typeof(ushort));
		return true;
	}

	/// <summary>
	/// Calls ScriptLayout to turn one embedding level per run into the visual-to-logical and
	/// logical-to-visual index maps; a null level array, a count mismatch or zero runs return
	/// false.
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
		uint result = UniscribeInterop.ScriptLayout(runCount, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);
		if (result != 0u)
		{
			visualToLogical = null;
			logicalToVisual = null;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Appends the first count glyphs; a null list or array, or an array shorter than count, adds
	/// nothing and gives no error.
	/// </summary>
	private static void AppendGlyphs(ArrayList list, ushort[] glyphs, int count)
	{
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
	/// Builds one level per item from the bits ExtractBits takes from the item's state; a null
	/// array returns null, which makes LayoutRuns fail.
	/// </summary>
	private static byte[] GetEmbeddingLevels(UniscribeInterop.ScriptItem[] items, int itemCount)
	{
		if (items == null || items.Length < itemCount)
		{
			return null;
		}
		byte[] levels = new byte[itemCount];
		for (int i = 0; i < itemCount; i++)
		{
			UniscribeInterop.ScriptState state = items[i].Analysis.State;
			int level = UniscribeInterop.ExtractBits(state.Level, 0, 5);
			levels[i] = (byte)level;
		}
		return levels;
	}

	private static string EncodeGlyphs(PdfTrueTypeFont font, ushort[] glyphCodes)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 7));
		}
		if (glyphCodes == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 7));
		}
		// font.bmj receives the raw glyph codes before they are turned into text.
		font.bmj(glyphCodes);
		char[] chars = new char[glyphCodes.Length];
		for (int i = 0; i < glyphCodes.Length; i++)
		{
			// Each 16-bit glyph code becomes one char without lookup, so the string carries glyph
			// ids rather than Unicode text.
			chars[i] = (char)glyphCodes[i];
		}
		string text = new string(chars);
		byte[] bytes = PdfString.EncodeUtf16(text, false);
		return PdfString.__n4e07408562bedb8b60ce05c1(bytes);
	}

	/// <summary>
	/// Encodes text that has not been shaped: font.bmj gets the characters, then MapTextToGlyphs
	/// converts them to glyph ids. InternalFont must be a FontGlyphData, or the rpc() call throws
	/// NullReferenceException.
	/// </summary>
	private static string EncodeText(PdfTrueTypeFont font, string text)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 2));
		}
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 2));
		}
		string result = text;
		FontGlyphData glyphData = font.InternalFont as FontGlyphData;
		TrueTypeFont3 trueTypeFont = glyphData.rpc();
		font.bmj(result);
		result = trueTypeFont.MapTextToGlyphs(result);
		byte[] bytes = PdfString.EncodeUtf16(result, false);
		return PdfString.__n4e07408562bedb8b60ce05c1(bytes);
	}

	/// <summary>
	/// Shapes the text and then maps each glyph back to a character through GetGlyphByCode, taking
	/// the glyph's Limit; a degenerate glyph leaves '\0' at that position. Returns null when
	/// shaping fails or yields no glyphs.
	/// </summary>
	private static string[] SplitShapedWords(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 19));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 19));
		}
		string[] words = null;
		ushort[] glyphCodes = null;
		bool shaped = TryShapeText(text, font, rightToLeft, out glyphCodes);
		if (shaped && glyphCodes != null && glyphCodes.Length > 0)
		{
			TrueTypeFont3 trueTypeFont = (font.InternalFont as FontGlyphData).rpc();
			char[] chars = new char[glyphCodes.Length];
			for (int i = 0; i < glyphCodes.Length; i++)
			{
				int code = glyphCodes[i];
				OrderedIndex glyph = trueTypeFont.GetGlyphByCode(code);
				if (!glyph.IsDegenerate())
				{
					chars[i] = (char)glyph.Limit;
				}
			}
			// Glyphs are in visual order, so the words come out in visual order too.
			words = new string(chars).Split();
		}
		return words;
	}

	/// <summary>
	/// Fills the output from the right end for a right-to-left paragraph. Right-to-left characters,
	/// and neutrals next to them, are written one slot further left each time. Left-to-right
	/// characters and European numbers collect in a pending run that keeps logical order. For
	/// example "AB cd", with A and B right-to-left, becomes "cd BA".
	/// </summary>
	private static string ReorderRightToLeft(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 15));
		}
		string source = text;
		char[] output = source.ToCharArray();
		// Neutral characters resolve against these flags; nextIsRightToLeft is set only once, so a
		// neutral whose forward scan finds no deciding class inherits the previous neutral's
		// result.
		bool lastWasRightToLeft = true;
		bool nextIsRightToLeft = true;
		ushort[] types = new ushort[text.Length];
		NativeKernel.GetStringTypeExW(2048u, StringInfoType.CT_TYPE2, text, text.Length, types);
		int position = types.Length - 1;
		int pending = 0;
		// Without a right-to-left or Arabic-number class, the text comes back unchanged as a copy.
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
				InsertChar(output, current, true, ref position, ref pending);
				lastWasRightToLeft = false;
			}
			else if (IsRightToLeft(type))
			{
				PlaceChar(output, current, true, ref position, ref pending);
				lastWasRightToLeft = true;
			}
			else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && IsPrecededByEuropeanNumber(types, index) && lastWasRightToLeft))
			{
				InsertChar(output, current, true, ref position, ref pending);
			}
			else if (IsParenthesis(current))
			{
				PlaceMirroredParenthesis(output, current, ref position, ref pending);
			}
			else
			{
				// Scans forward from the neutral for the first character that decides its
				// direction: left-to-right text, a right-to-left class, or a European number,
				// whose meaning depends on the last strong direction.
				for (int next = index; next < types.Length; next++)
				{
					if (IsLeftToRight(types[next]))
					{
						nextIsRightToLeft = false;
						break;
					}
					if (!lastWasRightToLeft && IsEuropeanNumber(types[next]))
					{
						nextIsRightToLeft = false;
						break;
					}
					if (IsRightToLeft(types[next]))
					{
						nextIsRightToLeft = true;
						break;
					}
					if (lastWasRightToLeft && IsEuropeanNumber(types[next]))
					{
						nextIsRightToLeft = true;
						break;
					}
				}
				if (lastWasRightToLeft || nextIsRightToLeft)
				{
					PlaceChar(output, current, true, ref position, ref pending);
				}
				else
				{
					InsertChar(output, current, true, ref position, ref pending);
				}
			}
		}
		return new string(output);
	}

	/// <summary>
	/// Fills the output from the left for a left-to-right paragraph: right-to-left characters are
	/// inserted at the start of a pending run so that run ends up reversed, while left-to-right
	/// characters are placed after it. For example "AB12", with A and B right-to-left, becomes
	/// "12BA".
	/// </summary>
	private static string ReorderLeftToRight(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 1));
		}
		string source = text;
		char[] output = source.ToCharArray();
		bool lastWasLeftToRight = true;
		bool nextIsLeftToRight = true;
		ushort[] types = new ushort[text.Length];
		NativeKernel.GetStringTypeExW(2048u, StringInfoType.CT_TYPE2, text, text.Length, types);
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
				InsertChar(output, current, false, ref position, ref pending);
				lastWasLeftToRight = false;
			}
			else if (IsLeftToRight(type))
			{
				PlaceChar(output, current, false, ref position, ref pending);
				lastWasLeftToRight = true;
			}
			else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && IsFollowedByEuropeanNumber(types, index)))
			{
				if (lastWasLeftToRight)
				{
					PlaceChar(output, current, false, ref position, ref pending);
					lastWasLeftToRight = true;
				}
				else
				{
					// After insertion the position moves past the digit and the pending count
					// drops, so consecutive digits keep left-to-right order ahead of the reversed
					// run; "AB12" leaves "12" before "BA".
					InsertChar(output, current, false, ref position, ref pending);
					position++;
					pending--;
					lastWasLeftToRight = false;
				}
			}
			else if (IsWhitespace(type) && IsPrecededByEuropeanNumber(types, index) && !lastWasLeftToRight)
			{
				int last = pending + position;
				while (IsEuropeanNumber(types[last - 1]))
				{
					pending++;
					position--;
					last--;
				}
				InsertChar(output, current, false, ref position, ref pending);
				lastWasLeftToRight = false;
			}
			else
			{
				// Same forward scan as in the right-to-left case, except that only the strong
				// right-to-left class (not Arabic numbers) makes the neutral right-to-left.
				for (int next = index; next < types.Length; next++)
				{
					if (IsStrongRightToLeft(types[next]))
					{
						nextIsLeftToRight = false;
						break;
					}
					if (!lastWasLeftToRight && IsEuropeanNumber(types[next]))
					{
						nextIsLeftToRight = false;
						break;
					}
					if (IsLeftToRight(types[next]))
					{
						nextIsLeftToRight = true;
						break;
					}
					if (lastWasLeftToRight && IsEuropeanNumber(types[next]))
					{
						nextIsLeftToRight = true;
						break;
					}
				}
				if (lastWasLeftToRight || nextIsLeftToRight)
				{
					PlaceChar(output, current, false, ref position, ref pending);
				}
				else
				{
					InsertChar(output, current, false, ref position, ref pending);
				}
			}
		}
		return new string(output);
	}

	/// <summary>
	/// Returns false for a negative index and for the last index, which has no successor.
	/// </summary>
	private static bool IsFollowedByEuropeanNumber(ushort[] types, int index)
	{
		if (types == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 12));
		}
		if (index < 0 || index >= types.Length - 1)
		{
			return false;
		}
		return types[index + 1] == 3;
	}

	/// <summary>
	/// Returns false for the first index and also for the last index, whatever comes before it.
	/// </summary>
	private static bool IsPrecededByEuropeanNumber(ushort[] types, int index)
	{
		if (types == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 18));
		}
		if (index - 1 < 0 || index >= types.Length - 1)
		{
			return false;
		}
		return types[index - 1] == 3;
	}

	/// <summary>
	/// Jumps past the pending run, closes it by setting pending to zero, writes the character and
	/// steps one slot on in the fill direction.
	/// </summary>
	private static void PlaceChar(char[] output, char value, bool backwards, ref int position, ref int pending)
	{
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 0));
		}
		position = backwards ? position - pending : position + pending;
		pending = 0;
		output[position] = value;
		position = backwards ? position - 1 : position + 1;
	}

	/// <summary>
	/// Checks for the same two classes that IsRightToLeft accepts.
	/// </summary>
	private static bool ContainsRightToLeft(ushort[] types)
	{
		if (types == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 16));
		}
		for (int i = 0; i < types.Length; i++)
		{
			if (types[i] == 2 || types[i] == 6)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds a character to the pending run: backwards, existing pending characters shift one slot
	/// left and the new one takes position; forwards, they shift right and the new one takes
	/// position, which reverses a forward run. Position itself does not move.
	/// </summary>
	private static void InsertChar(char[] output, char value, bool backwards, ref int position, ref int pending)
	{
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 18));
		}
		if (backwards)
		{
			for (int shift = pending; shift > 0; shift--)
			{
				output[position - shift] = output[position - shift + 1];
			}
		}
		else
		{
			for (int shift = pending; shift > 0; shift--)
			{
				output[shift + position] = output[shift + position - 1];
			}
		}
		output[position] = value;
		pending++;
	}

	/// <summary>
	/// Used only by the right-to-left reorder: it closes the pending run like PlaceChar moving
	/// backwards, but writes the opposite parenthesis, because a right-to-left context shows
	/// parentheses mirrored.
	/// </summary>
	private static void PlaceMirroredParenthesis(char[] output, char value, ref int position, ref int pending)
	{
		if (output == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 8));
		}
		position -= pending;
		pending = 0;
		output[position] = value == OpenParenthesis ? CloseParenthesis : OpenParenthesis;
		position--;
	}

	private static bool IsLeftToRight(ushort type)
	{
		return type == 1;
	}

	private static bool IsRightToLeft(ushort type)
	{
		return type == 2 || type == 6;
	}

	private static bool IsStrongRightToLeft(ushort type)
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

	private static bool IsParenthesis(char value)
	{
		return value == OpenParenthesis || value == CloseParenthesis;
	}

	/// <summary>
	/// Fallback for SplitTextWithFallback: reorders by character class and splits at whitespace
	/// with no glyph encoding; font is only checked for null.
	/// </summary>
	private static string[] SplitReorderedWords(string text, PdfTrueTypeFont font, bool rightToLeft, bool splitWords)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 3));
		}
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("獠栢嬤洦堨燪՜", 3));
		}
		string reordered = ReorderText(text, rightToLeft);
		return reordered.Split();
	}

	/// <summary>
	/// Creates the bitmap before any method can run, which matters because ShapeRuns locks on it
	/// and draws through its device context.
	/// </summary>
	static FontTextSplitter()
	{
		measureBitmap = new Bitmap(1, 1);
	}
}
