/*
 * Serializes document metadata as XML and stores it in the compound file, and also holds two
 * helpers that decide which styles are written and which text stands for a tab leader. Each
 * property writer makes its own MemoryStream, points the shared xmlWriter field at a new writer
 * over it, writes one root element, flushes, and passes the stream to compoundFile.llx. Because
 * xmlWriter is replaced each time, any earlier writer must be finished before either property
 * method runs.
 */
using System;
using System.IO;
using System.Xml;

using Spire.CompoundFile.Doc;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Core.Biff_Records;


internal partial class DocumentXmlWriter : IDisposable
{
	#region Methods

	private void WriteCustomProperties()
	{
		MemoryStream customDocMemoryStream = new MemoryStream();
		// This overwrites the xmlWriter field, so later writes in this method go to
		// customDocMemoryStream.
		xmlWriter = CreateXmlWriter(customDocMemoryStream);
		CustomDocumentProperties customProp = msg.CustomDocumentProperties;

		xmlWriter.WriteStartElement(US, CDP);
		xmlWriter.WriteAttributeString(CDP, US, null, US );

		// index is pre-incremented before use, so the first written property gets 2, the next 3,
		// and so on. Skipped names do not consume a number.
		int index = 1;
		string oldName = string.Empty;

		if (customProp != null)
		{
			foreach(string name in customProp.CustomHash.Keys) 
			{
				string propertyName = name;
				oldName = propertyName;
				// Keys equal to the compared name are left out entirely, and no element is opened
				// for them.
				if (oldName == US || oldName == US)
				{
					continue;
				}
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteAttributeString(US, US);
				xmlWriter.WriteAttributeString(US, propertyName);
				xmlWriter.WriteAttributeString(US, (++index).ToString());
				// The value is looked up again by name through bdn, and its PropertyType selects
				// the typed child element.
				DocumentProperty prop = customProp.bdn(oldName);

				PropertyType type = prop.PropertyType;
				switch (type)
				{
					case PropertyType.Bool:
						xmlWriter.WriteStartElement(US, US);
						xmlWriter.WriteString(XmlConvert.ToString(prop.Boolean));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.DateTime:
						xmlWriter.WriteStartElement(US, US);
						string datetimeValue = String.Empty;
						// The date is written in UTC form by XmlConvert, for example with a
						// trailing Z.
						datetimeValue = XmlConvert.ToString(prop.ToDateTime(), XmlDateTimeSerializationMode.Utc);
						xmlWriter.WriteString(datetimeValue);
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Double:
						xmlWriter.WriteStartElement(US, US);
						xmlWriter.WriteString(XmlConvert.ToString(prop.Double));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Int32:
						xmlWriter.WriteStartElement(US, US);
						xmlWriter.WriteString(XmlConvert.ToString(prop.Int32));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.Int:
						xmlWriter.WriteStartElement(US, US);
						xmlWriter.WriteString(XmlConvert.ToString(prop.Integer));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.String:
						xmlWriter.WriteStartElement(US, US);
						xmlWriter.WriteString(EncodeName(prop.Text));
						xmlWriter.WriteEndElement();
						break;
					case PropertyType.AsciiString:
						xmlWriter.WriteStartElement(US, US);
						xmlWriter.WriteString(EncodeName(prop.Text));
						xmlWriter.WriteEndElement();
						break;
				}
				// This closes the property element even when no case matched, so an unlisted type
				// yields a property with no value child.
				xmlWriter.WriteEndElement();
			}
		}

		// This closes the root element, and Flush pushes buffered XML into the stream before it is
		// handed over.
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		compoundFile.llx(CDP, customDocMemoryStream, true, FileAttributes.Archive);
	}

	private string EncodeName(string propValue)
	{
		// Null and empty values both become an empty string, so the caller always writes some
		// text.
		if (string.IsNullOrEmpty(propValue))
			return string.Empty;
		// EncodeNmToken escapes characters that are not allowed in an XML name token as _xHHHH_
		// sequences.
		string xmlEncodedString = XmlConvert.EncodeNmToken(propValue);
		xmlEncodedString = xmlEncodedString.Replace(US, US);
		return xmlEncodedString;
	}

	private void WriteBuiltinProperties()
	{
		MemoryStream memoryStream = new MemoryStream();
		BuiltinDocumentProperties builtinData = msg.BuiltinDocumentProperties;

		// Like the custom writer, this replaces the shared xmlWriter with one over a fresh stream.
		xmlWriter = CreateXmlWriter(memoryStream);

		xmlWriter.WriteStartElement(US, US);
		xmlWriter.WriteAttributeString(US, US, null, US );

		// MinValue for numbers and times, and null for strings, mark a property as absent, so its
		// element is skipped.
		if (builtinData != null)
		{
			if (builtinData.Template != null)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.Template);
				xmlWriter.WriteEndElement();
			}
			if (builtinData.TotalEditingTime != TimeSpan.MinValue)
			{
				xmlWriter.WriteStartElement(US);
				TimeSpan totalEditTime = builtinData.TotalEditingTime;
				// TotalMinutes is a double, so 90 seconds is written as 1.5, formatted with the
				// current culture.
				xmlWriter.WriteString(totalEditTime.TotalMinutes.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinData.PageCount != Int32.MinValue)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.PageCount.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinData.WordCount != Int32.MinValue)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.WordCount.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinData.CharCount != Int32.MinValue)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.CharCount.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinData.CharCountWithSpace != Int32.MinValue)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.CharCountWithSpace.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinData.ApplicationName != null)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.ApplicationName);
				xmlWriter.WriteEndElement();
			}
			if (builtinData.DocSecurity != Int32.MinValue)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.DocSecurity.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinData.LinesCount != Int32.MinValue)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.LinesCount.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinData.ParagraphCount != Int32.MinValue)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.ParagraphCount.ToString());
				xmlWriter.WriteEndElement();
			}
			if (builtinData.Manager != null)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.Manager);
				xmlWriter.WriteEndElement();
			}
			if (builtinData.Company != null)
			{
				xmlWriter.WriteStartElement(US);
				xmlWriter.WriteString(builtinData.Company);
				xmlWriter.WriteEndElement();
			}
			// This element is written whenever builtinData exists, unlike the guarded ones above.
			xmlWriter.WriteStartElement(US);
			xmlWriter.WriteString(GetCompatibilityLevel() + US);
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		compoundFile.llx(US, memoryStream, true, FileAttributes.Archive);


	}

	/// <summary>
	/// Returns true for a few specific name and style-type pairs, or for any style whose StyleDocId
	/// is 0. Every other style returns false.
	/// </summary>
	private bool ShouldWriteStyle(Style docStyle)
	{
		string styleName = docStyle.Name;

		// StyleType is cast to int and compared with 0, its zero-valued member.
		if (styleName == US && (int)docStyle.StyleType == 0)
			return true;

		if (styleName == US && docStyle.StyleType == StyleType.CharacterStyle)
			return true;

		if ((styleName == US || styleName == US) && docStyle.StyleType == StyleType.TableStyle)
			return true;

		// This test checks TypeCode rather than StyleType.
		if (styleName == US && docStyle.TypeCode == WordStyleType.ListStyle)
			return true;


		if (docStyle.StyleDocId == 0)
			return true;

		return false;
	}

	private String TabLeaderText(TabLeader leaderChar)
	{
		// Leaders without a case of their own, including none, fall through to the default text.
		switch (leaderChar)
		{
			case TabLeader.Dotted: return US;
			case TabLeader.Hyphenated: return US;
			case TabLeader.Single: return US;
			case TabLeader.Heavy: return US;
			default: return US;
		}
	}

	#endregion
}
