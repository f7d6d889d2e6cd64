/*
 * Reads style settings from an XML element into a ParseContext2. When context.almj is set, it
 * reads a nested value layout; otherwise it walks the element's direct children. The two-argument
 * ReadRecord picks the path and hands child records to the three-argument overload. That
 * overload's bool decides whether values land in the primary field set or the secondary one.
 * Integers come through ValueConverter4.adtl and doubles through adtk, and some integers also pass
 * through adrv with aywn.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class StyleReader
{
	/// <summary>
	/// Returns true only when the child walk meets the name that sets found; the almj path always
	/// returns false after filling context fields.
	/// </summary>
	private bool ReadRecord(System.Xml.XmlElement element, ParseContext2 context)
	{
		bool found = false;
		if (context.almj)
		{
			context.almk = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9);
			System.Xml.XmlElement source = null;
			// If the element itself matches, the source is looked up inside it. Otherwise a
			// container is found first, and a second lookup is tried when the first gives null.
			if (element.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
			{
				source = ValueConverter4.adru(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
			}
			else
			{
				System.Xml.XmlElement container = ValueConverter4.adru(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
				if (container == null)
				{
					container = ValueConverter4.adru(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
				}
				if (container != null)
				{
					source = ValueConverter4.adru(container, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
				}
			}
			// Without a source nothing more is read, though almk has already been set above.
			if (source == null)
			{
				return found;
			}
			System.Xml.XmlElement valueElement = ValueConverter4.adru(source, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
			// Any exception while parsing is swallowed, so a bad number keeps whatever was set
			// before it and reading goes on to the detail element.
			try
			{
				if (valueElement != null)
				{
					string indexText = ValueConverter4.adrv(valueElement, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
					if (indexText != null)
					{
						context.almd = ValueConverter4.adtl(indexText);
					}
					string sizeText = ValueConverter4.adrv(valueElement, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
					double size = ValueConverter4.adtk(sizeText);
					// Cast only below int.MaxValue: 12.7 becomes 12 by truncation, while 3e9 or
					// NaN leave alme untouched.
					if (size < 2147483647.0)
					{
						context.alme = (int)size;
					}
				}
			}
			catch
			{
			}
			// A missing detail element ends the read, and almf and almg keep their earlier values.
			System.Xml.XmlElement detail = ValueConverter4.adru(source, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
			if (detail == null)
			{
				return found;
			}
			string firstText = ValueConverter4.adrv(detail, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
			if (firstText != null)
			{
				context.almf = ValueConverter4.adtl(firstText);
			}
			string secondText = ValueConverter4.adrv(detail, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
			if (secondText != null)
			{
				context.almg = ValueConverter4.adtl(secondText);
			}
			return found;
		}

		// Records the element's own local name before scanning its children.
		context.almk = element.LocalName;
		context.allo = ValueConverter4.adrv(element, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
		System.Xml.XmlNodeList children = element.ChildNodes;
		// Only element children count, so text, comment and whitespace nodes are skipped. Names
		// are tested in order and the first matching branch wins.
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is System.Xml.XmlElement))
			{
				continue;
			}
			System.Xml.XmlElement child = (System.Xml.XmlElement)children[index];
			string name = child.LocalName;
			if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
			{
				// Same child layout either way: true stores into the primary field set, false into
				// the secondary one.
				ReadRecord(child, context, true);
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
			{
				ReadRecord(child, context, false);
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
			{
				string firstText = ValueConverter4.adrv(child, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
				if (firstText != null)
				{
					int first = ValueConverter4.adtl(firstText);
					context.almb = ValueConverter4.adrv(first, aywn);
				}
				string secondText = ValueConverter4.adrv(child, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
				if (secondText != null)
				{
					int second = ValueConverter4.adtl(secondText);
					context.almc = ValueConverter4.adrv(second, aywn);
				}
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9) && context.almd == 0)
			{
				// Reached only while almd is still 0. A child that sets a nonzero almd blocks
				// later ones, but a value converting to 0 lets the next child overwrite it.
				string indexText = ValueConverter4.adrv(child, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
				if (indexText != null)
				{
					int indexValue = ValueConverter4.adtl(indexText);
					context.almd = ValueConverter4.adrv(indexValue, aywn);
				}
				string sizeText = ValueConverter4.adrv(child, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
				if (sizeText != null)
				{
					int sizeValue = ValueConverter4.adtl(sizeText);
					context.alme = ValueConverter4.adrv(sizeValue, aywn);
				}
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9))
			{
				// found stays true once set, and the remaining children are still read.
				found = true;
			}
		}
		return found;
	}

	/// <summary>
	/// Each named child writes one field: allp, allq, allr, alls, allx or ally when primary is
	/// true, and allt, allu, allv, allw, allz or alma otherwise. Children with no matching name
	/// change nothing.
	/// </summary>
	private void ReadRecord(System.Xml.XmlElement element, ParseContext2 context, bool primary)
	{
		System.Xml.XmlNodeList children = element.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is System.Xml.XmlElement))
			{
				continue;
			}
			System.Xml.XmlElement child = (System.Xml.XmlElement)children[index];
			string name = child.LocalName;
			string text = XmlHelper.GetInnerText(child);
			if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7))
			{
				int value = ValueConverter4.adtl(text);
				if (primary)
				{
					context.allp = value;
				}
				else
				{
					context.allt = value;
				}
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7))
			{
				int color = ValueConverter4.adrv(ValueConverter4.adtl(text), aywn);
				if (primary)
				{
					context.allq = color;
				}
				else
				{
					context.allu = color;
				}
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7))
			{
				int style = ValueConverter4.adtl(text);
				if (primary)
				{
					context.allr = style;
				}
				else
				{
					context.allv = style;
				}
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7))
			{
				int converted = ValueConverter4.adrv(ValueConverter4.adtl(text), aywn);
				if (primary)
				{
					context.alls = converted;
				}
				else
				{
					context.allw = converted;
				}
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7))
			{
				double width = ValueConverter4.adtk(text);
				if (primary)
				{
					context.allx = width;
				}
				else
				{
					context.allz = width;
				}
			}
			else if (name == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 7))
			{
				double spacing = ValueConverter4.adtk(text);
				if (primary)
				{
					context.ally = spacing;
				}
				else
				{
					context.alma = spacing;
				}
			}
		}
	}

	/// <summary>
	/// Returns the pendingItems list itself, not a copy, so changes a caller makes are seen by this
	/// reader.
	/// </summary>
	internal System.Collections.ArrayList GetChildNodes()
	{
		return pendingItems;
	}
}
