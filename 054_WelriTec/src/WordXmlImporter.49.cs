/*
 * Reads WordprocessingML paragraph and section properties from an XmlReader into ParagraphFormat
 * and Section objects. The paragraph readers look only at attributes of the current element, while
 * ReadDocumentObject walks the children of a sectPr element and dispatches each by local name
 * through a lookup table built on first use. A sectPrChange child goes to ReadSectionProperties,
 * which attaches a format revision and re-enters ReadDocumentObject with IsFirstRun set, so the
 * nested values land in the revision's attribute set. A headerReference or footerReference opens
 * another package part and reads its body into the matching header or footer object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Collections;


internal partial class WordXmlImporter : IDisposable
{
/// <summary>
/// ReadFloatAttribute's float.MaxValue result is treated as "attribute absent", so only the
/// attributes actually present change the format; an element with no attributes changes nothing.
/// </summary>
private void ReadParagraphIndentation(XmlReader A_0, ParagraphFormat A_1)
{
		if (A_0.AttributeCount == 0)
		{
			return;
		}
		float num = ReadFloatAttribute(A_0, "w:left", attributeNames["w"]);
		if (num != float.MaxValue)
		{
			A_1.LeftIndent = num;
		}
		num = ReadFloatAttribute(A_0, "w:right", attributeNames["w"]);
		if (num != float.MaxValue)
		{
			A_1.RightIndent = num;
		}
		num = ReadFloatAttribute(A_0, "w:firstLine", attributeNames["w"]);
		if (num != float.MaxValue)
		{
			A_1.FirstLineIndent = num;
		}
		// w:hanging is read after w:firstLine, so it wins when both are present. It is stored as a
		// negative first-line indent, so hanging 360 gives FirstLineIndent -360.
		num = ReadFloatAttribute(A_0, "w:hanging", attributeNames["w"]);
		if (num != float.MaxValue)
		{
			A_1.FirstLineIndent = -num;
		}
		// The character-based values are scaled by 20/100, so leftChars 200 is stored as 40.
		num = ReadFloatAttribute(A_0, "w:leftChars", attributeNames["w"]);
		if (num != float.MaxValue)
		{
			A_1.LeftIndentChars = num * 20f / 100f;
		}
		num = ReadFloatAttribute(A_0, "w:rightChars", attributeNames["w"]);
		if (num != float.MaxValue)
		{
			A_1.RightIndentChars = num * 20f / 100f;
		}
		num = ReadFloatAttribute(A_0, "w:firstLineChars", attributeNames["w"]);
		if (num != float.MaxValue)
		{
			A_1.FirstLineIndentChars = num * 20f / 100f;
		}
		// As with w:hanging, w:hangingChars overrides w:firstLineChars and is stored negated, so
		// 100 gives -20.
		num = ReadFloatAttribute(A_0, "w:hangingChars", attributeNames["w"]);
		if (num != float.MaxValue)
		{
			A_1.FirstLineIndentChars = -(num * 20f / 100f);
		}
	}
/// <summary>
/// A missing w:val leaves the alignment untouched. A value not in the table, such as "left", sets
/// Left.
/// </summary>
private void ReadParagraphAlignment(XmlReader A_0, ParagraphFormat A_1)
{
		string attribute = A_0.GetAttribute("w:val", attributeNames["w"]);
		if (attribute != null)
		{
			// The table lives in the shared LookupTables and is built on the first call only;
			// later calls reuse it.
			if (LookupTables.ParagraphAlignmentIndex == null)
			{
				LookupTables.ParagraphAlignmentIndex = new Dictionary<string, int>(7)
				{
					{
						"center",
						0
					},
					{
						"right",
						1
					},
					{
						"both",
						2
					},
					{
						"distribute",
						3
					},
					{
						"low",
						4
					},
					{
						"high",
						5
					},
					{
						"medium",
						6
					}
				};
			}
			int num;
			if (LookupTables.ParagraphAlignmentIndex.TryGetValue(attribute, out num))
			{
				switch (num)
				{
				case 0:
					A_1.HorizontalAlignment = HorizontalAlignment.Center;
					break;
				case 1:
					A_1.HorizontalAlignment = HorizontalAlignment.Right;
					break;
				case 2:
					A_1.HorizontalAlignment = HorizontalAlignment.Justify;
					break;
				case 3:
					A_1.HorizontalAlignment = HorizontalAlignment.Distribute;
					break;
				case 4:
					A_1.HorizontalAlignment = HorizontalAlignment.LowKashida;
					break;
				case 5:
					A_1.HorizontalAlignment = HorizontalAlignment.HightKashida;
					break;
				case 6:
					A_1.HorizontalAlignment = HorizontalAlignment.MediumKashida;
					break;
				default:
					A_1.HorizontalAlignment = HorizontalAlignment.Left;
					break;
				}
			}
			else
			{
				A_1.HorizontalAlignment = HorizontalAlignment.Left;
			}
		}
	}
private void ReadParagraphShading(XmlReader A_0, ParagraphFormat A_1)
{
		string attribute = A_0.GetAttribute("w:color", attributeNames["w"]);
		if (attribute != null)
		{
			if (attribute != "auto")
			{
				A_1.ForeColor = ParseColor(attribute);
			}
			else
			{
				A_1.BackColor = Color.Empty;
			}
		}
		attribute = A_0.GetAttribute("w:fill", attributeNames["w"]);
		if (attribute != null)
		{
			if (attribute != "auto")
			{
				A_1.BackColor = ParseColor(attribute);
			}
			else
			{
				A_1.ForeColor = Color.Empty;
			}
		}
		// w:val names the texture pattern and is converted separately from the two colour
		// attributes.
		attribute = A_0.GetAttribute("w:val", attributeNames["w"]);
		if (attribute != null)
		{
			A_1.TextureStyle = ParseTextureStyle(attribute);
		}
	}
/// <summary>
/// Requires the reader to be positioned on a sectPr element (otherwise XmlException) and a non-null
/// target (otherwise ArgumentException). An empty sectPr returns at once. The loop consumes child
/// elements until the reader comes back to a node named sectPr or reaches EOF.
/// </summary>
private void ReadDocumentObject(XmlReader A_0, IDocumentObject A_1)
{
		if (A_0.LocalName != "sectPr")
		{
			throw new XmlException("sectPr");
		}
		if (A_1 == null)
		{
			throw new ArgumentException("sectPr");
		}
		if (A_0.IsEmptyElement)
		{
			return;
		}
		A_0.Read();
		SkipToElement(A_0);
		// When IsFirstRun is set, the bidi, rtlGutter, titlePg and formProt cases write to the
		// attribute set of the section's format revision rather than to its live SectPr. The other
		// cases always receive the section itself.
		SectionProperties spr = IsFirstRun ? ((A_1 as Section).SectPr.FormatRevision.Attributes() as SectionProperties) : (A_1 as Section).SectPr;
		while (A_0.LocalName != "sectPr" && !A_0.EOF)
		{
			if (A_0.NodeType == XmlNodeType.Element)
			{
				string localName = A_0.LocalName;
				if (localName != null)
				{
					if (LookupTables.SectionElementIndex == null)
					{
						LookupTables.SectionElementIndex = new Dictionary<string, int>(19)
						{
							{ "headerReference", 0 },
							{ "footerReference", 1 },
							{ "type", 2 },
							{ "pgSz", 3 },
							{ "pgMar", 4 },
							{ "cols", 5 },
							{ "bidi", 6 },
							{ "pgBorders", 7 },
							{ "docGrid", 8 },
							{ "vAlign", 9 },
							{ "lnNumType", 10 },
							{ "footnotePr", 11 },
							{ "endnotePr", 12 },
							{ "textDirection", 13 },
							{ "rtlGutter", 14 },
							{ "pgNumType", 15 },
							{ "titlePg", 16 },
							{ "formProt", 17 },
							{ "sectPrChange", 18 }
						};
					}
					int num;
					if (LookupTables.SectionElementIndex.TryGetValue(localName, out num))
					{
						switch (num)
						{
						case 0:
						case 1:
						{
							// w:type selects an entry whose Key tells header from footer and whose
							// Value names the part under "word/". BufferedText is set only while
							// that part is read and is reset to empty afterwards.
							DictionaryEntry keyValuePair = attributeEntries[A_0.GetAttribute("w:type")];
							string attribute = A_0.GetAttribute("w:val", attributeNames["w"]);
							bool isHeader = (string)keyValuePair.Key == "header";
							StreamHolder part = GetPackagePart("word/", keyValuePair.Value.ToString());
							BufferedText = string.Concat(keyValuePair.Value.ToString(), "x").Replace("x", string.Empty);
							ReadHeaderFooter(document.LastSection.HeadersFooters, part, attribute, isHeader);
							BufferedText = string.Empty;
							break;
						}
						case 2:
						{
							string breakType = A_0.GetAttribute("w:val", attributeNames["w"]);
							ApplySectionBreak(A_1 as Section, breakType);
							break;
						}
						case 3:
							ReadPageSize(A_0, A_1 as Section);
							break;
						case 4:
							ReadPageMargins(A_0, A_1 as Section);
							break;
						case 5:
							ReadSectionElement(A_0, A_1 as Section);
							break;
						case 6:
							spr.SetRightToLeft(true);
							break;
						case 7:
							ReadPageBorders(A_0, A_1 as Section);
							break;
						case 8:
							ReadGridPitch(A_0, A_1 as Section);
							break;
						case 9:
							ReadPageAlignment(A_0, A_1 as Section);
							break;
						case 10:
							ReadLineNumbering(A_0, A_1 as Section);
							break;
						case 11:
							ReadFootnoteSettings(A_0, true, true);
							break;
						case 12:
							ReadFootnoteSettings(A_0, false, true);
							break;
						case 13:
							ReadTextDirection(A_0, (IDocumentObject)(A_1 as Section));
							break;
						case 14:
							// A true rtlGutter adds FontScale to the right margin of the chosen
							// properties.
							if (ReadBooleanProperty(A_0))
							{
								spr.GetMargins().Right += FontScale;
							}
							break;
						case 15:
							ReadPageNumberStyle(A_0, A_1 as Section);
							break;
						case 16:
							spr.SetDifferentFirstPage(ReadBooleanProperty(A_0));
							break;
						case 17:
							// formProt is inverted: a true value makes form fields not editable.
							spr.SetFormFieldsEditable(!ReadBooleanProperty(A_0));
							break;
						case 18:
							ReadSectionProperties(A_0, A_1 as Section);
							break;
						}
					}
				}
			}
			// Each pass advances past the current node and then on to the next element. This runs
			// for unknown or non-element nodes too, so the loop always moves forward.
			A_0.Read();
			SkipToElement(A_0);
		}
	}
/// <summary>
/// Handles sectPrChange. An empty element adds no revision. Otherwise the author and date build a
/// FormatRevision2 around a fresh SectionProperties, and the section is marked as having a changed
/// format.
/// </summary>
private void ReadSectionProperties(XmlReader A_0, Section A_1)
{
		if (A_0.IsEmptyElement)
		{
			return;
		}
		string attribute = A_0.GetAttribute("w:author", attributeNames["w"]);
		DateTime date = ValueConverter2.ParseDateCurrent(A_0.GetAttribute("w:date", attributeNames["w"]));
		SectionProperties pare = new SectionProperties(A_1);
		A_1.SectPr.IsChangedFormat = true;
		A_1.SectPr.FormatRevision = new FormatRevision2(pare, attribute, date);
		A_0.Read();
		SkipToElement(A_0);
		// The nested sectPr is read with IsFirstRun true, so its values become the revision's
		// properties. The flag is cleared again once that call returns.
		if (A_0.LocalName == "sectPr")
		{
			IsFirstRun = true;
			ReadDocumentObject(A_0, (IDocumentObject)A_1);
			IsFirstRun = false;
		}
	}
/// <summary>
/// Reads one header or footer part into the object chosen by A_2 and A_3. "first" and "even" pick
/// those variants, and any other value, including null, picks the odd one. A_3 true selects the
/// header and false the footer. PopNamespace balances EnterNamespace even when no object is found
/// and nothing is read.
/// </summary>
private void ReadHeaderFooter(HeadersFooters A_0, StreamHolder A_1, string A_2, bool A_3)
{
		IDocumentObject documentObject = null;
		XmlReader reader = XmlReaderFactory.Create(A_1.BaseStream());
		EnterNamespace(reader, "body");
		switch (A_2)
		{
		case "first":
			documentObject = (A_3 ? A_0.FirstPageHeader : A_0.FirstPageFooter);
			break;
		case "even":
			documentObject = (A_3 ? A_0.EvenHeader : A_0.EvenFooter);
			break;
		case "default":
		default:
			documentObject = (A_3 ? A_0.OddHeader : A_0.OddFooter);
			break;
		}
		if (documentObject != null)
		{
			reader.MoveToContent();
			ReadDocumentElement(reader, documentObject);
		}
		PopNamespace();
	}
}
