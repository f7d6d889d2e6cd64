// Written from its callers: members the RTF reader's pieces name under other names than the built ones (joins), and small helpers ported from the reader's 055 rendering.
// The picture interface the reader names (ApplyLayout) stands in no folder; its one built implementer is DocPicture.
global using IPicture = WelriTec.Fields.DocPicture;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;
using WelriTec;

internal partial class RtfDocumentReader
{
	// The destination being read (.4 ProcessToken/CanContinue/PushParagraphState; 055 .4 GetTableType).
	private ShapeKind ReadNextToken() { return wgv(); }

	// The next token, read ahead and left pending in the lexer (.17 DecodeHex: the second byte of a \'hh pair).
	private string PeekNextToken() { return tokenizer.ReadPendingText(); }

	// The same look-ahead where the paragraph end tests the next keyword (.16 CopyParagraphProperties; the reader's
	// RtfReader rendering calls one member, ReadImageTypeName, at both places).
	private string GetLastKeyword() { return PeekNextToken(); }

	/// <summary>
	/// The attributes of the group being read: the dictionary PushParagraphState (.4) pushes for each group; an empty
	/// one outside any group (as 055 RtfDocumentReader.GetCurrentProperties). The pieces name it GetPropertyTable,
	/// whb, GetListProperties and GetGroupValues.
	/// </summary>
	private Dictionary<string, object> GetPropertyTable()
	{
		if (attributeStack.Count > 0)
		{
			return attributeStack.Peek();
		}
		return new Dictionary<string, object>();
	}

	private Dictionary<string, object> whb() { return GetPropertyTable(); }
	private Dictionary<string, object> GetListProperties() { return GetPropertyTable(); }
	private Dictionary<string, object> GetGroupValues() { return GetPropertyTable(); }

	private void SetCurrentTable(Table table) { currentTable = table; }

	private WelriTec.Section GetSection() { return GetCurrentSection(); }

	// The column of the section being read (a section break clears it; 054 .23 keeps it as column).
	private WelriTec.Column column;
	private void SetColumn(WelriTec.Column value) { column = value; }

	// The tab stop being read (\tx ...): a paragraph start sets a new one (054 .23 SetParagraphStyle).
	private DefaultParagraphFormat tabStop;
	private void SetDefaultParagraphFormat(DefaultParagraphFormat value) { tabStop = value; }

	/// <summary>A field code without its field name (.7 wia; 055 RtfDocumentReader.RemoveText).</summary>
	private string wia(string text, string value)
	{
		return text.Replace(value, string.Empty).Trim();
	}

	/// <summary>
	/// A path from a field code: its backslash-separated parts trimmed of spaces, empty parts dropped, joined by the
	/// separator (.7 whz, .9 UnescapePath; 055 RtfDocumentReader.FormatPlain).
	/// </summary>
	private string UnescapePath(string text)
	{
		text = text.Trim();
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		StringBuilder builder = new StringBuilder();
		string[] parts = text.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
		int count = parts.Length;
		for (int index = 0; index < count; index++)
		{
			builder.Append(parts[index].Trim(new char[] { ' ' }));
			if (count > 1 && index < count - 1)
			{
				builder.Append(BookmarkStart.b("", 0));
			}
		}
		return builder.ToString();
	}

	private string whz(string text) { return UnescapePath(text); }

	/// <summary>The switches of a field code: the code from its first switch on (055 RtfDocumentReader.GetFormattingString).</summary>
	private string GetFormattingString(string code)
	{
		string result = string.Empty;
		int index = code.IndexOf(BookmarkStart.b("", 9));
		if (index > -1)
		{
			result = code.Substring(index);
		}
		return result;
	}

	/// <summary>
	/// A fresh character state in the document's default font (.13 EnterListLevel: a list level starts from it; the
	/// importer rendering's CreateProperties).
	/// </summary>
	private BreakFormatSource wgs()
	{
		BreakFormatSource format = new BreakFormatSource();
		if (lastFont != null)
		{
			format.wiz = lastFont.wnq();
		}
		return format;
	}

	/// <summary>The pixel format of a \wbitmap picture by its bits per pixel (055 RtfDocumentReader.GetPixelFormat).</summary>
	private PixelFormat GetPixelFormat(int bitsPerPixel)
	{
		if (bitsPerPixel == 4)
		{
			return PixelFormat.Format4bppIndexed;
		}
		if (bitsPerPixel == 8)
		{
			return PixelFormat.Format8bppIndexed;
		}
		if (bitsPerPixel == 24)
		{
			return PixelFormat.Format24bppRgb;
		}
		return PixelFormat.Format1bppIndexed;
	}

	// The language names of the \fN|name font-table form and their locale ids (the reader's importer rendering,
	// RtfImporter.23 LocaleNames/LocaleIds; the names are hidden strings there).
	private static readonly string[] LocaleNames = new string[]
	{
		"", "", "", "", "", "", "", "",
		"", "", "", "", "", "", "", "",
		"", "", "", "", "", "", "", "",
		"", "", "", "", "", "", "", ""
	};

	private static readonly short[] LocaleIds = new short[]
	{
		1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032,
		1033, 1034, 1035, 1036, 1037, 1038, 1039, 1040,
		1041, 1042, 1043, 1044, 1045, 1046, 1047, 1048,
		1049, 1050, 1051, 1052, 1053, 1054, 1055, 1056
	};

	/// <summary>The locale id of a language name; 1033 when the name is unknown (.22 ApplyCharacterFormat).</summary>
	private short wgn(string localeName)
	{
		if (localeName != null)
		{
			for (int i = 0; i < LocaleNames.Length; i++)
			{
				if (LocaleNames[i] == localeName)
				{
					return LocaleIds[i];
				}
			}
		}
		return 1033;
	}

	/// <summary>
	/// The picture put in place of an INCLUDEPICTURE file that cannot be found: the library's own image resource, as
	/// the reader's other field builder (.7) loads it inline. The resource name is a hidden string.
	/// </summary>
	private System.Drawing.Image GetMissingImage()
	{
		System.IO.Stream resource = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(BookmarkStart.b("", 11));
		return System.Drawing.Image.FromStream(resource);
	}
}
