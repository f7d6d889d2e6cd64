/*
 * Writes document metadata into XML parts of an output archive and supplies the text used for
 * styles and tab stops. Each of the two writer methods creates a new memory stream, points the
 * shared xmlWriter field at it through CreateWriter, writes one root element with its children,
 * flushes, and passes the stream to archive.CreateStream. Because both methods reassign xmlWriter,
 * no other writing through that field should be going on while either one runs. ExportStyle
 * decides whether a style is written, and the two tab helpers turn enum values into output text,
 * with a fallback text for values they don't list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using WelriTec;
using PropertyType = Spire.CompoundFile.Doc.PropertyType;

internal partial class WordSerializer : IDisposable
{
	/// <summary>
	/// Writes one element per custom property key and names each by its key. Each element gets a
	/// running id and a typed value child chosen by the property's type.
	/// </summary>
	private void WriteCustomProperties()
	{
		string name = null;

		DocumentProperty p = null;

		CustomDocumentProperties properties;
		// This starts at 1 but is pre-incremented before each use, so the first written property
		// gets id 2, the next 3, and so on. Skipped keys use up no id.
		int propertyId = 1;

		System.IO.MemoryStream m = new System.IO.MemoryStream();
		xmlWriter = CreateWriter(m);

		properties = document.CustomDocumentProperties;

		xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), null, BookmarkStart.b("", 7));

		name = string.Empty;

		// With no collection the root is still opened and closed, so the stream holds an empty
		// root element.
		if (properties != null)
		{
			foreach (string item in properties.CustomHash.Keys)
			{
				name = item;
				// A key equal to either reserved name is skipped whole: no element is written and
				// propertyId is not advanced.
				if (name == BookmarkStart.b("", 7) || name == BookmarkStart.b("", 7))
					continue;

				p = properties[name];

				xmlWriter.WriteStartElement(BookmarkStart.b("", 7));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), name);
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), (++propertyId).ToString());

				PropertyType type = p.PropertyType;

				// A type not in these seven cases reaches default, so the property element still
				// gets its three attributes but no value child.
				switch (type)
				{
					case PropertyType.String:
						xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
						xmlWriter.WriteString(EscapeSpecialChars(p.Text));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.AsciiString:
						xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
						xmlWriter.WriteString(EscapeSpecialChars(p.Text));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.DateTime:
						xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
						string dt = string.Empty;
						// Utc mode converts the value to UTC before formatting, so a local time is
						// written shifted to its UTC equivalent.
						dt = XmlConvert.ToString(p.ToDateTime(), XmlDateTimeSerializationMode.Utc);
						xmlWriter.WriteString(dt);
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Bool:
						xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
						// XmlConvert writes culture-invariant text such as "true" or "false", so
						// the output does not depend on the thread culture. The same holds for the
						// numeric cases below.
						xmlWriter.WriteString(XmlConvert.ToString(p.Boolean));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Double:
						xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
						xmlWriter.WriteString(XmlConvert.ToString(p.Double));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Int32:
						xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
						xmlWriter.WriteString(XmlConvert.ToString(p.Int32));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Int:
						xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));
						xmlWriter.WriteString(XmlConvert.ToString(p.Integer));
						xmlWriter.WriteEndElement();
						break;
					default:
						break;
				}
				// Closes the property element opened before the switch, including when default
				// wrote no value child.
				xmlWriter.WriteEndElement();
			}
		}

		xmlWriter.WriteEndElement();
		// Flushing moves buffered output into m before the archive takes the stream.
		xmlWriter.Flush();

		archive.CreateStream(BookmarkStart.b("", 7), m, true, System.IO.FileAttributes.Archive);
	}

	/// <summary>
	/// Returns an empty string for null or empty input, so WriteString never receives null.
	/// </summary>
	private string EscapeSpecialChars(string s)
	{
		if (string.IsNullOrEmpty(s))
			return string.Empty;

		// EncodeNmToken replaces each character that is not allowed in an XML name token with an
		// _xHHHH_ escape, so "a b" becomes "a_x0020_b".
		s = XmlConvert.EncodeNmToken(s);
		s = s.Replace("'", "&amp;");

		return s;
	}


	/// <summary>
	/// Writes built-in properties that have a value. Null strings, an int.MinValue count or a
	/// TimeSpan.MinValue editing time mean unset, and that element is left out.
	/// </summary>
	private void WriteAppExtendedProperties()
	{
		MemoryStream ms = new MemoryStream();
		BuiltinDocumentProperties properties;

		properties = document.BuiltinDocumentProperties;

		xmlWriter = CreateWriter(ms);
		xmlWriter.WriteStartElement(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), null, BookmarkStart.b("", 16));

		if (properties != null)
		{
			if (properties.Template != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.Template);
				xmlWriter.WriteEndElement();
			}

			if (properties.TotalEditingTime != TimeSpan.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				// Written as total minutes, which may have a fraction: 1 hour 30 minutes gives
				// "90" and 90 seconds gives "1.5".
				xmlWriter.WriteString(properties.TotalEditingTime.TotalMinutes.ToString());
				xmlWriter.WriteEndElement();
			}

			if (properties.PageCount != int.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.PageCount.ToString());
				xmlWriter.WriteEndElement();
			}

			if (properties.WordCount != int.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.WordCount.ToString());
				xmlWriter.WriteEndElement();
			}

			if (properties.CharCount != int.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.CharCount.ToString());
				xmlWriter.WriteEndElement();
			}

			if (properties.CharCountWithSpace != int.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.CharCountWithSpace.ToString());
				xmlWriter.WriteEndElement();
			}

			if (properties.ApplicationName != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.ApplicationName);
				xmlWriter.WriteEndElement();
			}

			if (properties.DocSecurity != int.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.DocSecurity.ToString());
				xmlWriter.WriteEndElement();
			}

			if (properties.LinesCount != int.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.LinesCount.ToString());
				xmlWriter.WriteEndElement();
			}

			if (properties.ParagraphCount != int.MinValue)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.ParagraphCount.ToString());
				xmlWriter.WriteEndElement();
			}

			if (properties.Manager != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.Manager);
				xmlWriter.WriteEndElement();
			}

			if (properties.Company != null)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
				xmlWriter.WriteString(properties.Company);
				xmlWriter.WriteEndElement();
			}

			// Written whenever the property collection exists, as GetFormatVersion() followed by a
			// fixed suffix, whatever the other fields hold.
			xmlWriter.WriteStartElement(BookmarkStart.b("", 16));
			xmlWriter.WriteString(GetFormatVersion() + BookmarkStart.b("", 16));
			xmlWriter.WriteEndElement();
		}

		xmlWriter.WriteEndElement();
		xmlWriter.Flush();

		archive.CreateStream(BookmarkStart.b("", 16), ms, true, System.IO.FileAttributes.Archive);

	}

	/// <summary>
	/// Returns true when the style should be exported. Four name and type pairs are always
	/// exported. Any other style is exported only when its StyleDocId is 0, so the name checks only
	/// matter for styles with a nonzero StyleDocId.
	/// </summary>
	private bool ExportStyle(WelriTec.Documents.Style style)
	{
		string name = style.Name;

		// StyleType == 0 compares against the enum member with value zero.
		if (name == BookmarkStart.b("", 3) && style.StyleType == 0)
			return true;

		if (name == BookmarkStart.b("", 3) && style.StyleType == WelriTec.Documents.StyleType.CharacterStyle)
			return true;

		if ((name == BookmarkStart.b("", 3) || name == BookmarkStart.b("", 3)) && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
			return true;

		if (name == BookmarkStart.b("", 3) && style.TypeCode == WelriTec.Core.Biff_Records.WordStyleType.ListStyle)
			return true;

		if (style.StyleDocId != 0)
			return false;

		return true;
	}

	/// <summary>
	/// Maps four leader kinds to their own text. Any other value, including values outside the
	/// enum, gets the default text.
	/// </summary>
	private string TabLeaderToString(WelriTec.Documents.TabLeader leader)
	{
		switch (leader)
		{
			case WelriTec.Documents.TabLeader.Dotted:
				return BookmarkStart.b("", 5);
			case WelriTec.Documents.TabLeader.Hyphenated:
				return BookmarkStart.b("", 5);
			case WelriTec.Documents.TabLeader.Single:
				return BookmarkStart.b("", 5);
			case WelriTec.Documents.TabLeader.Heavy:
				return BookmarkStart.b("", 5);
			default:
				return BookmarkStart.b("", 5);
		}
	}

	/// <summary>
	/// Maps six justification kinds to their own text. Any other value gets the default text, so
	/// this method never throws and never returns null.
	/// </summary>
	private string TabJustificationToString(WelriTec.Documents.TabJustification justification)
	{
		switch (justification)
		{
			case WelriTec.Documents.TabJustification.Left:
				return BookmarkStart.b("", 13);
			case WelriTec.Documents.TabJustification.Centered:
				return BookmarkStart.b("", 13);
			case WelriTec.Documents.TabJustification.Right:
				return BookmarkStart.b("", 13);
			case WelriTec.Documents.TabJustification.Decimal:
				return BookmarkStart.b("", 13);
			case WelriTec.Documents.TabJustification.Bar:
				return BookmarkStart.b("", 13);
			case WelriTec.Documents.TabJustification.List:
				return BookmarkStart.b("", 13);
			default:
				return BookmarkStart.b("", 13);
		}
	}
}
