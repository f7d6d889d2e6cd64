/*
 * Writes a sheet's style settings as XML through an XmlTextWriter, using the StyleRecord4 returned
 * by aizg.arfk(). WriteStyle emits three sibling elements: flags become attributes only when set,
 * and most numeric or enum values are written only when they differ from a fixed default. It then
 * calls WriteEdgeValues and WriteRows in that order. WriteEdgeValues builds six strings from three
 * sections each, runs every section through QualifyName, and writes one element with a text child
 * for each non-empty string. Every element and attribute name comes from CellsColor.b with a fixed
 * key.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HtmlConverter;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Style;

internal partial class SheetXmlWriter3
{
		/// <summary>
		/// Each of the three elements is opened and closed here, so the writer's nesting depth on
		/// return equals the depth on entry before the edge values and rows are appended.
		/// </summary>
		private void WriteStyle(XmlTextWriter writer)
		{
			int key = 15;
			StyleRecord4 style = aizg.arfk();
			// This element carries only boolean flags, each written as a fixed attribute when
			// true, so an all-false style yields an empty element.
			writer.WriteStartElement(CellsColor.b("", key));
			if (style.ngq())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			if (style.ngc())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			if (style.nfn())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			if (style.nfo())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			writer.WriteEndElement();

			// All six attributes are always written, whatever their values.
			writer.WriteStartElement(CellsColor.b("", key));
			writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.nga()));
			writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.ngd()));
			writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.nfp()));
			writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.ngg()));
			writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.nfx()));
			writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.nfw()));
			writer.WriteEndElement();

			writer.WriteStartElement(CellsColor.b("", key));
			if (style.nfm())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			// Values equal to the compared default are skipped; for example, ngr() returning 100
			// adds nothing, while 75 adds its converted value.
			if (style.ngp() != (FillPattern2)1)
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.ngp()));
			}
			if (style.nfs())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			if (style.nfl() != (BorderStyle5)2)
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.nfl()));
			}
			// When ngs() is false, both attributes are written together: the converted ngh() and a
			// fixed value.
			if (!style.ngs())
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(style.ngh()));
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			if (style.ngi() != 1)
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(style.ngi()));
			}
			if (style.ngj() != 1)
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(style.ngj()));
			}
			// Both attributes need a positive ngw() and nen false, so a zero or negative ngw()
			// writes neither.
			if (style.ngw() > 0 && !style.nen)
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(style.ngw()));
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(style.ngw()));
			}
			// Unlike its neighbours, ngo() is written with no default check.
			writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.ngo()));
			if ((int)style.ngk() != 0)
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(style.ngk()));
			}
			if (style.nff() != (CellFormat14)1)
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj((int)style.nff()));
			}
			if (style.ngr() != 100)
			{
				writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(style.ngr()));
			}
			// The string is written as it stands, and only null leaves the attribute out.
			string value = aizh.rnt;
			if (value != null)
			{
				writer.WriteAttributeString(CellsColor.b("", key), value);
			}
			writer.WriteEndElement();

			WriteEdgeValues(writer);
			WriteRows(writer);
		}

		/// <summary>
		/// Nothing is written unless at least one of the six combined strings has text.
		/// </summary>
		private void WriteEdgeValues(XmlTextWriter writer)
		{
			int key = 15;
			StyleRecord4 style = aizg.arfk();
			// Sections 0, 1 and 2 are joined in that order, and null sections add nothing because
			// QualifyName returns "" for them.
			string first = this.QualifyName(style.nfd(0), 0) + this.QualifyName(style.nfd(1), 1) + this.QualifyName(style.nfd(2), 2);
			string second = this.QualifyName(style.ngq(0), 0) + this.QualifyName(style.ngq(1), 1) + this.QualifyName(style.ngq(2), 2);
			string third = this.QualifyName(style.nfp(0), 0) + this.QualifyName(style.nfp(1), 1) + this.QualifyName(style.nfp(2), 2);
			string fourth = this.QualifyName(style.nff(0), 0) + this.QualifyName(style.nff(1), 1) + this.QualifyName(style.nff(2), 2);
			string fifth = this.QualifyName(style.nfm(0), 0) + this.QualifyName(style.nfm(1), 1) + this.QualifyName(style.nfm(2), 2);
			string sixth = this.QualifyName(style.ngz(0), 0) + this.QualifyName(style.ngz(1), 1) + this.QualifyName(style.ngz(2), 2);

			// Returning here before the start tag means an all-empty style leaves no element
			// behind.
			if (first.Length <= 0 && second.Length <= 0 && third.Length <= 0 && fourth.Length <= 0 && fifth.Length <= 0 && sixth.Length <= 0)
			{
				return;
			}

			writer.WriteStartElement(CellsColor.b("", key));
			if (style.nhb())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			if (style.nhc())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			if (!style.nhd())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			if (!style.nfe())
			{
				writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
			}
			// Children go out in the order fifth, sixth, third, fourth, first, second, which
			// differs from the order the strings were built.
			if (fifth.Length > 0)
			{
				this.WriteTextElement(writer, CellsColor.b("", key), fifth);
			}
			if (sixth.Length > 0)
			{
				this.WriteTextElement(writer, CellsColor.b("", key), sixth);
			}
			if (third.Length > 0)
			{
				this.WriteTextElement(writer, CellsColor.b("", key), third);
			}
			if (fourth.Length > 0)
			{
				this.WriteTextElement(writer, CellsColor.b("", key), fourth);
			}
			if (first.Length > 0)
			{
				this.WriteTextElement(writer, CellsColor.b("", key), first);
			}
			if (second.Length > 0)
			{
				this.WriteTextElement(writer, CellsColor.b("", key), second);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Cuts text to its first 255 characters; for example, a 300-character string comes back
		/// with 255, while null and shorter strings come back unchanged.
		/// </summary>
		private static string LimitLength(string text)
		{
			if (text != null && text.Length > 255)
			{
				text = text.Substring(0, 255);
			}
			return text;
		}

		/// <summary>
		/// Returns "" for null so callers can concatenate results directly. For sections 0 to 2,
		/// the lookup string is prepended unless the upper-cased text already contains the searched
		/// string; any other section number returns the text unchanged.
		/// </summary>
		private string QualifyName(string text, int section)
		{
			int key = 14;
			string result = text;
			if (text == null)
			{
				return "";
			}
			switch (section)
			{
			case 0:
				if (text.ToUpper().IndexOf(CellsColor.b("", key)) == -1)
				{
					result = CellsColor.b("", key) + text;
				}
				break;
			case 1:
				if (text.ToUpper().IndexOf(CellsColor.b("", key)) == -1)
				{
					result = CellsColor.b("", key) + text;
				}
				break;
			case 2:
				if (text.ToUpper().IndexOf(CellsColor.b("", key)) == -1)
				{
					result = CellsColor.b("", key) + text;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Adds an extra attribute, with a null namespace, when the text starts or ends with the
		/// looked-up string. WriteString then escapes XML special characters in the content.
		/// </summary>
		private void WriteTextElement(XmlTextWriter writer, string name, string text)
		{
			int key = 4;
			writer.WriteStartElement(name);
			if (text.StartsWith(CellsColor.b("", key)) || text.EndsWith(CellsColor.b("", key)))
			{
				writer.WriteAttributeString(CellsColor.b("", key), null, CellsColor.b("", key));
			}
			writer.WriteString(text);
			writer.WriteEndElement();
		}
}
