/*
 * Reads formatting elements from an XmlReader positioned on them and copies their attribute values
 * onto Borders or ParagraphFormat objects. Numeric attributes are read through GetTwipsAttribute
 * or GetPercentAttribute, and the code treats a result of float.MaxValue as "no value", so an
 * absent attribute leaves the matching property unchanged. Keyword attributes are matched through
 * lookup tables in ElementIndexTable that are built on first use and reused afterwards.
 * ReadBorders is the only method here that advances the reader; the others read only the current
 * element's attributes, and ReadSpacing passes that same element on to ReadLineSpacing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
	#region Methods Internal
	/// <summary>
	/// Walks the children of the current element and hands each recognised child to ReadBorder with
	/// the matching side of borders. An empty element has no children, so it returns before reading
	/// anything.
	/// </summary>
	private void ReadBorders(XmlReader reader, Borders borders, IDocumentObject owner)
	{
		if (borders == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 11));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The loop stops when the reader comes back to a node with this same local name, which is
		// normally the closing tag, or when the input runs out.
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				int id;
				if (localName != null)
				{
					// The table is built only on the first call and kept on ElementIndexTable, so
					// later calls skip this setup.
					if (ElementIndexTable.BorderElementIndexes == null)
					{
						ElementIndexTable.BorderElementIndexes = new Dictionary<string, int>(12)
						{
							{
								BookmarkStart.b("", 11),
								0
							},
							{
								BookmarkStart.b("", 11),
								1
							},
							{
								BookmarkStart.b("", 11),
								2
							},
							{
								BookmarkStart.b("", 11),
								3
							},
							{
								BookmarkStart.b("", 11),
								4
							},
							{
								BookmarkStart.b("", 11),
								5
							},
							{
								BookmarkStart.b("", 11),
								6
							},
							{
								BookmarkStart.b("", 11),
								7
							},
							{
								BookmarkStart.b("", 11),
								8
							},
							{
								BookmarkStart.b("", 11),
								9
							},
							{
								BookmarkStart.b("", 11),
								10
							},
							{
								BookmarkStart.b("", 11),
								11
							}
						};
					}
					// Names not in the table are ignored. The loop advances one node at a time, so
					// the children of an ignored element are visited as well.
					if (ElementIndexTable.BorderElementIndexes.TryGetValue(localName, out id))
					{
						switch (id)
						{
							case 0:
								ReadBorder(reader, borders.Top);
								break;
							// Two names map to each of Left, Right, Horizontal and Vertical. If
							// both appear, the later one is read into the same Border.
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
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ReadSpacing(XmlReader reader, ParagraphFormat format)
	{
		// An element with no attributes leaves format unchanged and also skips line spacing.
		if (reader.AttributeCount == 0)
		{
			return;
		}
		float value = GetTwipsAttribute(reader, BookmarkStart.b("", 3), attributeNames[BookmarkStart.b("", 3)]);
		if (value != float.MaxValue)
		{
			format.BeforeSpacing = value;
		}
		value = GetTwipsAttribute(reader, BookmarkStart.b("", 3), attributeNames[BookmarkStart.b("", 3)]);
		if (value != float.MaxValue)
		{
			format.AfterSpacing = value;
		}
		string autoSpacing = reader.GetAttribute(BookmarkStart.b("", 3), attributeNames[BookmarkStart.b("", 3)]);
		// The flag is set only when the attribute is present. Any value other than the one
		// compared here sets it to false.
		if (autoSpacing != null)
		{
			format.BeforeAutoSpacing = autoSpacing == BookmarkStart.b("", 3);
		}
		autoSpacing = reader.GetAttribute(BookmarkStart.b("", 3), attributeNames[BookmarkStart.b("", 3)]);
		if (autoSpacing != null)
		{
			format.AfterAutoSpacing = autoSpacing == BookmarkStart.b("", 3);
		}
		value = GetPercentAttribute(reader, BookmarkStart.b("", 3), attributeNames[BookmarkStart.b("", 3)]);
		if (value != float.MaxValue)
		{
			format.SpacingBeforeChar = value;
		}
		value = GetPercentAttribute(reader, BookmarkStart.b("", 3), attributeNames[BookmarkStart.b("", 3)]);
		if (value != float.MaxValue)
		{
			format.SpacingAfterChar = value;
		}
		ReadLineSpacing(reader, format);
	}

	private void ReadLineSpacing(XmlReader reader, ParagraphFormat format)
	{
		// Line height is required: without it, the rule attribute is not read either.
		float value = GetTwipsAttribute(reader, BookmarkStart.b("", 1), attributeNames[BookmarkStart.b("", 1)]);
		if (value == float.MaxValue)
		{
			return;
		}
		format.LineSpacing = 0f;
		format.LineSpacing = value;
		string rule = reader.GetAttribute(BookmarkStart.b("", 1), attributeNames[BookmarkStart.b("", 1)]);
		if (rule == null)
		{
			return;
		}
		if (rule == BookmarkStart.b("", 1))
		{
			format.LineSpacingRule = LineSpacingRule.AtLeast;
		}
		else if (rule == BookmarkStart.b("", 1))
		{
			format.LineSpacingRule = LineSpacingRule.Exactly;
		}
		else
		{
			// Any rule value that matches neither keyword falls back to Multiple.
			format.LineSpacingRule = LineSpacingRule.Multiple;
		}
	}

	private void ReadIndents(XmlReader reader, ParagraphFormat format)
	{
		if (reader.AttributeCount == 0)
		{
			return;
		}
		float value = GetTwipsAttribute(reader, BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
		if (value != float.MaxValue)
		{
			format.LeftIndent = value;
		}
		value = GetTwipsAttribute(reader, BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
		if (value != float.MaxValue)
		{
			format.RightIndent = value;
		}
		value = GetTwipsAttribute(reader, BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
		if (value != float.MaxValue)
		{
			format.FirstLineIndent = value;
		}
		// This attribute stores its value as a negative first-line indent, for example 360 becomes
		// -360. It is read after the previous one, so it wins when both are present.
		value = GetTwipsAttribute(reader, BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
		if (value != float.MaxValue)
		{
			format.FirstLineIndent = 0f - value;
		}
		// Character-based indents are scaled by 20/100. For example, a returned value of 100 gives
		// 100 * 20 / 100 = 20.
		value = GetTwipsAttribute(reader, BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
		if (value != float.MaxValue)
		{
			format.LeftIndentChars = value * 20f / 100f;
		}
		value = GetTwipsAttribute(reader, BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
		if (value != float.MaxValue)
		{
			format.RightIndentChars = value * 20f / 100f;
		}
		value = GetTwipsAttribute(reader, BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
		if (value != float.MaxValue)
		{
			format.FirstLineIndentChars = value * 20f / 100f;
		}
		// Same negation as above for the character-based first-line indent, for example 100
		// becomes -20. It also overrides the value before it.
		value = GetTwipsAttribute(reader, BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
		if (value != float.MaxValue)
		{
			format.FirstLineIndentChars = -(value * 20f / 100f);
		}
	}

	private void ReadAlignment(XmlReader reader, ParagraphFormat format)
	{
		string text = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if (text == null)
		{
			return;
		}
		// Built once and then shared, like the border table.
		if (ElementIndexTable.AlignmentIndexes == null)
		{
			ElementIndexTable.AlignmentIndexes = new Dictionary<string, int>(7)
			{
				{
					BookmarkStart.b("", 10),
					0
				},
				{
					BookmarkStart.b("", 10),
					1
				},
				{
					BookmarkStart.b("", 10),
					2
				},
				{
					BookmarkStart.b("", 10),
					3
				},
				{
					BookmarkStart.b("", 10),
					4
				},
				{
					BookmarkStart.b("", 10),
					5
				},
				{
					BookmarkStart.b("", 10),
					6
				}
			};
		}
		int id;
		if (ElementIndexTable.AlignmentIndexes.TryGetValue(text, out id))
		{
			switch (id)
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
		// Reached when the value is not in the table. Every unmatched alignment value falls back
		// to Left.
		format.HorizontalAlignment = HorizontalAlignment.Left;
	}

	private void ReadShading(XmlReader reader, ParagraphFormat format)
	{
		string text = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
		if (text != null)
		{
			if (text == BookmarkStart.b("", 5))
			{
				format.BackColor = Color.Empty;
			}
			else
			{
				format.ForeColor = ParseColor(text);
			}
		}
		text = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
		if (text != null)
		{
			if (text == BookmarkStart.b("", 5))
			{
				format.ForeColor = Color.Empty;
			}
			else
			{
				format.BackColor = ParseColor(text);
			}
		}
		// The texture is parsed independently of the two colour attributes above and only when its
		// own attribute is present.
		text = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
		if (text != null)
		{
			format.TextureStyle = ParseTextureStyle(text);
		}
	}
	#endregion
}
