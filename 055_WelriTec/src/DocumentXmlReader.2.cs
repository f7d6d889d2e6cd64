/*
 * Reads table-style formatting from a WordprocessingML-style XML stream into the document model,
 * and copies a character format's font names into the document's default font table. ReadStyle
 * finds the style's element, turns its type attribute into a ConditionalFormattingCode, and sends
 * each child element to the matching reader for run, paragraph, table, cell or toggle properties.
 * Each reader uses the same loop: it returns at once on an empty element, remembers its own local
 * name, and moves forward until it meets that name again or the end of the stream. The
 * name-to-index dictionaries are built on first use and kept in shared LookupTables fields for all
 * later calls.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WordLIB = WelriTec.Fields;

internal partial class DocumentXmlReader : IDisposable
{
	#region Import

	/// <summary>
	/// Copies all four script-specific font names from format into the document-wide default font
	/// table, replacing whatever the table held before.
	/// </summary>
	private void ApplyDefaultFonts(Document document, CharacterFormat format)
	{
		document.DefaultFontNameTable.AsciiFontName = format.FontNameAscii;
		document.DefaultFontNameTable.FareastFontName = format.FontNameFarEast;
		document.DefaultFontNameTable.ComplexScriptFontName = format.FontNameBidi;
		document.DefaultFontNameTable.NonFareastFontName = format.FontNameNonFarEast;
	}

	/// <summary>
	/// Character styles and table styles are cast to their own types. Any other StyleType is
	/// treated as a ParagraphStyle.
	/// </summary>
	private CharacterFormat GetCharacterFormat(Style style)
	{
		return style.StyleType == StyleType.CharacterStyle
			? (style as CharacterStyleModel).CharacterFormat
			: (style.StyleType == StyleType.TableStyle)
				? (style as CharacterStyle2).CharacterFormat
				: (style as ParagraphStyle).CharacterFormat;
	}

	/// <summary>
	/// Table styles get their paragraph format from a method on CharacterStyle2. Every other style
	/// type is read as a ParagraphStyle.
	/// </summary>
	private ParagraphFormat GetParagraphFormat(Style style)
	{
		return (style.StyleType != StyleType.TableStyle) ? (style as ParagraphStyle).ParagraphFormat : (style as CharacterStyle2).GetParagraphFormat();
	}

	/// <summary>
	/// Reads one conditional-formatting block of a table style into the sub-style picked by its
	/// type attribute. The caller may pass the reader positioned before the element, because
	/// non-element nodes are skipped first.
	/// </summary>
	private void ReadStyle(XmlReader reader, Style style)
	{
		if (reader == null)
			throw new ArgumentNullException(ColumnCollection.b("", 0x1A338DB7));
		if (style == null)
			throw new ArgumentException(ColumnCollection.b("", 4));

		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}

		if (reader.LocalName != ColumnCollection.b("", 4))
			throw new XmlException(ColumnCollection.b("", 4) + reader.LocalName);
		// An empty element carries no children, so the style is left unchanged.
		if (reader.IsEmptyElement)
			return;

		// The child loop stops at the first node with this local name, which is normally the
		// element's own closing tag.
		string elementName = reader.LocalName;
		string type = reader.GetAttribute(ColumnCollection.b("", 0x235E), attributeDefaults[ColumnCollection.b("", 0x235E)]);
		// A missing or unrecognised type value comes back as FirstRow from ParseConditionalCode.
		ConditionalFormattingCode code = ParseConditionalCode(type);
		TableStyle2 conditionalStyle = (style as CharacterStyle2).GetConditionalStyle(code);
		reader.Read();
		SkipToElement(reader);

		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				// The child readers stop on their own closing tag, or on the start tag if the
				// child is empty, so the Read at the end of this loop steps past that child.
				if (name == "rPr")
				{
					ReadRunProperties(reader, conditionalStyle.CharacterFormat);
				}
				else if (name == "pPr")
				{
					ReadParagraph(reader, conditionalStyle.ParagraphFormatCopy());
				}
				else if (name == "tcPr")
				{
					ReadTableProperties(reader, conditionalStyle.TableFormat());
				}
				else if (name == ColumnCollection.b("", 4))
				{
					ReadCellProperties(reader, conditionalStyle.ShadingFormat());
				}
				else if (name == ColumnCollection.b("", 4))
				{
					ReadToggleProperties(reader, conditionalStyle.CharacterFormat());
				}
			}

			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Maps a type string to a ConditionalFormattingCode in two steps: a dictionary gives an index
	/// from 0 to 12, and the switch turns that index into the enum member. For example, a string
	/// stored with index 5 returns LastColumn. A null or unknown string leaves the default
	/// FirstRow.
	/// </summary>
	private ConditionalFormattingCode ParseConditionalCode(string code)
	{
		ConditionalFormattingCode retVal = ConditionalFormattingCode.FirstRow;
		if (code != null)
		{
			// The dictionary is built on the first call that passes a non-null code and is reused
			// afterwards.
			if (LookupTables.ConditionalCodes == null)
			{
				LookupTables.ConditionalCodes = new Dictionary<string, int>(13)
				{
					{ColumnCollection.b("", 0x37873BB2), 0},
					{ColumnCollection.b("", 0x37473ACA), 1},
					{ColumnCollection.b("", 0x3F0F43CA), 2},
					{ColumnCollection.b("", 0x3B5F3FC7), 3},
					{ColumnCollection.b("", 0x37DF3AC5), 4},
					{ColumnCollection.b("", 0x3C6443DA), 5},
					{ColumnCollection.b("", 0x34A73BE3), 6},
					{ColumnCollection.b("", 0x43E840EC), 7},
					{ColumnCollection.b("", 0x404B3ADD), 8},
					{ColumnCollection.b("", 0x439043F0), 9},
					{ColumnCollection.b("", 0x3B1B39FC), 10},
					{ColumnCollection.b("", 0x3D8D3CF6), 11},
					{ColumnCollection.b("", 0x3DE940EE), 12}
				};
			}

			int value;
			if (LookupTables.ConditionalCodes.TryGetValue(code, out value))
			{
				// Index 0 and a failed lookup both end as FirstRow, so the caller cannot tell them
				// apart.
				switch (value)
				{
					case 0:
					{
						retVal = ConditionalFormattingCode.FirstRow;
						break;
					}

					case 1:
					{
						retVal = ConditionalFormattingCode.LastRow;
						break;
					}

					case 2:
					{
						retVal = ConditionalFormattingCode.OddRowBanding;
						break;
					}

					case 3:
					{
						retVal = ConditionalFormattingCode.EvenRowBanding;
						break;
					}

					case 4:
					{
						retVal = ConditionalFormattingCode.FirstColumn;
						break;
					}

					case 5:
					{
						retVal = ConditionalFormattingCode.LastColumn;
						break;
					}

					case 6:
					{
						retVal = ConditionalFormattingCode.OddColumnBanding;
						break;
					}

					case 7:
					{
						retVal = ConditionalFormattingCode.EvenColumnBanding;
						break;
					}

					case 8:
					{
						retVal = ConditionalFormattingCode.FirstRowLastCell;
						break;
					}

					case 9:
					{
						retVal = ConditionalFormattingCode.FirstRowFirstCell;
						break;
					}

					case 10:
					{
						retVal = ConditionalFormattingCode.LastRowLastCell;
						break;
					}

					case 11:
					{
						retVal = ConditionalFormattingCode.LastRowFirstCell;
						break;
					}

					case 12:
					{
						retVal = ConditionalFormattingCode.WholeTable;
						break;
					}
				}
			}
		}

		return retVal;
	}

	#endregion

	/// <summary>
	/// Reads table-level properties into format by looking up each child's name to get an index.
	/// Only indices 0 to 7 have a case; any other index is passed over just like a name that is not
	/// in the table.
	/// </summary>
	private void ReadTableProperties(XmlReader reader, TableFormat2 format)
	{
		if (reader.IsEmptyElement)
			return;

		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);

		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					if (LookupTables.TablePropertyNames == null)
					{
						LookupTables.TablePropertyNames = new Dictionary<string, int>(9)
						{
							{ColumnCollection.b("", 2), 0},
							{ColumnCollection.b("", 2), 1},
							{ColumnCollection.b("", 2), 2},
							{ColumnCollection.b("", 2), 3},
							{ColumnCollection.b("", 2), 4},
							{ColumnCollection.b("", 2), 5},
							{ColumnCollection.b("", 2), 6},
							{ColumnCollection.b("", 2), 7},
							{ColumnCollection.b("", 2), 8}
						};
					}

					int index;
					if (LookupTables.TablePropertyNames.TryGetValue(name, out index))
					{
						switch (index)
						{
							case 0:
							{
								string value = reader.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
								// The number is parsed with the invariant culture, so a value such
								// as "2" gives 2 whatever the current culture is. Text that is not
								// an integer throws a FormatException.
								format.SetRowBandSize(long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
								break;
							}

							case 1:
							{
								string value = reader.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
								format.SetColumnBandSize(long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
								break;
							}

							case 2:
							{
								float value = ReadFloatAttribute(reader, ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
								// A result of float.MaxValue is not applied, so the format keeps
								// its current cell spacing. The indent and cell-height cases below
								// use the same guard.
								if (value != float.MaxValue)
									format.SetCellSpacing(value);
								break;
							}

							case 3:
							{
								float value = ReadFloatAttribute(reader, ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
								if (value != float.MaxValue)
									format.SetIndent(value);
								break;
							}

							case 4:
							{
								format.SetAlignment(ReadRowAlignment(reader));
								break;
							}

							case 5:
							{
								// Borders and paddings are filled by their own readers, working
								// directly on the collections the format returns.
								ReadBorderSides(reader, format.Borders());
								break;
							}

							case 6:
							{
								ReadPaddings(reader, format.Paddings());
								break;
							}

							case 7:
							{
								// The remaining case passes the whole format to ReadAttributes.
								ReadAttributes(reader, format);
								break;
							}
						}
					}
				}
			}

			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Reads row-level settings: three flag children set the cannot-split, header and hidden
	/// states, one child gives a height, and one gives an alignment. All of them use the same loop
	/// that stops at the closing tag.
	/// </summary>
	private void ReadCellProperties(XmlReader reader, CellProperties properties)
	{
		if (reader.IsEmptyElement)
			return;

		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);

		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == ColumnCollection.b("", 10))
				{
					properties.SetCannotSplit(ReadFlagElement(reader));
				}
				else if (name == ColumnCollection.b("", 10))
				{
					properties.SetIsHeader(ReadFlagElement(reader));
				}
				else if (name == ColumnCollection.b("", 10))
				{
					properties.SetHidden(ReadFlagElement(reader));
				}
				else if (name == ColumnCollection.b("", 10))
				{
					float height = ReadFloatAttribute(reader, ColumnCollection.b("", 10), attributeDefaults[ColumnCollection.b("", 10)]);
					if (height != float.MaxValue)
						properties.SetHeight(height);
				}
				else if (name == ColumnCollection.b("", 10))
				{
					properties.SetAlignment(ReadRowAlignment(reader));
				}
			}

			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Reads cell-level settings such as wrapping, vertical alignment, paddings and borders into
	/// format. Children with names that are not handled are stepped over.
	/// </summary>
	private void ReadToggleProperties(XmlReader reader, ExtendedCellFormat format)
	{
		if (reader.IsEmptyElement)
			return;

		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);

		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == ColumnCollection.b("", 6))
				{
					// The flag is inverted before it is stored, so an element whose flag reads as
					// true turns text wrapping off.
					format.WrapText(!ReadFlagElement(reader));
				}
				else if (name == ColumnCollection.b("", 6))
				{
					format.VerticalAlignment(ReadVerticalAlignment(reader));
				}
				else if (name == "lvl")
				{
					ReadPaddings(reader, format.Paddings());
				}
				else if (name == ColumnCollection.b("", 6))
				{
					ReadBorderSides(reader, format.Borders());
				}
				else if (name == "pic")
				{
					ReadAttributes(reader, format);
				}
			}

			reader.Read();
			SkipToElement(reader);
		}
	}
}
