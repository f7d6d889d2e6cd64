/*
 * Reads the attributes and child elements of one XML properties element into a ShapeFormat2 taken
 * from the target's Borders(). Recognised values are parsed and applied to that format. When the
 * target's options context exists, the raw attribute strings and the serialized child elements are
 * also copied into the numbered text slots of its TextBlock. ReadCell reads all attributes before
 * any child elements, and the line-style branch depends on that order. ReadAttributes handles the
 * attributes of two kinds of child element, with its bool choosing the setters.
 */
using System;
using System.Xml;
using System.Drawing;

internal partial class CellStyleReader
{
	/// <summary>
	/// Applies each matching attribute of A_0 to A_1, and A_2 picks the setter family for the
	/// parsed value. For example, with true the first matching attribute calls Rotation, while with
	/// false the same parsed value calls Indent. Attributes that match no name are ignored.
	/// </summary>
	private void ReadAttributes(XmlElement A_0, ShapeFormat2 A_1, bool A_2)
	{
		System.Collections.IEnumerator enumerator = default(System.Collections.IEnumerator);
		try
		{
			enumerator = A_0.Attributes.GetEnumerator();
			while (enumerator.MoveNext())
			{
				XmlAttribute xmlAttribute = (XmlAttribute)enumerator.Current;
				string localName = xmlAttribute.LocalName;
				string value = xmlAttribute.Value;
				int num = 12;

				if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
				{
					if (A_2)
					{
						A_1.Rotation(EnumTextConverter2.ClassifyStatus(value));
					}
					else
					{
						A_1.Indent(EnumTextConverter2.ClassifyStatus(value));
					}
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
				{
					if (A_2)
					{
						A_1.HorizontalAlign(EnumTextConverter2.ClassifyConversion(value));
					}
					else
					{
						A_1.TextWrap(EnumTextConverter2.ClassifyConversion(value));
					}
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
				{
					if (A_2)
					{
						A_1.VerticalAlign(EnumTextConverter2.ClassifyScan(value));
					}
					else
					{
						A_1.VerticalJustify(EnumTextConverter2.ClassifyScan(value));
					}
				}
			}
		}
		finally
		{
			// The attribute enumerator is disposed only when it implements IDisposable, so both
			// kinds of enumerator go through the same loop.
			if (enumerator is System.IDisposable)
			{
				(enumerator as IDisposable).Dispose();
			}
		}
	}
	/// <summary>
	/// Copies attribute values and child elements from A_0 into the border format of A_1.Target,
	/// and into text slots when a context exists.
	/// </summary>
	private void ReadCell(XmlElement A_0, ShapeLayout2 A_1)
	{
		// a stays null when the options context is missing, and values then reach only the format.
		TextBlock a = null;
		if (A_1.Target.Offset.Options.Context != null)
		{
			a = A_1.Target.Offset.Options.Context.Options.CustomProperties;
		}
		ShapeFormat2 format = A_1.Target.Borders();
		System.Collections.IEnumerator enumerator = default(System.Collections.IEnumerator);
		try
		{
			enumerator = A_0.Attributes.GetEnumerator();
			while (enumerator.MoveNext())
			{
				XmlAttribute xmlAttribute = (XmlAttribute)enumerator.Current;
				string attributeName = xmlAttribute.LocalName;
				string value = xmlAttribute.Value;

				if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					if (a != null)
					{
						a.Text01 = value;
					}
					// The text is parsed as an integer and passed through EmuToPoints before it
					// becomes the line width.
					format.LineWidth(EnumTextConverter2.EmuToPoints(EnumTextConverter2.ParseInt(value)));
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					if (a != null)
					{
						a.Text03 = value;
					}
					format.FillMode(EnumTextConverter2.ParseValueFormat(value));
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					// This attribute is only recorded, not applied. The line-style branch further
					// down reads it back from Text02, so this attribute loop must run before the
					// child loop.
					if (a != null)
					{
						a.Text02 = value;
					}
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					if (a != null)
					{
						a.Text04 = value;
					}
				}
			}
		}
		finally
		{
			if (enumerator is System.IDisposable)
			{
				(enumerator as IDisposable).Dispose();
			}
		}
		XmlNodeList childNodes = A_0.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			// Text, comment and other non-element nodes are skipped.
			if (!(childNodes[i] is XmlElement)) continue;
			XmlElement xmlElement = (XmlElement)childNodes[i];
			string localName = xmlElement.LocalName;

			if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text05 = XmlElementSerializer.ToXmlString(xmlElement);
				}
				// When this child is present, the format is made invisible, and its content is
				// kept only as serialized XML.
				format.Visible(false);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text06 = XmlElementSerializer.ToXmlString(xmlElement);
				}
				// The colour child is parsed by ColorParser, which also fills bindings with extra
				// properties such as alpha.
				XmlTextReader reader = CreateElementReader(xmlElement);
				BindingCollection bindings = new BindingCollection();
				ColorValue2 color = ColorParser.Read(reader, bindings);
				// The parsed colour is resolved against the workbook to an ARGB integer before it
				// becomes a System.Drawing.Color.
				format.FillColor(System.Drawing.Color.FromArgb(color.ResolveArgb(workbook)));
				object alpha = bindings.pnd(PropertyKey.Alpha);
				if (alpha != null)
				{
					// Alpha is scaled by 100000, so a stored 50000 gives an opacity of 0.5. When
					// there is no alpha binding, the opacity is left unchanged.
					format.Opacity((int)alpha / 100000.0);
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text07 = XmlElementSerializer.ToXmlString(xmlElement);
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text08 = XmlElementSerializer.ToXmlString(xmlElement);
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text09 = XmlElementSerializer.ToXmlString(xmlElement);
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text11 = XmlElementSerializer.ToXmlString(xmlElement);
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text12 = XmlElementSerializer.ToXmlString(xmlElement);
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text13 = XmlElementSerializer.ToXmlString(xmlElement);
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text14 = XmlElementSerializer.ToXmlString(xmlElement);
				}
				// This call and the next one share the same helper, but true and false route the
				// parsed values to different setters on the format.
				ReadAttributes(xmlElement, format, true);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text15 = XmlElementSerializer.ToXmlString(xmlElement);
				}
				ReadAttributes(xmlElement, format, false);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				if (a != null)
				{
					a.Text10 = XmlElementSerializer.ToXmlString(xmlElement);
				}
				// The attribute is read from the child element itself, not from A_0.
				string lineValue = EnumTextConverter2.GetAttributeValue(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
				// For this one value, the choice between RoundDot and SquareDot depends on the
				// Text02 string recorded during the attribute pass.
				if (lineValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					if (a.Text02 != null && a.Text02 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
					{
						format.LineStyle(ChartMarkerKind.RoundDot);
					}
					else
					{
						format.LineStyle(ChartMarkerKind.SquareDot);
					}
				}
				else if (lineValue != null)
				{
					// Any other value is mapped by ParseKeyword, and a null value leaves the line
					// style untouched.
					format.LineStyle(EnumTextConverter2.ParseKeyword(lineValue));
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				// This child is only kept as serialized XML, and nothing from it is applied to the
				// format.
				if (a != null)
				{
					a.Text16 = XmlElementSerializer.ToXmlString(xmlElement);
				}
			}
		}
	}
}
