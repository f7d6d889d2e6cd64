/*
 * Reads the placement of text boxes and pictures from XML. Each Read*Format method first checks
 * that the reader is on the expected element. It then takes an origin from an attribute and walks
 * the child elements, turning alignment text and numeric offsets into values on the target object.
 * The Parse* helpers convert strings to enums; three of them build a string-to-index table on
 * first use and keep it in LookupTables so later calls reuse it. Null or unknown text falls back
 * to a default such as Margin or None, while a non-numeric offset makes float.Parse throw.
 * HasMatchingAttribute is a separate check on the current element's attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec.Fields.Shapes;
using WelriTec.Collections;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Fields.OMath;
using WelriTec.Interfaces;
using WelriTec.Fields.Shapes.Charts;
using System.Globalization;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// Throws XmlException unless the reader is on the expected element, and returns at once for an
	/// empty element. The origin is assigned only when the attribute is present, so a missing
	/// attribute leaves the text box's existing HorizontalOrigin untouched.
	/// </summary>
	private void ReadHorizontalFormat(XmlReader A_0, TextBox A_1)
	{
		bool is_empty;
		string pos_h, pos_h_rel;
		float pos_h_offset;
		string name;

		if (A_0.LocalName != BookmarkStart.b("", 7))
		{
			throw new XmlException(BookmarkStart.b("", 7));
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		is_empty = false;
		pos_h_rel = A_0.GetAttribute(BookmarkStart.b("", 7));
		if (pos_h_rel != null)
		{
			A_1.Format.HorizontalOrigin = ParseHorizontalOrigin(pos_h_rel);
		}
		// Step off the start tag so the loop begins at the children.
		A_0.Read();
		SkipToElement(A_0);
		// The loop ends at the first EndElement node or at a node whose local name equals the
		// checked name, whichever comes first.
		while (A_0.NodeType != XmlNodeType.EndElement && A_0.LocalName != BookmarkStart.b("", 7))
		{
			is_empty = false;
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if ((name = A_0.LocalName) != null)
				{
					if (name == BookmarkStart.b("", 7))
					{
						// ReadString leaves the reader on this child's end tag, so the Read
						// further down moves past it.
						pos_h = A_0.ReadString();
						if (pos_h != null)
						{
							A_1.Format.HorizontalAlignment = ParseHorizontalAlignment(pos_h);
						}
					}
					else if (name == BookmarkStart.b("", 7))
					{
						pos_h_offset = float.MaxValue;
						// Empty or non-numeric text makes float.Parse throw FormatException.
						// InvariantCulture keeps '.' as the decimal point whatever the machine
						// culture is.
						pos_h_offset = float.Parse(A_0.ReadString(), CultureInfo.InvariantCulture);
						if (pos_h_offset != float.MaxValue)
						{
							// Example: 254000 / 12700 = 20. Math.Round uses banker's rounding, so
							// 19050 (1.5) gives 2 and 31750 (2.5) also gives 2.
							A_1.Format.HorizontalPosition = (int)Math.Round(pos_h_offset / 12700f);
						}
					}
				}
				if (!is_empty)
				{
					A_0.Read();
				}
			}
			else
			{
				// Any non-element node is stepped over one node at a time.
				A_0.Read();
			}
			SkipToElement(A_0);
		}
	}

	/// <summary>
	/// Follows the same walk as ReadHorizontalFormat, but for the vertical axis. VerticalOrigin is
	/// always assigned here: a missing attribute passes null, which ParseVerticalOrigin turns into
	/// Margin.
	/// </summary>
	private void ReadTextBoxVerticalFormat(XmlReader A_0, TextBox A_1)
	{
		bool is_empty;
		string pos_v, pos_v_rel;
		float pos_v_offset;
		string name;

		if (A_0.LocalName != BookmarkStart.b("", 5))
		{
			throw new XmlException(BookmarkStart.b("", 5));
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		is_empty = false;
		pos_v_rel = A_0.GetAttribute(BookmarkStart.b("", 5));
		A_1.Format.VerticalOrigin = ParseVerticalOrigin(pos_v_rel);
		A_0.Read();
		SkipToElement(A_0);
		while (A_0.NodeType != XmlNodeType.EndElement && A_0.LocalName != BookmarkStart.b("", 5))
		{
			is_empty = false;
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if ((name = A_0.LocalName) != null)
				{
					if (name == BookmarkStart.b("", 5))
					{
						pos_v = A_0.ReadString();
						if (pos_v != null)
						{
							A_1.Format.VerticalAlignment = ParseVerticalAlignment(pos_v);
						}
					}
					else if (name == BookmarkStart.b("", 5))
					{
						pos_v_offset = float.MaxValue;
						pos_v_offset = float.Parse(A_0.ReadString(), CultureInfo.InvariantCulture);
						if (pos_v_offset != float.MaxValue)
						{
							// Rounded to int as for the horizontal offset, e.g. 63500 / 12700 = 5.
							A_1.Format.VerticalPosition = (int)Math.Round(pos_v_offset / 12700f);
						}
					}
				}
				if (!is_empty)
				{
					A_0.Read();
				}
			}
			else
			{
				A_0.Read();
			}
			SkipToElement(A_0);
		}
	}

	/// <summary>
	/// Makes exact, case-sensitive comparisons against five names; null or any other text yields
	/// None.
	/// </summary>
	private WelriTec.ShapeHorizontalAlignment ParseHorizontalAlignment(string A_0)
	{
		string a = A_0;
		if (a == null)
		{
			return ShapeHorizontalAlignment.None;
		}
		if (a == BookmarkStart.b("", 11))
		{
			return ShapeHorizontalAlignment.Center;
		}
		if (a == BookmarkStart.b("", 11))
		{
			return ShapeHorizontalAlignment.Left;
		}
		if (a == BookmarkStart.b("", 11))
		{
			return ShapeHorizontalAlignment.Right;
		}
		if (a == BookmarkStart.b("", 11))
		{
			return ShapeHorizontalAlignment.Inside;
		}
		if (a == BookmarkStart.b("", 11))
		{
			return ShapeHorizontalAlignment.Outside;
		}
		return ShapeHorizontalAlignment.None;
	}

	/// <summary>
	/// The thirteen keys map to indices 0 to 12. Index 0 alone gives Page, and the remaining
	/// indices pair two keys per origin. A null or unknown key gives Margin.
	/// </summary>
	private WelriTec.Documents.HorizontalOrigin ParseHorizontalOrigin(string A_0)
	{
		string a = A_0;
		int i;
		if (a == null)
		{
			return WelriTec.Documents.HorizontalOrigin.Margin;
		}
		// Built on the first call and stored in the shared LookupTables, so every later call
		// reuses it. Dictionary.Add throws ArgumentException if two keys are equal.
		if (LookupTables.HorizontalOriginMap == null)
		{
			Dictionary<string, int> p = new Dictionary<string, int>(13);
			p.Add(BookmarkStart.b("", 5), 0);
			p.Add(BookmarkStart.b("", 5), 1);
			p.Add(BookmarkStart.b("", 5), 2);
			p.Add(BookmarkStart.b("", 5), 3);
			p.Add(BookmarkStart.b("", 5), 4);
			p.Add(BookmarkStart.b("", 5), 5);
			p.Add(BookmarkStart.b("", 5), 6);
			p.Add(BookmarkStart.b("", 5), 7);
			p.Add(BookmarkStart.b("", 5), 8);
			p.Add(BookmarkStart.b("", 5), 9);
			p.Add(BookmarkStart.b("", 5), 10);
			p.Add(BookmarkStart.b("", 5), 11);
			p.Add(BookmarkStart.b("", 5), 12);
			LookupTables.HorizontalOriginMap = p;
		}
		if (!LookupTables.HorizontalOriginMap.TryGetValue(a, out i))
		{
			return WelriTec.Documents.HorizontalOrigin.Margin;
		}
		switch (i)
		{
			case 0:
				return WelriTec.Documents.HorizontalOrigin.Page;
			case 1:
			case 2:
				return WelriTec.Documents.HorizontalOrigin.Column;
			case 3:
			case 4:
				return WelriTec.Documents.HorizontalOrigin.Character;
			case 5:
			case 6:
				return WelriTec.Documents.HorizontalOrigin.LeftMarginArea;
			case 7:
			case 8:
				return WelriTec.Documents.HorizontalOrigin.RightMarginArea;
			case 9:
			case 10:
				return WelriTec.Documents.HorizontalOrigin.InnerMarginArea;
			case 11:
			case 12:
				return WelriTec.Documents.HorizontalOrigin.OuterMarginArea;
		}
		return WelriTec.Documents.HorizontalOrigin.Margin;
	}

	/// <summary>
	/// Maps text to a BreakClearType. The fourth name, null and any unmatched text all give None.
	/// </summary>
	private BreakClearType ParseTextWrapping(string A_0)
	{
		string a = A_0;
		if (a == null)
		{
			return BreakClearType.None;
		}
		if (a == BookmarkStart.b("", 16))
		{
			return BreakClearType.Left;
		}
		if (a == BookmarkStart.b("", 16))
		{
			return BreakClearType.Right;
		}
		if (a == BookmarkStart.b("", 16))
		{
			return BreakClearType.All;
		}
		if (a == BookmarkStart.b("", 16))
		{
			return BreakClearType.None;
		}
		return BreakClearType.None;
	}

	/// <summary>
	/// Picture counterpart of ReadTextBoxVerticalFormat. Its loop runs until the reader reaches a
	/// node with the opening element's local name, or reaches EOF, rather than stopping at the
	/// first EndElement.
	/// </summary>
	private void ReadPictureVerticalFormat(XmlReader A_0, DocPicture A_1)
	{
		string element_name;
		bool is_empty;
		string pos_v, pos_v_rel;
		float pos_v_offset;
		string name;

		if (A_0.LocalName != BookmarkStart.b("", 9))
		{
			throw new XmlException(BookmarkStart.b("", 9));
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		// Saved for the loop's stop test.
		element_name = A_0.LocalName;
		is_empty = false;
		pos_v_rel = A_0.GetAttribute(BookmarkStart.b("", 9));
		A_1.VerticalOrigin = ParseVerticalOrigin(pos_v_rel);
		A_0.Read();
		SkipToElement(A_0);
		while (A_0.LocalName != element_name && !A_0.EOF)
		{
			is_empty = false;
			if (A_0.NodeType == XmlNodeType.Element)
			{
				if ((name = A_0.LocalName) != null)
				{
					if (name == BookmarkStart.b("", 9))
					{
						pos_v = A_0.ReadString();
						if (pos_v != null)
						{
							A_1.VerticalAlignment = ParseVerticalAlignment(pos_v);
						}
					}
					else if (name == BookmarkStart.b("", 9))
					{
						pos_v_offset = float.MaxValue;
						pos_v_offset = float.Parse(A_0.ReadString(), CultureInfo.InvariantCulture);
						if (pos_v_offset != float.MaxValue)
						{
							// Kept as a float without rounding: 19050 / 12700 stores 1.5 here,
							// where the text box readers would store 2.
							A_1.VerticalPosition = pos_v_offset / 12700f;
						}
					}
				}
				if (!is_empty)
				{
					A_0.Read();
				}
			}
			else
			{
				A_0.Read();
			}
			SkipToElement(A_0);
		}
	}

	/// <summary>
	/// Six keys map to six distinct alignments; null or unknown text gives None. The table is built
	/// lazily into LookupTables, in the same way as the origin maps.
	/// </summary>
	private WelriTec.ShapeVerticalAlignment ParseVerticalAlignment(string A_0)
	{
		string a = A_0;
		int i;
		if (a == null)
		{
			return ShapeVerticalAlignment.None;
		}
		if (LookupTables.VerticalAlignmentMap == null)
		{
			Dictionary<string, int> p = new Dictionary<string, int>(6);
			p.Add(BookmarkStart.b("", 19), 0);
			p.Add(BookmarkStart.b("", 19), 1);
			p.Add(BookmarkStart.b("", 19), 2);
			p.Add(BookmarkStart.b("", 19), 3);
			p.Add(BookmarkStart.b("", 19), 4);
			p.Add(BookmarkStart.b("", 19), 5);
			LookupTables.VerticalAlignmentMap = p;
		}
		if (!LookupTables.VerticalAlignmentMap.TryGetValue(a, out i))
		{
			return ShapeVerticalAlignment.None;
		}
		switch (i)
		{
			case 0:
				return ShapeVerticalAlignment.Top;
			case 1:
				return ShapeVerticalAlignment.Bottom;
			case 2:
				return ShapeVerticalAlignment.Center;
			case 3:
				return ShapeVerticalAlignment.Inside;
			case 4:
				return ShapeVerticalAlignment.Inline;
			case 5:
				return ShapeVerticalAlignment.Outside;
		}
		return ShapeVerticalAlignment.None;
	}

	/// <summary>
	/// Twelve keys: index 0 gives Page and index 1 gives Paragraph, and the rest pair two keys per
	/// origin. Null or unknown input returns Margin, which both vertical readers rely on when the
	/// attribute is absent.
	/// </summary>
	private WelriTec.Documents.VerticalOrigin ParseVerticalOrigin(string A_0)
	{
		string a = A_0;
		int i;
		if (a == null)
		{
			return WelriTec.Documents.VerticalOrigin.Margin;
		}
		if (LookupTables.VerticalOriginMap == null)
		{
			Dictionary<string, int> p = new Dictionary<string, int>(12);
			p.Add(BookmarkStart.b("", 8), 0);
			p.Add(BookmarkStart.b("", 8), 1);
			p.Add(BookmarkStart.b("", 8), 2);
			p.Add(BookmarkStart.b("", 8), 3);
			p.Add(BookmarkStart.b("", 8), 4);
			p.Add(BookmarkStart.b("", 8), 5);
			p.Add(BookmarkStart.b("", 8), 6);
			p.Add(BookmarkStart.b("", 8), 7);
			p.Add(BookmarkStart.b("", 8), 8);
			p.Add(BookmarkStart.b("", 8), 9);
			p.Add(BookmarkStart.b("", 8), 10);
			p.Add(BookmarkStart.b("", 8), 11);
			LookupTables.VerticalOriginMap = p;
		}
		if (!LookupTables.VerticalOriginMap.TryGetValue(a, out i))
		{
			return WelriTec.Documents.VerticalOrigin.Margin;
		}
		switch (i)
		{
			case 0:
				return WelriTec.Documents.VerticalOrigin.Page;
			case 1:
				return WelriTec.Documents.VerticalOrigin.Paragraph;
			case 2:
			case 3:
				return WelriTec.Documents.VerticalOrigin.Line;
			case 4:
			case 5:
				return WelriTec.Documents.VerticalOrigin.TopMarginArea;
			case 6:
			case 7:
				return WelriTec.Documents.VerticalOrigin.BottomMarginArea;
			case 8:
			case 9:
				return WelriTec.Documents.VerticalOrigin.InnerMarginArea;
			case 10:
			case 11:
				return WelriTec.Documents.VerticalOrigin.OuterMarginArea;
		}
		return WelriTec.Documents.VerticalOrigin.Margin;
	}

	/// <summary>
	/// Returns true only when the reader's current element has the checked local name and its
	/// attribute equals the entry in attributeNames; another element or a missing attribute gives
	/// false. The results of both IsMatchingElement calls are discarded, so they play no part in
	/// the answer.
	/// </summary>
	private bool HasMatchingAttribute(XmlReader A_0)
	{
		string name;
		IsMatchingElement(A_0, BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		if (A_0.LocalName != BookmarkStart.b("", 8))
		{
			return false;
		}
		name = A_0.GetAttribute(BookmarkStart.b("", 8));
		IsMatchingElement(A_0, BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		if (name == null)
		{
			return false;
		}
		// String == compares ordinally and case-sensitively, so the attribute must match the
		// stored entry exactly.
		if (name == attributeNames[BookmarkStart.b("", 8)])
		{
			return true;
		}
		return false;
	}
}
