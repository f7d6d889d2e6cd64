/*
 * Translates between an embedded object's programmatic identifier string, an OleObjectType value
 * and a class identifier. ParseOleObjectType maps a ProgID to a type by testing prefixes in a
 * fixed order. GetOleObjectProgId maps a type back to one of two strings, chosen by a flag.
 * GetOleObjectClassId turns a type into a Guid. The three methods are static, keep no state and
 * can be called in any order, and each obtains its strings from BookmarkStart.b on every call
 * rather than from stored constants.
 */
using WelriTec;
using WelriTec.Documents;
using System;

/// <summary>
/// Holds no fields, so every call depends only on its arguments and on what BookmarkStart.b
/// returns.
/// </summary>
internal class OleObjectMapper
{
	/// <summary>
	/// Returns the type of the first branch whose prefix progId starts with, or Undefined when none
	/// matches. Because matching uses StartsWith rather than equality, any text after a known
	/// prefix, such as a version number, is ignored and maps the same way. A null progId throws
	/// NullReferenceException at the first StartsWith call.
	/// </summary>
	internal static OleObjectType ParseOleObjectType(string progId)
	{
		// Stays Undefined when no branch below matches, which is the only way the method reports
		// an identifier it does not know.
		OleObjectType result = OleObjectType.Undefined;
		// Branches are tried from top to bottom and the first hit wins, so if one prefix is the
		// start of a later one, the later type can never be reached; keep longer, more specific
		// prefixes above shorter ones when adding entries. Several branches accept two or three
		// alternative prefixes joined by OR. The single-argument StartsWith compares using the
		// current culture, so results follow the thread's culture settings.
		if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.AdobeAcrobatDocument;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.Package;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.BitmapImage;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.MediaClip;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.Equation;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.GraphChart;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.Excel_97_2003_Worksheet;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.ExcelBinaryWorksheet;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.ExcelChart;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.ExcelMacroWorksheet;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.ExcelWorksheet;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.PowerPoint_97_2003_Presentation;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.PowerPoint_97_2003_Slide;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.PowerPointMacroPresentation;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.PowerPointMacroSlide;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.PowerPointPresentation;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.PowerPointSlide;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.Word_97_2003_Document;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.WordDocument;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.WordMacroDocument;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.VisioDrawing;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.VisioDrawing_2013;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.OpenDocumentPresentation;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.OpenDocumentSpreadsheet;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.OpenOfficeSpreadsheet;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.OpenOfficeText;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.OpenOfficeSpreadsheet1_1;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.OpenOfficeText_1_1;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.VideoClip;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.WaveSound;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)) || progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.WordPadDocument;
		}
		else if (progId.StartsWith(BookmarkStart.b("&$8", 19)))
		{
			result = OleObjectType.WordPicture;
		}
		// At most one assignment can have run, since the branches form a single else-if chain.
		return result;
	}

	/// <summary>
	/// Returns the ProgID string for type. For a case with two forms, useAlternateId true picks the
	/// first operand of the conditional and false picks the second. Cases that assign a single
	/// string ignore the flag, and any value without a case, Undefined included, leaves result at
	/// string.Empty.
	/// </summary>
	internal static string GetOleObjectProgId(OleObjectType type, bool useAlternateId)
	{
		// Default returned both for types that have no case and for a case that assigns nothing,
		// so callers test for an empty result to detect an unmapped type.
		string result = string.Empty;
		// Case order here differs from the branch order in ParseOleObjectType, but it has no
		// effect in a switch because each label is distinct and matched exactly.
		switch (type)
		{
		case OleObjectType.AdobeAcrobatDocument:
			result = useAlternateId ? BookmarkStart.b("\0032`\u0001g:\0010a?", 6) : BookmarkStart.b("\0037p\u0019d>\u0013e>\n.>\u0003i&\u001ci", 6);
			break;
		// BitmapImage, like MIDISequence, Package, WordPicture, VisioDrawing_2013 and the four
		// OpenOffice cases, has one identifier and returns it whatever useAlternateId holds.
		case OleObjectType.BitmapImage:
			result = BookmarkStart.b("\0033p/i-\u0002", 6);
			break;
		case OleObjectType.MediaClip:
			result = useAlternateId ? BookmarkStart.b("\0038\u0013d+\0103p3`!\u0011e5f7\r,", 6) : BookmarkStart.b("\002b~\u0017;p\u001dm", 6);
			break;
		case OleObjectType.Equation:
			result = useAlternateId ? BookmarkStart.b("\002`p\u0013/=\u0019b*", 6) : BookmarkStart.b("\0020%p'm#\0105h4", 6);
			break;
		case OleObjectType.GraphChart:
			result = useAlternateId ? BookmarkStart.b("\0037p\u0019d>\u0013e>\n.>\u0003i&\u001cu2\u0006c=\u0003/b\u0001b~\0032`\u0001g:\0018/>\u0002", 6) : BookmarkStart.b("\0031!\u001a+7\u0019`<", 6);
			break;
		case OleObjectType.Excel_97_2003_Worksheet:
			result = useAlternateId ? BookmarkStart.b("\0036p1g4g2h68", 6) : BookmarkStart.b("\0030d.i7\036b']&\u0002", 6);
			break;
		case OleObjectType.ExcelBinaryWorksheet:
			result = useAlternateId ? BookmarkStart.b("\0033p0gu1R\035\037/y%<\0328s\025&", 6) : BookmarkStart.b("\001v%a.p\"m$\0114/", 6);
			break;
		case OleObjectType.ExcelChart:
			result = useAlternateId ? BookmarkStart.b("\0037p\u0019d>\u0013e>\n81$\001 p\u001b", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.ExcelMacroWorksheet:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.ExcelWorksheet:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.PowerPoint_97_2003_Presentation:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.PowerPoint_97_2003_Slide:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.PowerPointMacroPresentation:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.PowerPointMacroSlide:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.PowerPointPresentation:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.PowerPointSlide:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.Word_97_2003_Document:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.WordDocument:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.WordMacroDocument:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.VisioDrawing:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.MIDISequence:
			result = BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.OpenDocumentPresentation:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.OpenDocumentSpreadsheet:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		// OpenDocumentText has a case but assigns nothing, so it returns string.Empty just as an
		// unlisted type does.
		case OleObjectType.OpenDocumentText:
			break;
		case OleObjectType.OpenOfficeSpreadsheet1_1:
			result = BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.OpenOfficeText_1_1:
			result = BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.Package:
			result = BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.VideoClip:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.WaveSound:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.WordPadDocument:
			result = useAlternateId ? BookmarkStart.b("\0030,-o", 6) : BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.OpenOfficeSpreadsheet:
			result = BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.OpenOfficeText:
			result = BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.VisioDrawing_2013:
			result = BookmarkStart.b("\0030,-o", 6);
			break;
		case OleObjectType.WordPicture:
			result = BookmarkStart.b("\0030,-o", 6);
			break;
		}
		return result;
	}

	/// <summary>
	/// Builds a Guid from the text chosen by type's case, using the Guid(string) constructor. Types
	/// without a case, including Undefined, MediaClip, OpenDocumentText, VideoClip and WaveSound,
	/// get a freshly generated random Guid instead. Two calls for such a type therefore return
	/// different values, and the result will not equal any earlier one.
	/// </summary>
	internal static Guid GetOleObjectClassId(OleObjectType type)
	{
		// Created up front as the fallback for unmapped types; it is replaced only when a case
		// sets text.
		Guid result = Guid.NewGuid();
		// Null means no case matched; any non-null string, from whichever case, is parsed below.
		string text = null;
		switch (type)
		{
		case OleObjectType.AdobeAcrobatDocument:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.BitmapImage:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.Equation:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.GraphChart:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.Excel_97_2003_Worksheet:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.ExcelBinaryWorksheet:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.ExcelChart:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.ExcelMacroWorksheet:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.ExcelWorksheet:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.PowerPoint_97_2003_Presentation:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.PowerPoint_97_2003_Slide:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.PowerPointMacroPresentation:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.PowerPointMacroSlide:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.PowerPointPresentation:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.PowerPointSlide:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.Word_97_2003_Document:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.WordDocument:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.WordMacroDocument:
			text = BookmarkStart.b("`9", 3);
			break;
		// Both Visio types fall through to one case, so they always receive the same class id.
		case OleObjectType.VisioDrawing:
		case OleObjectType.VisioDrawing_2013:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.MIDISequence:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.OpenDocumentPresentation:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.OpenDocumentSpreadsheet:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.OpenOfficeSpreadsheet1_1:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.OpenOfficeText_1_1:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.Package:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.WordPadDocument:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.OpenOfficeSpreadsheet:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.OpenOfficeText:
			text = BookmarkStart.b("`9", 3);
			break;
		case OleObjectType.WordPicture:
			text = BookmarkStart.b("`9", 3);
			break;
		}
		// Skipping the constructor for unmapped types keeps the random value; passing null to
		// Guid(string) would throw ArgumentNullException instead.
		if (text != null)
		{
			// Guid(string) accepts the standard layouts, such as 32 hex digits with or without
			// hyphens and braces, and throws FormatException if text fits none of them, so every
			// case string must be a well-formed GUID.
			result = new Guid(text);
		}
		return result;
	}
}
