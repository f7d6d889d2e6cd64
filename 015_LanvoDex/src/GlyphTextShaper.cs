/*
 * Converts a string into PDF-ready text runs for a TrueType font, reordering bidirectional text
 * along the way. SplitTextForFont is the entry point: non-Unicode fonts get the text back
 * unchanged, and Unicode fonts go either through Uniscribe shaping or through a character
 * reordering based on GetStringTypeExW types. The shaping path runs in a fixed order: TryItemize,
 * then GetBidiLevels, then TryLayout, then TryShapeItems, and any failure makes the caller fall
 * back to the reordering path. Either way, each run is finally passed through EncodeText or
 * EncodeGlyphs, and all shaping calls share the one static measureBitmap as their GDI drawing
 * surface.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Native;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal sealed class GlyphTextShaper
{
	private const char OpenParenthesis = '(';

	private const char CloseParenthesis = ')';

	/// <summary>
	/// A one-pixel bitmap shared by all threads, used only to get a device context for ScriptShape;
	/// the lock in TryShapeItems covers only Graphics.FromImage, not the later use of the device
	/// context.
	/// </summary>
	private static Bitmap measureBitmap;

	/// <summary>
	/// Returns one encoded string per run, or, for a non-Unicode font, a single-element array
	/// holding the original text unencoded. A null text or font throws ArgumentNullException.
	/// </summary>
	public static string[] SplitTextForFont(string text, PdfTrueTypeFont font, bool rightToLeft, bool split)
	{
		if (text != null)
		{
			if (font != null)
			{
				// Unicode fonts that also carry a System.Drawing Font can be shaped through
				// Uniscribe; those without one only get reordered.
				if (font.Unicode)
				{
					if (font.Font != null)
					{
						return SplitShapedText(text, font, rightToLeft, split);
					}
					return SplitPlainText(text, font, rightToLeft, split);
				}
				string[] array = new string[1];
				array[0] = text;
				return array;
			}
			throw new ArgumentNullException(PdfNamedAction.b("",5));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",5));
	}

	/// <summary>
	/// Returns runs that are split but not yet encoded. It tries glyph shaping first, and a null
	/// result from SplitGlyphText (shaping failed or produced no glyphs) drops through to plain
	/// reordering.
	/// </summary>
	internal static string[] PrepareTextRuns(string text, PdfTrueTypeFont font, bool rightToLeft, bool split)
	{
		if (text != null)
		{
			if (font != null)
			{
				if (font.Unicode && font.Font != null)
				{
					string[] array = SplitGlyphText(text, font, rightToLeft, split);
					if (array != null)
					{
						return array;
					}
				}
				return SplitReordered(text, font, rightToLeft, split);
			}
			throw new ArgumentNullException(PdfNamedAction.b("",0));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",0));
	}

	/// <summary>
	/// True when the first character's code is below U+00FF, so 'ÿ' itself and any higher code give
	/// false; an empty string gives false.
	/// </summary>
	private static bool StartsWithSingleByteChar(string text)
	{
		if (text.Length <= 0)
		{
			return false;
		}
		char num = text[0];
		if (num < '\0' || num >= 'ÿ')
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Copies length items from source, beginning at start, so that the last copied item lands at
	/// lastIndex; for example start 2, length 3, lastIndex 5 fills target[3..5] from source[2..4].
	/// </summary>
	private static void CopyRun(string[] source, int start, int length, string[] target, int lastIndex)
	{
		int i = 0;
		int num = lastIndex - length + 1;
		for (int j = 0; j < length; j++)
		{
			target[num] = source[i + start];
			i++;
			num++;
		}
	}

	/// <summary>
	/// With split off, the whole text is shaped or reordered and encoded as a single string. With
	/// split on, PrepareTextRuns yields the runs and each one is encoded separately with
	/// EncodeText.
	/// </summary>
	private static string[] SplitShapedText(string text, PdfTrueTypeFont font, bool rightToLeft, bool split)
	{
		if (text != null)
		{
			if (font != null)
			{
				if (!split)
				{
					return new[] {ConvertText(text, font, rightToLeft)};
				}
				string[] array = PrepareTextRuns(text, font, rightToLeft, split);
				string[] array2 = new string[array.Length];
				int num = 0;
				while (true)
				{
					if (num >= array.Length)
					{
						break;
					}
					array2[num] = EncodeText(font, array[num]);
					num++;
				}
				return array2;
			}
			throw new ArgumentNullException(PdfNamedAction.b("",10));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",10));
	}

	/// <summary>
	/// Prefers shaped glyph ids; when shaping fails or yields an empty glyph array, it reorders the
	/// characters itself and encodes them as text instead.
	/// </summary>
	private static string ConvertText(string text, PdfTrueTypeFont font, bool rightToLeft)
	{
		string result;
		if (text != null)
		{
			if (font == null)
				throw new ArgumentNullException(PdfNamedAction.b("",14));
			ushort[] glyphs;
			bool shaped = TryShapeText(text, font, rightToLeft, out glyphs);
			if (shaped && glyphs != null && glyphs.Length > 0)
			{
				result = EncodeGlyphs(font, glyphs);
			}
			else
			{
				result = ReorderText(text, rightToLeft);
				result = EncodeText(font, result);
			}
		}
		else
		{
			throw new ArgumentNullException(PdfNamedAction.b("",14));
		}
		return result;
	}

	/// <summary>
	/// Reordering happens before splitting, so the words come out in visual order. String.Split()
	/// with no arguments splits on whitespace, and adjacent separators give empty entries that are
	/// still encoded.
	/// </summary>
	private static string[] SplitPlainText(string text, PdfTrueTypeFont font, bool rightToLeft, bool split)
	{
		if (text != null)
		{
			if (font != null)
			{
				text = ReorderText(text, rightToLeft);
				if (split)
				{
					string[] array = text.Split();
					int num = array.Length;
					int num2 = 0;
					while (true)
					{
						if (num2 >= num)
						{
							break;
						}
						array[num2] = EncodeText(font, array[num2]);
						num2++;
					}
					return array;
				}
				return new[] {EncodeText(font, text)};
			}
			throw new ArgumentNullException(PdfNamedAction.b("",6));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",6));
	}

	/// <summary>
	/// Chooses the reordering for the paragraph direction; both variants hand back the text
	/// unchanged when ContainsRightToLeft finds nothing to reorder.
	/// </summary>
	private static string ReorderText(string text, bool rightToLeft)
	{
		if (text != null)
		{
			if (rightToLeft)
			{
				return ReorderRightToLeft(text);
			}
			return ReorderLeftToRight(text);
		}
		throw new ArgumentNullException(PdfNamedAction.b("",5));
	}

	/// <summary>
	/// Reverses the word order, but each run of consecutive words starting with a single-byte
	/// character keeps its inner order. For example, ["a","b","X","c"] with X not single-byte gives
	/// ["c","X","a","b"].
	/// </summary>
	private static string[] ReorderWords(string[] words)
	{
		if (words == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",6));
		}
		int count = words.Length;
		string[] array = new string[count];
		string text = null;
		bool inRun = false;
		int runLength = 0;
		int i = 0;
		int index = count - 1;
		while (i < count)
		{
			if (!inRun)
			{
				text = words[i];
				if (!StartsWithSingleByteChar(text))
				{
					array[index] = text;
					i++;
					index--;
				}
				else
				{
					runLength = 0;
					inRun = true;
				}
				continue;
			}
			// Extends the current run; the run closes when the next word does not start with a
			// single-byte character or the input ends.
			runLength++;
			i++;
			if (i < count)
			{
				text = words[i];
				if (StartsWithSingleByteChar(text))
				{
					continue;
				}
			}
			// The run ends at index i-1 and is copied in its original order into the slots ending
			// at index, which fills the output from the back.
			CopyRun(words, i - runLength, runLength, array, index);
			index -= runLength;
			inRun = false;
		}
		return array;
	}

	/// <summary>
	/// Shaping pipeline: itemize into script runs, read each item's embedding level, compute the
	/// visual order of the items, then shape each item in that order. glyphs stays null whenever
	/// false is returned.
	/// </summary>
	internal static bool TryShapeText(string text, PdfTrueTypeFont font, bool rightToLeft, out ushort[] glyphs)
	{
		if (text != null)
		{
			if (font != null)
			{
				glyphs = null;
				UniscribeNativeMethods.ScriptItem[] array = null;
				int itemCount = 0;
				if (!TryItemize(text, rightToLeft, out array, out itemCount))
				{
					return false;
				}
				byte[] levels = GetBidiLevels(array, itemCount);
				int[] visualToLogical;
				int[] logicalToVisual;
				if (!TryLayout(levels, itemCount, out visualToLogical, out logicalToVisual))
				{
					return false;
				}
				return TryShapeItems(text, array, font.Font, itemCount, visualToLogical, out glyphs);
			}
			throw new ArgumentNullException(PdfNamedAction.b("",8));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",8));
	}

	/// <summary>
	/// Calls ScriptItemize with a buffer that grows on one specific failure code. Succeeds only
	/// when the native call returns 0; an empty or null text fails at once with no items.
	/// </summary>
	private static bool TryItemize(string text, bool rightToLeft, out UniscribeNativeMethods.ScriptItem[] items, out int itemCount)
	{
		if (text == null || text.Length == 0)
		{
			items = null;
			itemCount = 0;
			return false;
		}
		// The buffer starts at text.Length + 1 items, but never fewer than 16, and doubles on each
		// retry. For a 40-character text that means 41, then 82, then 164, stopping after 10
		// retries.
		int maxTries = 10;
		uint result = 0u;
		int tries = 0;
		int maxItems = text.Length + 1;
		itemCount = 0;
		while (true)
		{
			UniscribeNativeMethods.ScriptControl control = default(UniscribeNativeMethods.ScriptControl);
			UniscribeNativeMethods.ScriptState state = default(UniscribeNativeMethods.ScriptState);
			maxItems = Math.Max(16, maxItems);
			items = new UniscribeNativeMethods.ScriptItem[maxItems];
			if (rightToLeft)
			{
				// Sets the low bit of rfd. GetBidiLevels later reads the item levels from this
				// same field.
				state.rfd = (ushort)(state.rfd | 1);
			}
			// Picks the ScriptItemize overload by process bitness, passing the first item by value
			// on 64-bit and by reference on 32-bit.
			if (IntPtr.Size == 8)
			{
				result = UniscribeNativeMethods.ScriptItemize(text, text.Length, maxItems, ref control, ref state, items[0], ref itemCount);
			}
			else
			{
				result = UniscribeNativeMethods.ScriptItemize(text, text.Length, maxItems, ref control, ref state, ref items[0], ref itemCount);
			}
			if (result == 0u)
			{
				return true;
			}
			// Only this result code leads to a larger buffer; any other non-zero result, or
			// running out of retries, clears items and reports failure.
			if (result != 2147942414u || tries >= maxTries)
			{
				items = null;
				itemCount = 0;
				return false;
			}
			tries++;
			maxItems *= 2;
		}
	}

	/// <summary>
	/// Shapes the items in visual order and joins all of their glyph ids into one array. The length
	/// check needs items.Length &gt;= itemCount + 1 because each item's end offset is read from the
	/// item after it.
	/// </summary>
	private static bool TryShapeItems(string text, UniscribeNativeMethods.ScriptItem[] items, Font font, int itemCount, int[] visualToLogical, out ushort[] glyphs)
	{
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
			font = new Font(PdfNamedAction.b("",11), font.Size, font.Style);
			hFont = font.ToHfont();
		}
		Graphics graphics;
		lock (measureBitmap)
		{
			graphics = Graphics.FromImage(measureBitmap);
		}
		IntPtr hdc = graphics.GetHdc();
		IntPtr oldFont = GdiNative.SelectObject(hdc, hFont);
		IntPtr scriptCache = IntPtr.Zero;
		int maxTries = 10;
		var arrayList = new ArrayList();
		try
		{
			// i walks the visual order and itemIndex is the logical item drawn at that place; the
			// run is the text between this item's rfe offset and the next item's.
			for (int i = 0; i < itemCount; i++)
			{
				int itemIndex = visualToLogical[i];
				int end = items[itemIndex + 1].rfe;
				string run = text.Substring(items[itemIndex].rfe, end - items[itemIndex].rfe);
				int tries = 0;
				uint result = 0u;
				int maxGlyphs = 0;
				ushort[] runGlyphs = null;
				int glyphCount = 0;
				do
				{
					// The glyph buffer grows by one and a half times the run length on each
					// attempt. A 4-character run tries 6 glyphs, then 12, then 18.
					maxGlyphs += run.Length * 3 / 2;
					runGlyphs = new ushort[maxGlyphs];
					ushort[] clusters = new ushort[maxGlyphs];
					UniscribeNativeMethods.ScriptVisAttr[] visAttrs = new UniscribeNativeMethods.ScriptVisAttr[maxGlyphs];
					glyphCount = 0;
					result = UniscribeNativeMethods.ScriptShape(hdc, ref scriptCache, run, run.Length, maxGlyphs, ref items[itemIndex].rff, ref runGlyphs[0], ref clusters[0], ref visAttrs[0], ref glyphCount);
					// For this result code, the low ten bits of the item's rfg field are cleared
					// and the shape is tried again.
					if (result == 2147746304u)
					{
						items[itemIndex].rff.rfg = (ushort)(items[itemIndex].rff.rfg & 0xFC00u);
					}
					else if (result != 0u && (result != 2147942414u || tries >= maxTries))
					{
						glyphs = null;
						return false;
					}
					tries++;
				}
				while (result != 0u);
				AppendGlyphs(arrayList, runGlyphs, glyphCount);
			}
		}
		finally
		{
			GdiNative.SelectObject(hdc, oldFont);
			graphics.ReleaseHdc(hdc);
			graphics.Dispose();
			GdiNative.DeleteObject(hFont);
		}
		glyphs = (ushort[])(arrayList.ToArray(typeof(ushort)));
		return true;
	}

	/// <summary>
	/// Fills both order maps from the levels through ScriptLayout. Null levels, a length different
	/// from count, a count of zero, or a non-zero native result all return false with both maps
	/// null.
	/// </summary>
	private static bool TryLayout(byte[] levels, int count, out int[] visualToLogical, out int[] logicalToVisual)
	{
		if (levels != null)
		{
			if (levels.Length == count)
			{
				if (count > 0)
				{
					visualToLogical = new int[count];
					logicalToVisual = new int[count];
					uint num = UniscribeNativeMethods.ScriptLayout(count, ref levels[0], ref visualToLogical[0], ref logicalToVisual[0]);
					if (num != 0u)
					{
						visualToLogical = null;
						logicalToVisual = null;
						return false;
					}
					return true;
				}
				visualToLogical = null;
				logicalToVisual = null;
				return false;
			}
			visualToLogical = null;
			logicalToVisual = null;
			return false;
		}
		visualToLogical = null;
		logicalToVisual = null;
		return false;
	}

	/// <summary>
	/// Appends the first count glyphs. If the list or array is null, or the array is shorter than
	/// count, it does nothing.
	/// </summary>
	private static void AppendGlyphs(ArrayList list, ushort[] glyphs, int count)
	{
		if (list == null || glyphs == null || glyphs.Length < count)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			list.Add((object) glyphs[i]);
		}
	}

	/// <summary>
	/// Returns one level byte per item, taken from a bit field of each item's rfd; it returns null
	/// when items is null or shorter than count.
	/// </summary>
	private static byte[] GetBidiLevels(UniscribeNativeMethods.ScriptItem[] items, int count)
	{
		if (items != null)
		{
			if (items.Length >= count)
			{
				var array = new byte[count];
				for (int i = 0; i < count; i++)
				{
					UniscribeNativeMethods.ScriptState state = items[i].rff.rfh;
					int num2 = UniscribeNativeMethods.ExtractBitField(state.rfd, 0, 5);
					array[i] = (byte)num2;
				}
				return array;
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Each glyph id becomes one char of the string unchanged, so glyphs {36, 72} give a two-char
	/// string, which then goes through PdfString.lhz and is turned back into a string. font.bly
	/// receives the glyph ids before encoding.
	/// </summary>
	private static string EncodeGlyphs(PdfTrueTypeFont font, ushort[] glyphs)
	{
		if (font != null)
		{
			if (glyphs != null)
			{
				string result;
				var array = new char[glyphs.Length];
				for (int i = 0; i < glyphs.Length; i++)
				{
					array[i] = (char)glyphs[i];
				}
				font.bly(glyphs);
				result = new string(array);
				byte[] Bytes = PdfString.lhz(result, false);
				result = PdfString.__n4e07408562bedb8b60ce05c1(Bytes);
				return result;
			}
			throw new ArgumentNullException(PdfNamedAction.b("",7));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",7));
	}

	/// <summary>
	/// Maps the text through the font's TrueTypeFontReader.DecodeName, after handing it to
	/// font.bly, then converts it through PdfString.lhz the same way EncodeGlyphs does.
	/// </summary>
	private static string EncodeText(PdfTrueTypeFont font, string text)
	{
		if (font != null)
		{
			if (text != null)
			{
				string result = text;
				FontGlyphSource obj = font.InternalFont as FontGlyphSource;
				TrueTypeFontReader reader = obj.rkj();
				font.bly(result);
				result = reader.DecodeName(result);
				byte[] Bytes = PdfString.lhz(result, false);
				result = PdfString.__n4e07408562bedb8b60ce05c1(Bytes);
				return result;
			}
			throw new ArgumentNullException(PdfNamedAction.b("",18));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",18));
	}

	/// <summary>
	/// Shapes the text, maps each glyph id back to a character through the font's glyph table, then
	/// splits the result on whitespace. It returns null when shaping fails or produces no glyphs.
	/// </summary>
	private static string[] SplitGlyphText(string text, PdfTrueTypeFont font, bool rightToLeft, bool split)
	{
		string[] result = null;
		if (text != null)
		{
			if (font != null)
			{
				ushort[] glyphs;
				bool flag = TryShapeText(text, font, rightToLeft, out glyphs);
				if (!flag || glyphs == null || glyphs.Length <= 0)
				{
					return result;
				}
				TrueTypeFontReader reader = (font.InternalFont as FontGlyphSource).rkj();
				var array = new char[glyphs.Length];
				for (int num = 0; num < glyphs.Length; num++)
				{
					int glyphIndex = glyphs[num];
					GlyphInfo glyph = reader.FindGlyphByIndex(glyphIndex);
					char ch = '\0';
					// A glyph for which acgl() is true leaves '\0' in its slot.
					if (!glyph.acgl())
					{
						ch = (char) glyph.acgk;
						array[num] = ch;
					}
				}
				string @string = new string(array);
				result = @string.Split();
				return result;
			}
			throw new ArgumentNullException(PdfNamedAction.b("",13));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",13));
	}

	/// <summary>
	/// Builds the visual order for a right-to-left paragraph by filling the output from the last
	/// slot toward the first. Right-to-left characters are written one by one going leftward, while
	/// left-to-right and number characters are gathered by InsertChar into a pending run that keeps
	/// its logical order. For example, "XYab", with X and Y right-to-left, becomes "abYX".
	/// </summary>
	private static string ReorderRightToLeft(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",6));
		}
		char[] reversedString = text.ToCharArray();
		bool isRightToLeft = true;
		bool nextIsRightToLeft = true;
		ushort[] array = new ushort[text.Length];
		KernelNativeMethods.GetStringTypeExW(2048u, StringInfoType.CT_TYPE2, text, text.Length, array);
		// position is the next free slot counting down from the end; pending counts the characters
		// in the current left-to-right run sitting at and to the left of position.
		int position = array.Length - 1;
		int pending = 0;
		if (!ContainsRightToLeft(array))
		{
			return new string(reversedString);
		}
		for (int i = 0; i < array.Length; i++)
		{
			char ch = text[i];
			ushort type = array[i];
			if (IsLeftToRight(type))
			{
				// Appends to the pending run without moving position, so "ab" arriving at slot 9
				// ends as slots 8..9 = "ab".
				InsertChar(reversedString, ch, true, ref position, ref pending);
				isRightToLeft = false;
			}
			else if (IsRightToLeftOrArabicNumber(type))
			{
				PlaceChar(reversedString, ch, true, ref position, ref pending);
				isRightToLeft = true;
			}
			else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && IsPreviousEuropeanNumber(array, i) && isRightToLeft))
			{
				InsertChar(reversedString, ch, true, ref position, ref pending);
			}
			else if (IsParenthesis(ch))
			{
				// Parentheses are mirrored because the order flips; they are placed the same way
				// as right-to-left characters.
				PlaceMirroredParen(reversedString, ch, ref position, ref pending);
			}
			else
			{
				// A neutral character looks ahead to the nearest character with a direction. It is
				// treated as right-to-left if that character is right-to-left, or if the last
				// character with a direction before it was right-to-left.
				for (int j = i; j < array.Length; j++)
				{
					if (IsLeftToRight(array[j]) || (!isRightToLeft && IsEuropeanNumber(array[j])))
					{
						nextIsRightToLeft = false;
						break;
					}
					if (IsRightToLeftOrArabicNumber(array[j]) || (isRightToLeft && IsEuropeanNumber(array[j])))
					{
						nextIsRightToLeft = true;
						break;
					}
				}
				if (isRightToLeft || nextIsRightToLeft)
				{
					PlaceChar(reversedString, ch, true, ref position, ref pending);
				}
				else
				{
					InsertChar(reversedString, ch, true, ref position, ref pending);
				}
			}
		}
		return new string(reversedString);
	}

	/// <summary>
	/// Mirror of ReorderRightToLeft for a left-to-right paragraph. The output fills from slot 0
	/// upward, and each right-to-left character is inserted at position, which pushes earlier ones
	/// right and so reverses the run. For example, "abXY" becomes "abYX".
	/// </summary>
	private static string ReorderLeftToRight(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",15));
		}
		char[] reversedString = text.ToCharArray();
		bool isLeftToRight = true;
		bool nextIsLeftToRight = true;
		ushort[] array = new ushort[text.Length];
		KernelNativeMethods.GetStringTypeExW(2048u, StringInfoType.CT_TYPE2, text, text.Length, array);
		// position is the next free slot counting up from 0; pending counts the reversed
		// right-to-left characters at and after position.
		int position = 0;
		int pending = 0;
		if (!ContainsRightToLeft(array))
		{
			return new string(reversedString);
		}
		for (int i = 0; i < array.Length; i++)
		{
			char ch = text[i];
			ushort type = array[i];
			if (IsRightToLeftOrArabicNumber(type))
			{
				InsertChar(reversedString, ch, false, ref position, ref pending);
				isLeftToRight = false;
			}
			else if (IsLeftToRight(type))
			{
				PlaceChar(reversedString, ch, false, ref position, ref pending);
				isLeftToRight = true;
			}
			else if (IsEuropeanNumberOrSeparator(type) || (IsEuropeanTerminator(type) && IsNextEuropeanNumber(array, i)))
			{
				// Inside a right-to-left run, each digit is inserted and then position steps past
				// it, so digits keep their logical order ahead of the reversed run: "X12" becomes
				// "12X".
				if (!isLeftToRight)
				{
					InsertChar(reversedString, ch, false, ref position, ref pending);
					position++;
					pending--;
					isLeftToRight = false;
				}
				else
				{
					PlaceChar(reversedString, ch, false, ref position, ref pending);
					isLeftToRight = true;
				}
			}
			else if (IsWhitespace(type) && IsPreviousEuropeanNumber(array, i) && !isLeftToRight)
			{
				// Steps position back, and pending up, once for each European-number type found
				// just before the slot at pending + position, so the whitespace is inserted ahead
				// of those slots.
				int index = pending + position;
				while (IsEuropeanNumber(array[index - 1]))
				{
					pending++;
					position--;
					index--;
				}
				InsertChar(reversedString, ch, false, ref position, ref pending);
				isLeftToRight = false;
			}
			else
			{
				for (int j = i; j < array.Length; j++)
				{
					if (IsRightToLeft(array[j]) || (!isLeftToRight && IsEuropeanNumber(array[j])))
					{
						nextIsLeftToRight = false;
						break;
					}
					if (IsLeftToRight(array[j]) || (isLeftToRight && IsEuropeanNumber(array[j])))
					{
						nextIsLeftToRight = true;
						break;
					}
				}
				if (isLeftToRight || nextIsLeftToRight)
				{
					PlaceChar(reversedString, ch, false, ref position, ref pending);
				}
				else
				{
					InsertChar(reversedString, ch, false, ref position, ref pending);
				}
			}
		}
		return new string(reversedString);
	}

	/// <summary>
	/// True only when a next entry exists and its type is 3.
	/// </summary>
	private static bool IsNextEuropeanNumber(ushort[] types, int index)
	{
		if (types != null)
		{
			if (index < 0)
			{
				return false;
			}
			if (index + 1 <= types.Length - 1)
			{
				return types[index + 1] == 3;
			}
			return false;
		}
		throw new ArgumentNullException(PdfNamedAction.b("",12));
	}

	/// <summary>
	/// Needs an entry before index and compares that entry's type with 3.
	/// </summary>
	private static bool IsPreviousEuropeanNumber(ushort[] types, int index)
	{
		if (types == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",1));
		}
		if (index < 0)
		{
			return false;
		}
		if (index - 1 < 0)
		{
			return false;
		}
		if (index >= types.Length - 1)
		{
			return false;
		}
		return types[index - 1] == 3;
	}

	/// <summary>
	/// Jumps past the pending run in the fill direction, writes ch, steps one slot further and
	/// clears pending, closing that run.
	/// </summary>
	private static void PlaceChar(char[] chars, char ch, bool rightToLeft, ref int position, ref int pending)
	{
		if (chars == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",15));
		}
		position = (rightToLeft ? (position - pending) : (position + pending));
		pending = 0;
		chars[position] = ch;
		if (rightToLeft)
		{
			position = position - 1;
		}
		else
		{
			position = position + 1;
		}
	}

	/// <summary>
	/// Scans from the start. The first type-2 entry gives true, and the first type-6 entry ends the
	/// scan with false, as does an empty array.
	/// </summary>
	private static bool ContainsRightToLeft(ushort[] types)
	{
		int num;
		if (types == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",19));
		}
		bool result = false;
		num = 0;
		int length = types.Length;
		while (true)
		{
			if (num >= length)
			{
				break;
			}
			if (types[num] == 2)
			{
				result = true;
				break;
			}
			if (types[num] == 6)
			{
				break;
			}
			num++;
		}
		return result;
	}

	/// <summary>
	/// Writes ch at position without moving position and grows the pending run by one.
	/// </summary>
	private static void InsertChar(char[] chars, char ch, bool rightToLeft, ref int position, ref int pending)
	{
		if (chars == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",12));
		}
		int num;
		// Right-to-left fill: the pending characters each shift one slot left, so the run keeps
		// its logical order with the newest character at position.
		if (rightToLeft)
		{
			num = pending;
			while (true)
			{
				if (num <= 0)
				{
					break;
				}
				chars[position - num] = chars[position - num + 1];
				num--;
			}
		}
		else
		{
			// Left-to-right fill: the pending characters each shift one slot right, so the newest
			// character comes first and the run is reversed.
			num = pending;
			while (true)
			{
				if (num <= 0)
				{
					break;
				}
				chars[num + position] = chars[num + position - 1];
				num--;
			}
		}
		chars[position] = ch;
		pending = pending + 1;
	}

	/// <summary>
	/// Always fills in the right-to-left direction, jumping past the pending run, and writes the
	/// opposite parenthesis.
	/// </summary>
	private static void PlaceMirroredParen(char[] chars, char ch, ref int position, ref int pending)
	{
		if (chars == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("",0));
		}
		position = position - pending;
		pending = 0;
		chars[position] = ((ch == '(') ? ')' : '(');
		position = position - 1;
	}

	private static bool IsLeftToRight(ushort type)
	{
		bool result = false;
		if (type == 1)
		{
			result = true;
		}
		return result;
	}

	private static bool IsRightToLeftOrArabicNumber(ushort type)
	{
		bool result = false;
		if (type == 2)
		{
			return true;
		}
		if (type == 6)
		{
			result = true;
		}
		return result;
	}

	private static bool IsRightToLeft(ushort type)
	{
		bool result = false;
		if (type == 2)
		{
			result = true;
		}
		return result;
	}

	private static bool IsEuropeanNumberOrSeparator(ushort type)
	{
		bool result = false;
		if (type == 3)
		{
			return true;
		}
		if (type == 4)
		{
			result = true;
		}
		return result;
	}

	private static bool IsEuropeanNumber(ushort type)
	{
		bool result = false;
		if (type == 3)
		{
			result = true;
		}
		return result;
	}

	private static bool IsEuropeanTerminator(ushort type)
	{
		bool result = false;
		if (type == 5)
		{
			result = true;
		}
		return result;
	}

	private static bool IsWhitespace(ushort type)
	{
		bool result = false;
		if (type == 10)
		{
			result = true;
		}
		return result;
	}

	private static bool IsParenthesis(char ch)
	{
		bool result = false;
		if (ch == '(')
		{
			return true;
		}
		if (ch == ')')
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Fallback when glyph shaping is unavailable: it reorders the text and splits it on
	/// whitespace, leaving the runs unencoded; split is not consulted.
	/// </summary>
	private static string[] SplitReordered(string text, PdfTrueTypeFont font, bool rightToLeft, bool split)
	{
		if (text != null)
		{
			if (font != null)
			{
				string reordered = ReorderText(text, rightToLeft);
				return reordered.Split((char[])null);
			}
			throw new ArgumentNullException(PdfNamedAction.b("",5));
		}
		throw new ArgumentNullException(PdfNamedAction.b("",5));
	}

	/// <summary>
	/// Creates the shared measuring bitmap once, before any shaping call can lock on it.
	/// </summary>
	static GlyphTextShaper()
	{
		measureBitmap = new Bitmap(1, 1);
	}
}
