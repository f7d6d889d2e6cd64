/*
 * Converts between a ProgID string, the OleObjectType enumeration and a class-id Guid.
 * GetOleObjectType classifies a ProgID by testing prefixes in a fixed order. GetOleProgId goes the
 * other way and can return either of two ids for most types. GetOleClassId parses a Guid string
 * chosen by type. Every comparison and result string comes from BookmarkStart.b, and each method
 * passes its own key; the methods are static, share no state and need no call order.
 */
using System;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// Holds only static lookups, and each call invokes BookmarkStart.b again for every string it
/// needs.
/// </summary>
internal class OleObjectTypeMapper
{
	/// <summary>
	/// Tests progId against prefixes from top to bottom and returns the type of the first match, or
	/// Undefined when none matches. Because the first match wins, a prefix that begins a later
	/// prefix shadows the later branch, so reordering branches can change results.
	/// StartsWith(string) compares using the current culture, and a null progId throws
	/// NullReferenceException on the first test. No branch yields MIDISequence or OpenDocumentText,
	/// though the other two methods handle both.
	/// </summary>
	internal static OleObjectType GetOleObjectType(string progId)
	{
		// The same key goes to every BookmarkStart.b call in this method.
		int key = 8;
		// Most types accept two alternative prefixes joined by ||, and evaluation stops at the
		// first that matches, so the second string is built only when the first fails.
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.AdobeAcrobatDocument;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.Package;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.BitmapImage;
		}
		// MediaClip is recognised here, yet GetOleClassId has no case for it and gives it a random
		// Guid.
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.MediaClip;
		}
		// Equation accepts three prefixes, as does WordDocument further down.
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.Equation;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.GraphChart;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.Excel_97_2003_Worksheet;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.ExcelBinaryWorksheet;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.ExcelChart;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.ExcelMacroWorksheet;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.ExcelWorksheet;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.PowerPoint_97_2003_Presentation;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.PowerPoint_97_2003_Slide;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.PowerPointMacroPresentation;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.PowerPointMacroSlide;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.PowerPointPresentation;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.PowerPointSlide;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.Word_97_2003_Document;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.WordDocument;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.WordMacroDocument;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.VisioDrawing;
		}
		// VisioDrawing_2013 is tested only after both VisioDrawing prefixes have failed.
		if (progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.VisioDrawing_2013;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.OpenDocumentPresentation;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.OpenDocumentSpreadsheet;
		}
		// OpenOfficeSpreadsheet and OpenOfficeText are checked before the 1_1 variants below, so a
		// ProgID that matches both an unversioned and a 1_1 prefix gets the unversioned type.
		if (progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.OpenOfficeSpreadsheet;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.OpenOfficeText;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.OpenOfficeSpreadsheet1_1;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.OpenOfficeText_1_1;
		}
		// VideoClip and WaveSound are recognised here but, like MediaClip, have no class-id case
		// in GetOleClassId.
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.VideoClip;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.WaveSound;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)) || progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.WordPadDocument;
		}
		if (progId.StartsWith(BookmarkStart.b("", key)))
		{
			return OleObjectType.WordPicture;
		}
		// Fallback when every prefix test above has failed.
		return OleObjectType.Undefined;
	}

	/// <summary>
	/// Picks a ProgID string for a type. When useAlternateId is true the first operand of each
	/// conditional is used, otherwise the second. BitmapImage, MIDISequence, Package, the four
	/// OpenOffice types, VisioDrawing_2013 and WordPicture have a single id and ignore the flag.
	/// </summary>
	internal static string GetOleProgId(OleObjectType type, bool useAlternateId)
	{
		// Stays string.Empty for Undefined, OpenDocumentText and any value without a case, so
		// callers get an empty string rather than null for these.
		string result = string.Empty;
		// The same key goes to every BookmarkStart.b call in this method.
		int key = 2;
		switch (type)
		{
		case OleObjectType.AdobeAcrobatDocument:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.BitmapImage:
			result = BookmarkStart.b("", key);
			break;
		case OleObjectType.MediaClip:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.Equation:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.GraphChart:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.Excel_97_2003_Worksheet:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.ExcelBinaryWorksheet:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.ExcelChart:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.ExcelMacroWorksheet:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.ExcelWorksheet:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPoint_97_2003_Presentation:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPoint_97_2003_Slide:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPointMacroPresentation:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPointMacroSlide:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPointPresentation:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPointSlide:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.Word_97_2003_Document:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.WordDocument:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.WordMacroDocument:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.VisioDrawing:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.MIDISequence:
			result = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenDocumentPresentation:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenDocumentSpreadsheet:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		// This case assigns nothing, so OpenDocumentText returns string.Empty just like an
		// unlisted type.
		case OleObjectType.OpenDocumentText:
			break;
		case OleObjectType.OpenOfficeSpreadsheet1_1:
			result = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenOfficeText_1_1:
			result = BookmarkStart.b("", key);
			break;
		case OleObjectType.Package:
			result = BookmarkStart.b("", key);
			break;
		case OleObjectType.VideoClip:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.WaveSound:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.WordPadDocument:
			result = useAlternateId ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenOfficeSpreadsheet:
			result = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenOfficeText:
			result = BookmarkStart.b("", key);
			break;
		case OleObjectType.VisioDrawing_2013:
			result = BookmarkStart.b("", key);
			break;
		case OleObjectType.WordPicture:
			result = BookmarkStart.b("", key);
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns the class id for a type by parsing a GUID string chosen in the switch. Types without
	/// a case (MediaClip, VideoClip, WaveSound, OpenDocumentText and Undefined) keep the
	/// Guid.NewGuid() default. As a result, they get a fresh random value on every call, and two
	/// calls for the same type will almost surely differ.
	/// </summary>
	internal static Guid GetOleClassId(OleObjectType type)
	{
		// Random default, overwritten only when the switch below sets text.
		Guid result = Guid.NewGuid();
		// Null marks that no case matched; the check after the switch relies on it.
		string text = null;
		// The same key goes to every BookmarkStart.b call in this method.
		int key = 10;
		switch (type)
		{
		case OleObjectType.AdobeAcrobatDocument:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.BitmapImage:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.Equation:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.GraphChart:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.Excel_97_2003_Worksheet:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.ExcelBinaryWorksheet:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.ExcelChart:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.ExcelMacroWorksheet:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.ExcelWorksheet:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPoint_97_2003_Presentation:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPoint_97_2003_Slide:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPointMacroPresentation:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPointMacroSlide:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPointPresentation:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.PowerPointSlide:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.Word_97_2003_Document:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.WordDocument:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.WordMacroDocument:
			text = BookmarkStart.b("", key);
			break;
		// Both Visio types share one case label and therefore one class id, whereas GetOleProgId
		// gives them separate ids.
		case OleObjectType.VisioDrawing:
		case OleObjectType.VisioDrawing_2013:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.MIDISequence:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenDocumentPresentation:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenDocumentSpreadsheet:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenOfficeSpreadsheet1_1:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenOfficeText_1_1:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.Package:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.WordPadDocument:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenOfficeSpreadsheet:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.OpenOfficeText:
			text = BookmarkStart.b("", key);
			break;
		case OleObjectType.WordPicture:
			text = BookmarkStart.b("", key);
			break;
		}
		// The Guid(string) constructor throws FormatException if text is not in a recognised GUID
		// layout, so a malformed entry in the switch surfaces here as an exception rather than as
		// a random id.
		if (text != null)
		{
			result = new Guid(text);
		}
		return result;
	}
}
