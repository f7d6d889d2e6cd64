/*
 * Reads the horizontal and vertical position elements of pictures and text boxes from an XmlReader
 * and turns their text into alignment, origin and offset values. Each Read method expects the
 * reader on its start element, reads the relativeFrom attribute, then walks the children, passing
 * align text to a Parse helper and converting posOffset from EMUs (12700 per point). Picture
 * offsets stay fractional, while text box offsets are rounded to whole points. The origin and
 * vertical alignment helpers build string-to-index dictionaries on first use and keep them in
 * LookupTables fields that later calls reuse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TextBoxParser : IDisposable
{
	/// <summary>
	/// The caller must leave the reader on the start element; any other element name raises an
	/// XmlException.
	/// </summary>
	private void ReadPictureHorizontal(XmlReader reader, DocPicture picture)
	{
		if (reader.LocalName != BookmarkStart.b("", 19))
		{
			throw new XmlException("scfa");
		}
		// A self-closing element sets nothing and leaves the reader where it is, so relativeFrom
		// on such an element is ignored.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The name is saved so the loop can stop when it reaches this element's end tag, or at end
		// of file.
		string localName = reader.LocalName;
		string relativeFrom = reader.GetAttribute("relativeFrom");
		if (relativeFrom != null)
		{
			picture.HorizontalOrigin = ParseHorizontalOrigin(relativeFrom);
		}
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				switch (reader.LocalName)
				{
				case "align":
				{
					// ReadString leaves the reader on the child's end tag, and the Read after the
					// switch steps past it; children with other names are passed over one node at
					// a time.
					string text = reader.ReadString();
					if (text != null)
					{
						picture.HorizontalAlignment = ParseHorizontalAlignment(text);
					}
					break;
				}
				case "posOffset":
				{
					// float.Parse throws on empty or non-numeric text. Example: 127000 / 12700
					// gives a 10-point offset.
					float num = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
					// An offset equal to float.MaxValue leaves the existing position unchanged.
					if (num != float.MaxValue)
					{
						picture.HorizontalPosition = num / 12700f;
					}
					break;
				}
				}
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Works like ReadPictureHorizontal but writes to textBox.Format and keeps whole points.
	/// </summary>
	private void ReadTextBoxHorizontal(XmlReader reader, TextBox textBox)
	{
		if (reader.LocalName != BookmarkStart.b("", 1))
		{
			throw new XmlException("scfa");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The origin changes only when the attribute is present; ReadTextBoxVertical passes a
		// missing attribute on as null.
		string relativeFrom = reader.GetAttribute("relativeFrom");
		if (relativeFrom != null)
		{
			textBox.Format.HorizontalOrigin = ParseHorizontalOrigin(relativeFrom);
		}
		reader.Read();
		SkipWhitespace(reader);
		// The loop ends at the first end tag, or at a node with the expected element name.
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != BookmarkStart.b("", 1))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				switch (reader.LocalName)
				{
				case "align":
				{
					string text = reader.ReadString();
					if (text != null)
					{
						textBox.Format.HorizontalAlignment = ParseHorizontalAlignment(text);
					}
					break;
				}
				case "posOffset":
				{
					float num = float.Parse(reader.ReadString());
					if (num != float.MaxValue)
					{
						// Example: 196850 / 12700 = 15.5, and Math.Round rounds halves to even,
						// giving 16.
						textBox.Format.HorizontalPosition = (int)Math.Round(num / 12700f);
					}
					break;
				}
				}
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}

	private void ReadTextBoxVertical(XmlReader reader, TextBox textBox)
	{
		if (reader.LocalName != BookmarkStart.b("", 5))
		{
			throw new XmlException("scfa");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string relativeFrom = reader.GetAttribute("relativeFrom");
		textBox.Format.VerticalOrigin = ParseVerticalOrigin(relativeFrom);
		reader.Read();
		SkipWhitespace(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != BookmarkStart.b("", 5))
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				switch (reader.LocalName)
				{
				case "align":
				{
					string text = reader.ReadString();
					if (text != null)
					{
						textBox.Format.VerticalAlignment = ParseVerticalAlignment2(text);
					}
					break;
				}
				case "posOffset":
				{
					float num = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
					if (num != float.MaxValue)
					{
						textBox.Format.VerticalPosition = (int)Math.Round(num / 12700f);
					}
					break;
				}
				}
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Comparisons are exact and case-sensitive, so null and any unlisted value both give None.
	/// </summary>
	private ShapeHorizontalAlignment ParseHorizontalAlignment(string value)
	{
		if (value == null)
		{
			return ShapeHorizontalAlignment.None;
		}
		if (value == "center")
		{
			return ShapeHorizontalAlignment.Center;
		}
		if (value == "left")
		{
			return ShapeHorizontalAlignment.Left;
		}
		if (value == "right")
		{
			return ShapeHorizontalAlignment.Right;
		}
		if (value == "inside")
		{
			return ShapeHorizontalAlignment.Inside;
		}
		if (value == "outside")
		{
			return ShapeHorizontalAlignment.Outside;
		}
		return ShapeHorizontalAlignment.None;
	}

	private HorizontalOrigin ParseHorizontalOrigin(string value)
	{
		if (value != null)
		{
			// The table is built once, on first use, and later calls read the shared instance.
			if (LookupTables.ahsk == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add("page", 0);
				dictionary.Add("column", 1);
				dictionary.Add("paragraph", 2);
				dictionary.Add("character", 3);
				dictionary.Add("line", 4);
				dictionary.Add("margin", 5);
				dictionary.Add("leftMargin", 6);
				dictionary.Add("rightMargin", 7);
				dictionary.Add("outsideMargin", 8);
				dictionary.Add("insideMargin", 9);
				dictionary.Add("topMargin", 10);
				dictionary.Add("bottomMargin", 11);
				dictionary.Add("innerMargin", 12);
				LookupTables.ahsk = dictionary;
			}
			int index;
			// Several strings share one origin. For example, "insideMargin" maps to index 9, which
			// returns InnerMarginArea.
			if (LookupTables.ahsk.TryGetValue(value, out index))
			{
				switch (index)
				{
				case 0:
					return HorizontalOrigin.Page;
				case 1:
				case 2:
					return HorizontalOrigin.Column;
				case 3:
				case 4:
					return HorizontalOrigin.Character;
				case 5:
				case 6:
					return HorizontalOrigin.LeftMarginArea;
				case 7:
				case 8:
					return HorizontalOrigin.RightMarginArea;
				case 9:
				case 10:
					return HorizontalOrigin.InnerMarginArea;
				case 11:
				case 12:
					return HorizontalOrigin.OuterMarginArea;
				}
			}
		}
		// Null and unknown strings fall back to Margin.
		return HorizontalOrigin.Margin;
	}

	/// <summary>
	/// Null and unmatched values give None, and the first matching comparison wins.
	/// </summary>
	private ScanState ParseTextWrapMode(string value)
	{
		if (value == null)
		{
			return ScanState.None;
		}
		if (value == BookmarkStart.b("", 10))
		{
			return ScanState.Square;
		}
		if (value == BookmarkStart.b("", 10))
		{
			return ScanState.Tight;
		}
		if (value == BookmarkStart.b("", 10))
		{
			return ScanState.Through;
		}
		return ScanState.None;
	}

	/// <summary>
	/// Mirrors ReadPictureVertical's horizontal counterpart. The origin is parsed even when
	/// relativeFrom is absent.
	/// </summary>
	private void ReadPictureVertical(XmlReader reader, DocPicture picture)
	{
		if (reader.LocalName != BookmarkStart.b("", 15))
		{
			throw new XmlException("scfa");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		string relativeFrom = reader.GetAttribute("relativeFrom");
		picture.VerticalOrigin = ParseVerticalOrigin(relativeFrom);
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				switch (reader.LocalName)
				{
				case "align":
				{
					string text = reader.ReadString();
					if (text != null)
					{
						picture.VerticalAlignment = ParseVerticalAlignment2(text);
					}
					break;
				}
				case "posOffset":
				{
					float num = float.Parse(reader.ReadString(), CultureInfo.InvariantCulture);
					if (num != float.MaxValue)
					{
						// Vertical picture offsets stay fractional, for example 6350 / 12700 =
						// 0.5.
						picture.VerticalPosition = num / 12700f;
					}
					break;
				}
				}
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Builds the six-entry table lazily into LookupTables.ahsl, then maps each index to one
	/// alignment.
	/// </summary>
	private ShapeVerticalAlignment ParseVerticalAlignment2(string value)
	{
		if (value != null)
		{
			if (LookupTables.ahsl == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(BookmarkStart.b("", 18), 0);
				dictionary.Add(BookmarkStart.b("", 18), 1);
				dictionary.Add(BookmarkStart.b("", 18), 2);
				dictionary.Add(BookmarkStart.b("", 18), 3);
				dictionary.Add(BookmarkStart.b("", 18), 4);
				dictionary.Add(BookmarkStart.b("", 18), 5);
				LookupTables.ahsl = dictionary;
			}
			int index;
			if (LookupTables.ahsl.TryGetValue(value, out index))
			{
				switch (index)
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
			}
		}
		// Null and unmatched strings give None.
		return ShapeVerticalAlignment.None;
	}
}
