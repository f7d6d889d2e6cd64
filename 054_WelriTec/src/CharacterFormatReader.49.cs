/*
 * Reads paragraph and border formatting out of XML elements into WelriTec objects: each method
 * looks up a fixed set of attributes on the reader's current element and copies those it finds
 * onto a ParagraphFormat or Borders target. Missing attributes leave the target's existing values
 * alone, so these readers layer changes over whatever formatting the target already holds.
 * ParseBorders is the only one that moves the reader, walking child elements up to the closing
 * tag. The others only inspect attributes. ParseSpacing passes the same reader on to
 * ParseLineSpacing. Name-to-index tables are created lazily in LookupTables and reused by later
 * calls.
 */
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class CharacterFormatReader : System.IDisposable
{
	private void ParseBorders(System.Xml.XmlReader reader, WelriTec.Documents.Borders borders, WelriTec.Interface.IDocumentObject owner)
	{
		// A null target throws before the reader is moved, so the caller's position is unchanged.
		if (borders == null)
		{
			throw new System.ArgumentException("Unknown border type: ");
		}
		// A self-closing element has no children, so the reader is left on it and nothing is read.
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (LookupTables.BorderSideIndices == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(12)
			{
				{
					"left",
					0
				},
				{
					"right",
					1
				},
				{
					"top",
					2
				},
				{
					"bottom",
					3
				},
				{
					"insideH",
					4
				},
				{
					"insideV",
					5
				},
				{
					"tl2br",
					6
				},
				{
					"tr2bl",
					7
				},
				{
					"start",
					8
				},
				{
					"end",
					9
				},
				{
					"start",
					10
				},
				{
					"end",
					11
				}
			};
			LookupTables.BorderSideIndices = dictionary;
		}
		// The element's own name is kept so the loop stops on its end tag, or at end of input if
		// that never comes.
		string localName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			// Only element nodes whose name is in the side table are handled; text, end tags and
			// unknown names are stepped over by the Read at the bottom of the loop.
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName != null && LookupTables.BorderSideIndices.TryGetValue(reader.LocalName, out var value))
			{
				// The index picks which side of borders ReadBorder fills, and some pairs of
				// indices share one side.
				switch (value)
				{
				case 0:
					ReadBorder(reader, borders.Top);
					break;
				case 1:
				case 2:
					ReadBorder(reader, borders.Left);
					break;
				case 3:
					ReadBorder(reader, borders.Bottom);
					break;
				case 4:
				case 5:
					ReadBorder(reader, borders.Right);
					break;
				case 6:
				case 7:
					ReadBorder(reader, borders.Horizontal);
					break;
				case 8:
				case 9:
					ReadBorder(reader, borders.Vertical);
					break;
				case 10:
					ReadBorder(reader, borders.DiagonalDown);
					break;
				case 11:
					ReadBorder(reader, borders.DiagonalUp);
					break;
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ParseSpacing(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		// An element with no attributes returns here, which also skips the line-spacing step at
		// the end.
		if (reader.AttributeCount == 0)
		{
			return;
		}
		// A result equal to float.MaxValue leaves the property untouched, so only attributes that
		// yield another value are applied; the same test is used throughout this file.
		float num = ReadTwipsAttribute(reader, "before", namespaceUris["before"]);
		if (num != 3.40282347E+38f)
		{
			format.BeforeSpacing = num;
		}
		num = ReadTwipsAttribute(reader, "after", namespaceUris["after"]);
		if (num != 3.40282347E+38f)
		{
			format.AfterSpacing = num;
		}
		string text = reader.GetAttribute("beforeAutospacing", namespaceUris["beforeAutospacing"]);
		if (text != null)
		{
			// Only the exact text "1" turns auto spacing on; any other present value, such as
			// "true", turns it off.
			format.BeforeAutoSpacing = text == "1";
		}
		text = reader.GetAttribute("afterAutospacing", namespaceUris["afterAutospacing"]);
		if (text != null)
		{
			format.AfterAutoSpacing = text == "1";
		}
		num = ReadPercentAttribute(reader, "beforeLines", namespaceUris["beforeLines"]);
		if (num != 3.40282347E+38f)
		{
			format.SpacingBeforeChar = num;
		}
		num = ReadPercentAttribute(reader, "afterLines", namespaceUris["afterLines"]);
		if (num != 3.40282347E+38f)
		{
			format.SpacingAfterChar = num;
		}
		// Line spacing comes from attributes on this same element.
		ParseLineSpacing(reader, format);
	}

	private void ParseLineSpacing(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		float num = ReadTwipsAttribute(reader, "line", namespaceUris["line"]);
		// Without a line value nothing changes, and lineRule is not read even if present.
		if (num == 3.40282347E+38f)
		{
			return;
		}
		format.LineSpacing = 0f;
		format.LineSpacing = num;
		string text = reader.GetAttribute("lineRule", namespaceUris["lineRule"]);
		// A missing lineRule keeps whatever rule the format already had.
		if (text == null)
		{
			return;
		}
		switch (text)
		{
		case "exact":
			format.LineSpacingRule = LineSpacingRule.Exactly;
			break;
		case "atLeast":
			format.LineSpacingRule = LineSpacingRule.AtLeast;
			break;
		// Any other text, for example "auto", selects Multiple.
		default:
			format.LineSpacingRule = LineSpacingRule.Multiple;
			break;
		}
	}

	private void ParseIndent(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		if (reader.AttributeCount == 0)
		{
			return;
		}
		float num = ReadTwipsAttribute(reader, "left", namespaceUris["left"]);
		if (num != 3.40282347E+38f)
		{
			format.LeftIndent = num;
		}
		num = ReadTwipsAttribute(reader, "right", namespaceUris["right"]);
		if (num != 3.40282347E+38f)
		{
			format.RightIndent = num;
		}
		num = ReadTwipsAttribute(reader, "firstLine", namespaceUris["firstLine"]);
		if (num != 3.40282347E+38f)
		{
			format.FirstLineIndent = num;
		}
		// Hanging is read after firstLine and so overrides it, stored as a negative first-line
		// indent: hanging 360 gives FirstLineIndent -360.
		num = ReadTwipsAttribute(reader, "hanging", namespaceUris["hanging"]);
		if (num != 3.40282347E+38f)
		{
			format.FirstLineIndent = 0f - num;
		}
		num = ReadTwipsAttribute(reader, "leftChars", namespaceUris["leftChars"]);
		if (num != 3.40282347E+38f)
		{
			// The raw value is scaled by 20/100, so 500 becomes 100; the other Chars attributes
			// use the same scaling.
			format.LeftIndentChars = num * 20f / 100f;
		}
		num = ReadTwipsAttribute(reader, "rightChars", namespaceUris["rightChars"]);
		if (num != 3.40282347E+38f)
		{
			format.RightIndentChars = num * 20f / 100f;
		}
		num = ReadTwipsAttribute(reader, "firstLineChars", namespaceUris["firstLineChars"]);
		if (num != 3.40282347E+38f)
		{
			format.FirstLineIndentChars = num * 20f / 100f;
		}
		num = ReadTwipsAttribute(reader, "hangingChars", namespaceUris["hangingChars"]);
		if (num != 3.40282347E+38f)
		{
			// As with hanging, this overrides firstLineChars and is negated after scaling: 500
			// gives -100.
			format.FirstLineIndentChars = 0f - num * 20f / 100f;
		}
	}

	private void ParseAlignment(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		string attribute = reader.GetAttribute("val", namespaceUris["val"]);
		// Without a val attribute the alignment is left as it was.
		if (attribute == null)
		{
			return;
		}
		// The table is built on first use and kept in LookupTables for every later call.
		if (LookupTables.AlignmentIndices == null)
		{
			LookupTables.AlignmentIndices = new System.Collections.Generic.Dictionary<string, int>(7)
			{
				{
					"left",
					0
				},
				{
					"right",
					1
				},
				{
					"distribute",
					2
				},
				{
					"center",
					3
				},
				{
					"highKashida",
					4
				},
				{
					"lowKashida",
					5
				},
				{
					"mediumKashida",
					6
				}
			};
		}
		// A value that is not in the table, or whose index matches no case, falls through to Left
		// below.
		if (LookupTables.AlignmentIndices.TryGetValue(attribute, out var value))
		{
			switch (value)
			{
			case 0:
				format.HorizontalAlignment = HorizontalAlignment.Center;
				return;
			case 1:
				format.HorizontalAlignment = HorizontalAlignment.Right;
				return;
			case 2:
				format.HorizontalAlignment = HorizontalAlignment.Justify;
				return;
			case 3:
				format.HorizontalAlignment = HorizontalAlignment.Distribute;
				return;
			case 4:
				format.HorizontalAlignment = HorizontalAlignment.LowKashida;
				return;
			case 5:
				format.HorizontalAlignment = HorizontalAlignment.HightKashida;
				return;
			case 6:
				format.HorizontalAlignment = HorizontalAlignment.MediumKashida;
				return;
			}
		}
		format.HorizontalAlignment = HorizontalAlignment.Left;
	}

	private void ParseShading(System.Xml.XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
	{
		string text = reader.GetAttribute("fill", namespaceUris["fill"]);
		if (text != null)
		{
			// An empty fill clears a colour to Color.Empty instead of being passed to ParseColor;
			// val below follows the same rule.
			if (text == "")
			{
				format.BackColor = System.Drawing.Color.Empty;
			}
			else
			{
				format.ForeColor = ParseColor(text);
			}
		}
		text = reader.GetAttribute("val", namespaceUris["val"]);
		if (text != null)
		{
			if (text == "")
			{
				format.ForeColor = System.Drawing.Color.Empty;
			}
			else
			{
				format.BackColor = ParseColor(text);
			}
		}
		text = reader.GetAttribute("color", namespaceUris["color"]);
		if (text != null)
		{
			// Any present color text, including an empty one, is handed to ParseTextureStyle.
			format.TextureStyle = ParseTextureStyle(text);
		}
	}
}
