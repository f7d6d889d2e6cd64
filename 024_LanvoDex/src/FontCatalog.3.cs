/*
 * Builds a table from font full names to file paths by checking a four-character tag at the start
 * of each file, and loads single fonts from a path by name, by index or directly. On the instance
 * side it copies the current render font into LastFontFace and registers it under PendingEntry's
 * key and value in a font cache. CreateSystemFont also serializes that font into bytes and adds
 * them to the GDI+ private font collection. MeasureTextWidth measures strings in points with GDI+.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;

internal partial class FontCatalog
{
	/// <summary>
	/// Reads the file's tag and picks a path: a match on the digit string built below loads one
	/// font from the stream, and a match on the lower-cased tag hands the same stream to
	/// ScanFontDirectory.
	/// </summary>
	private static void RegisterFontName(Hashtable fontNames, string filePath)
	{
		StringSource source = new StringSource(filePath);
		using (BinaryStream stream = new BinaryStream(source))
		{
			// Reads the first four characters as the tag; an empty result returns without adding
			// anything to fontNames.
			string text = stream.iwt(4, LanvoDex.Actions.PdfNamedAction.b(null, 8));
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			string text2 = string.Empty;
			int num = 0;
			// Appends each character's numeric code in decimal with no separator, so characters
			// with codes 1 and 0 give "10".
			while (num < text.Length)
			{
				text2 += (int)text[num];
				num++;
			}
			if (text2 == LanvoDex.Actions.PdfNamedAction.b(null, 8))
			{
				// Builds one font from the same source and the stream that has already been read
				// past the tag.
				FontProgram3 font = FontServiceLocator.amxq().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(new FieldDescriptor(FontFactory4.ogw(), source), stream);
				// Hashtable.Add throws on a duplicate key, so this guard keeps the first path that
				// registered a name.
				if (!fontNames.ContainsKey(font.GetFullName()))
				{
					fontNames.Add(font.GetFullName(), filePath);
				}
			}
			else if (text.ToLower() == LanvoDex.Actions.PdfNamedAction.b(null, 8))
			{
				ScanFontDirectory(fontNames, source, stream, filePath);
			}
		}
	}

	/// <summary>
	/// Takes only the directory path, with its own tag argument; any other tag adds nothing to
	/// fontNames.
	/// </summary>
	private static void ScanFontNames(Hashtable fontNames, string filePath)
	{
		StringSource source = new StringSource(filePath);
		using (BinaryStream stream = new BinaryStream(source))
		{
			string text = stream.iwt(4, LanvoDex.Actions.PdfNamedAction.b(null, 4));
			if (text.ToLower() == LanvoDex.Actions.PdfNamedAction.b(null, 4))
			{
				ScanFontDirectory(fontNames, source, stream, filePath);
			}
		}
	}

	/// <summary>
	/// Enumerates every entry of a TrueTypeFontDirectory built over the caller's open stream and
	/// records each font's full name against filePath. The caller's using block disposes the
	/// stream.
	/// </summary>
	private static void ScanFontDirectory(Hashtable fontNames, StringSource source, BinaryStream stream, string filePath)
	{
		IChildProvider provider = new TrueTypeFontDirectory(source, stream);
		FieldDescriptor[] array = provider.__n5feceb66ffc86f38d952786c();
		int num = 0;
		while (num < array.Length)
		{
			EmbeddedFont font = (EmbeddedFont)FontServiceLocator.amxq().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(array[num]);
			if (!fontNames.ContainsKey(font.GetFullName()))
			{
				fontNames.Add(font.GetFullName(), filePath);
			}
			num++;
		}
	}

	/// <summary>
	/// Checks every entry's PrimaryText against fontName without stopping, so the last match wins.
	/// When nothing matches, it falls back to the first entry.
	/// </summary>
	public static FontProgram3 LoadFont(string filePath, string fontName)
	{
		IChildProvider provider = new TrueTypeFontDirectory(new StringSource(filePath));
		EmbeddedFont result = null;
		FieldDescriptor[] array = provider.__n5feceb66ffc86f38d952786c();
		int num = 0;
		while (num < array.Length)
		{
			FieldDescriptor descriptor = array[num];
			if (descriptor.PrimaryText() == fontName)
			{
				result = (EmbeddedFont)FontServiceLocator.amxq().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(descriptor);
			}
			num++;
		}
		if (result == null)
		{
			result = (EmbeddedFont)FontServiceLocator.amxq().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(provider.__n5feceb66ffc86f38d952786c()[0]);
		}
		return result;
	}

	/// <summary>
	/// Indexes the descriptor array directly, so an index outside its bounds throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static FontProgram3 LoadFontAt(string filePath, int index)
	{
		IChildProvider provider = new TrueTypeFontDirectory(new StringSource(filePath));
		EmbeddedFont result = null;
		FieldDescriptor key = provider.__n5feceb66ffc86f38d952786c()[index];
		result = (EmbeddedFont)FontServiceLocator.amxq().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(key);
		return result;
	}

	/// <summary>
	/// Parses the file through ContentStreamParser2 instead of the service locator. The cast throws
	/// InvalidCastException if the parser returns another font type.
	/// </summary>
	public static FontProgram3 LoadFontFromFile(string filePath)
	{
		ContentStreamParser2 parser = new ContentStreamParser2();
		ChildElement2 element = new ChildElement2(new StringSource(filePath));
		FieldDescriptor key = new FieldDescriptor(FontFactory4.ogw(), element);
		return (EmbeddedFont)parser.__n5feceb66ffc86f38d952786c(key);
	}

	/// <summary>
	/// Builds and registers a memory font only while privateFonts has no families. After that, each
	/// call just makes a Font of the requested size. Returns null when no render font is available.
	/// </summary>
	private Font CreateSystemFont(float size)
	{
		byte[] array = null;
		if (privateFonts.Families.Length == 0)
		{
			CharMap = CurrentFont.GetRenderTTFont();
			if (CharMap == null)
			{
				return null;
			}
			// Builds LastFontFace only once. It copies the font file, the three optional info
			// tables present on CharMap and six asxi values, then three metric values.
			if (LastFontFace == null)
			{
				LastFontFace = new EmbeddedFont();
				if (CharMap is EmbeddedFont)
				{
					EmbeddedFont font = CharMap as EmbeddedFont;
					LastFontFace.SetFontFile(font.GetFontFile().asxg().iwe());
					if (font.GetFontFile().asxr() != null)
					{
						LastFontFace.GetFontFile().asxe(new FontRenderInfo(LastFontFace.GetFontFile()));
						font.GetFontFile().asxr().iwg(out var data, out _, out _);
						LastFontFace.GetFontFile().asxr().aonb = data;
					}
					if (font.GetFontFile().asxt() != null)
					{
						LastFontFace.GetFontFile().asxe(new FontNameInfo(LastFontFace.GetFontFile()));
						font.GetFontFile().asxt().iwg(out var data, out _, out _);
						LastFontFace.GetFontFile().asxt().aeuc = data;
					}
					if (font.GetFontFile().asxs() != null)
					{
						LastFontFace.GetFontFile().asxe(new FontMetricsInfo(LastFontFace.GetFontFile()));
						font.GetFontFile().asxs().iwg(out var data, out _, out _);
						LastFontFace.GetFontFile().asxs().ahcc = data;
					}
					if (font.GetFontFile().asxi() != null)
					{
						LastFontFace.GetFontFile().asxi().amug(font.GetFontFile().asxi().amtw());
						LastFontFace.GetFontFile().asxi().amtv(font.GetFontFile().asxi().amuh());
						LastFontFace.GetFontFile().asxi().amuh(font.GetFontFile().asxi().amud());
						LastFontFace.GetFontFile().asxi().amud(font.GetFontFile().asxi().amuc());
						LastFontFace.GetFontFile().asxi().amub(font.GetFontFile().asxi().amui());
						LastFontFace.GetFontFile().asxi().amuf(font.GetFontFile().asxi().amue());
					}
				}
				LastFontFace.GetFontMetrics().__n4a44dc15364204a80fe80e90(CharMap.GetFontMetrics().__n3fdba35f04dc8c462986c992());
				LastFontFace.GetFontMetrics().__n4fc82b26aecb47d2868c4efb(CharMap.GetFontMetrics().__nb17ef6d19c7a5b1ee83b907c());
				LastFontFace.GetFontMetrics().__n4a44dc15364204a80fe80e90(CharMap.GetFontMetrics().__n8527a891e224136950ff32ca());
				LastFontFace.SetFullName(PendingEntry.Value);
				array = SerializeFont(array);
			}
			// When LastFontFace already existed, the block above was skipped and array is still
			// null. Either way, exactly one SerializeFont result reaches RegisterMemoryFont.
			if (array == null)
			{
				array = SerializeFont(array);
			}
			RegisterMemoryFont(array);
			GetDocumentFontCache().RegisterFontAlias(PendingEntry.Key, PendingEntry.Value, LastFontFace);
		}
		// Uses the last family in privateFonts.Families, whether it was added just now or on an
		// earlier call.
		return new Font(privateFonts.Families[privateFonts.Families.Length - 1], size);
	}

	/// <summary>
	/// Does the same copy as CreateSystemFont, but serializes nothing. It recopies the metrics and
	/// name on every call and marks the face ready. With no cache supplied, it registers the alias
	/// through FontFactory3.xbv().
	/// </summary>
	internal void StoreFontInCache(FontCache cache)
	{
		if (CharMap == null)
		{
			CharMap = CurrentFont.GetRenderTTFont();
		}
		if (LastFontFace == null && CharMap != null)
		{
			LastFontFace = new EmbeddedFont();
			if (CharMap is EmbeddedFont)
			{
				EmbeddedFont font = CharMap as EmbeddedFont;
				LastFontFace.SetFontFile(font.GetFontFile().asxg().iwe());
				if (font.GetFontFile().asxr() != null)
				{
					LastFontFace.GetFontFile().asxe(new FontRenderInfo(LastFontFace.GetFontFile()));
					font.GetFontFile().asxr().iwg(out var data, out _, out _);
					LastFontFace.GetFontFile().asxr().aonb = data;
				}
				if (font.GetFontFile().asxt() != null)
				{
					LastFontFace.GetFontFile().asxe(new FontNameInfo(LastFontFace.GetFontFile()));
					font.GetFontFile().asxt().iwg(out var data, out _, out _);
					LastFontFace.GetFontFile().asxt().aeuc = data;
				}
				if (font.GetFontFile().asxs() != null)
				{
					LastFontFace.GetFontFile().asxe(new FontMetricsInfo(LastFontFace.GetFontFile()));
					font.GetFontFile().asxs().iwg(out var data, out _, out _);
					LastFontFace.GetFontFile().asxs().ahcc = data;
				}
				if (font.GetFontFile().asxi() != null)
				{
					LastFontFace.GetFontFile().asxi().amug(font.GetFontFile().asxi().amtw());
					LastFontFace.GetFontFile().asxi().amtv(font.GetFontFile().asxi().amuh());
					LastFontFace.GetFontFile().asxi().amuh(font.GetFontFile().asxi().amud());
					LastFontFace.GetFontFile().asxi().amud(font.GetFontFile().asxi().amuc());
					LastFontFace.GetFontFile().asxi().amub(font.GetFontFile().asxi().amui());
					LastFontFace.GetFontFile().asxi().amuf(font.GetFontFile().asxi().amue());
				}
			}
		}
		LastFontFace.GetFontMetrics().__n4a44dc15364204a80fe80e90(CharMap.GetFontMetrics().__n3fdba35f04dc8c462986c992());
		LastFontFace.GetFontMetrics().__n4fc82b26aecb47d2868c4efb(CharMap.GetFontMetrics().__nb17ef6d19c7a5b1ee83b907c());
		LastFontFace.GetFontMetrics().__n4a44dc15364204a80fe80e90(CharMap.GetFontMetrics().__n8527a891e224136950ff32ca());
		LastFontFace.SetFullName(PendingEntry.Value);
		LastFontFace.SetReady(true);
		if (cache != null)
		{
			cache.RegisterFontAlias(PendingEntry.Key, PendingEntry.Value, LastFontFace);
		}
		else
		{
			FontFactory3.xbv().__n5feceb66ffc86f38d952786c(PendingEntry.Key, PendingEntry.Value, LastFontFace);
		}
	}

	/// <summary>
	/// Copies the bytes into CoTaskMem so that PrivateFontCollection.AddMemoryFont can read them
	/// from an unmanaged pointer, then frees that block.
	/// </summary>
	private void RegisterMemoryFont(byte[] fontData)
	{
		IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(fontData.Length);
		System.Runtime.InteropServices.Marshal.Copy(fontData, 0, intPtr, fontData.Length);
		privateFonts.AddMemoryFont(intPtr, fontData.Length);
		System.Runtime.InteropServices.Marshal.FreeCoTaskMem(intPtr);
	}

	internal void Reset()
	{
	}

	/// <summary>
	/// Returns null unless both page and its Document are set.
	/// </summary>
	internal FontCache GetDocumentFontCache()
	{
		if (page != null && page.Document != null)
		{
			return page.Document.DocumentFontCache;
		}
		return null;
	}

	/// <summary>
	/// Asks the document cache for a Regular-style entry and reads its stream into a buffer sized
	/// to the stream's length. It parses the buffer as an EmbeddedFont and renames its family to
	/// PendingEntry.Value. It then writes the font through FontSubsetBuilder into memory and
	/// returns those bytes.
	/// </summary>
	private byte[] SerializeFont(byte[] fontData)
	{
		int num = 1;
		FontCache cache = GetDocumentFontCache();
		ContentElement content = cache.__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b(null, num), FontStyle.Regular, string.Empty).wyn();
		byte[] array = new byte[content.__n4e07408562bedb8b60ce05c1().Length];
		content.__n4e07408562bedb8b60ce05c1().Read(array, 0, array.Length);
		EmbeddedFont element = (EmbeddedFont)FontServiceLocator.amxq().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(FontFactory4.ogw(), new ByteArraySource(array));
		element.GetFontFile().asxh().SetFamilyName(PendingEntry.Value);
		using MemoryStream memoryStream = new MemoryStream();
		FontSubsetBuilder builder = FontSubsetBuilder.aeuf(element, memoryStream);
		builder.aeuf();
		fontData = memoryStream.ToArray();
		return fontData;
	}

	/// <summary>
	/// Measures with a 1×1 bitmap's Graphics set to points, so the width is in points regardless of
	/// screen resolution.
	/// </summary>
	internal float MeasureTextWidth(Font font, string text)
	{
		float num = 0f;
		using Bitmap bitmap = new Bitmap(1, 1);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.PageUnit = GraphicsUnit.Point;
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Near;
			// GenericTypographic drops GDI+'s default padding, and NoWrap keeps the text on one
			// line, so the width is the run's own extent.
			stringFormat.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
			// When the text contains this string, it measures the text without spaces and then
			// adds the gaps separately. For "a b c", Split gives three parts, so the result is
			// width("abc") plus two times the separately measured width.
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b(null, 9)) >= 0)
			{
				string[] value = text.Split(' ');
				string str = string.Join(string.Empty, value);
				float num2 = graphics.MeasureString(str, font, new PointF(0f, 0f), stringFormat).Width;
				// Replaces rather than adds flags. MeasureString ignores trailing spaces unless
				// MeasureTrailingSpaces is set.
				stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
				float num3 = graphics.MeasureString(LanvoDex.Actions.PdfNamedAction.b(null, 9), font, new PointF(0f, 0f), stringFormat).Width * (float)(value.Length - 1);
				num += num2 + num3;
			}
			else
			{
				float num4 = num;
				SizeF sizeF = graphics.MeasureString(text, font, new PointF(0f, 0f), stringFormat);
				num = num4 + sizeF.Width;
			}
		}
		return num;
	}
}
