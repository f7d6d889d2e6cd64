/*
 * Serializes three package parts to XML: a relationship list, the core (built-in) properties part
 * and the custom properties part. Each writer method swaps in its own namespace map and a new XML
 * writer over a fresh MemoryStream, fills it, and hands the stream to adis.afjq under a part name.
 * Because writer and namespaceMap are shared fields that each method replaces, the methods must
 * run one after another, never interleaved. EncodeName turns property text into an XML name token
 * before it is written.
 */
using System;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
	private void WriteCustomPart()
	{
		namespaceMap = adit.DocxNameSpace.aelb()["\u0090"];
		MemoryStream ams = new MemoryStream();
		writer = CreateXmlWriter(ams);
		// The counter is reset before NextNumberedId is used, so this part's ids come from a fresh
		// sequence rather than continuing from another part.
		ResetIdCounter();
		writer.vcr("\u0090", namespaceMap["\u0090"]);
		// These three relationships are written every time, whatever the document holds.
		WriteRelationship(ams, NextNumberedId(), "\u0090", "\u0090");
		WriteRelationship(ams, NextNumberedId(), "\u0090", "\u0090");
		WriteRelationship(ams, NextNumberedId(), "\u0090", "\u0090");
		// An empty custom property collection adds no relationship, the same as a missing one.
		if (adit.CustomDocumentProperties != null && adit.CustomDocumentProperties.Count > 0)
		{
			WriteRelationship(ams, NextNumberedId(), "\u0090", "\u0090");
		}
		if (adit.CustomUIPartContainer != null)
		{
			WriteRelationship(ams, NextNumberedId(), "\u0090", "\u0090");
		}
		writer.vcq();
		writer.vct();
		adis.afjq("\u0090", ams, false, FileAttributes.Archive);
	}

	private void WriteRelationship(Stream stream, string id, string type, string target)
	{
		writer.vcr("\u0090");
		writer.vco("\u0090", id);
		writer.vco("\u0090", type);
		// Vertical tab characters are stripped from the target along with the other substitutions
		// before it is written.
		writer.vco("\u0090", target.Replace("\u0090", "\u0090").Replace('\v'.ToString(), string.Empty).Replace("\u0090", "\u0090").Replace("\u0090", "\u0090"));
		// The extra attribute is added when the type matches one value, the target begins with
		// either of two prefixes, or the target is empty.
		if (type == "\u0090" || target.StartsWith("\u0090") || target.StartsWith("\u0090") || string.IsNullOrEmpty(target))
		{
			writer.vco("\u0090", "\u0090");
		}
		writer.vcq();
	}

	private void WriteCorePropertiesPart()
	{
		int num = default(int);
		BuiltinDocumentProperties builtinDocumentProperties = adit.BuiltinDocumentProperties;
		namespaceMap = adit.DocxNameSpace.aelb()["\u0090"];
		MemoryStream ams = new MemoryStream();
		writer = CreateXmlWriter(ams);
		writer.vco("\u0090", "\u0090", namespaceMap["\u0090"]);
		writer.vcp("\u0090", "\u0090", null, namespaceMap["\u0090"]);
		writer.vcp("\u0090", "\u0090", null, namespaceMap["\u0090"]);
		writer.vcp("\u0090", "\u0090", null, namespaceMap["\u0090"]);
		writer.vcp("\u0090", "\u0090", null, namespaceMap["\u0090"]);
		writer.vcp("\u0090", "\u0090", null, namespaceMap["\u0090"]);
		string text;
		if (builtinDocumentProperties != null)
		{
			if (builtinDocumentProperties.Title != null)
			{
				writer.vco("\u0090", "\u0090", namespaceMap["\u0090"]);
				// Title, Subject, Author and Category go through EncodeName, while Keywords,
				// Comments and LastAuthor are written as given.
				writer.vcp(EncodeName(builtinDocumentProperties.Title));
				writer.vcq();
			}
			if (builtinDocumentProperties.Subject != null)
			{
				writer.vco("\u0090", "\u0090", namespaceMap["\u0090"]);
				writer.vcp(EncodeName(builtinDocumentProperties.Subject));
				writer.vcq();
			}
			if (builtinDocumentProperties.Author != null)
			{
				writer.vco("\u0090", "\u0090", namespaceMap["\u0090"]);
				writer.vcp(EncodeName(builtinDocumentProperties.Author));
				writer.vcq();
			}
			if (builtinDocumentProperties.Keywords != null)
			{
				writer.vcr("\u0090", namespaceMap["\u0090"]);
				writer.vcp(builtinDocumentProperties.Keywords);
				writer.vcq();
			}
			if (builtinDocumentProperties.Comments != null)
			{
				writer.vco("\u0090", "\u0090", namespaceMap["\u0090"]);
				writer.vcp(builtinDocumentProperties.Comments);
				writer.vcq();
			}
			if (builtinDocumentProperties.LastAuthor != null)
			{
				writer.vcr("\u0090", namespaceMap["\u0090"]);
				writer.vcp(builtinDocumentProperties.LastAuthor);
				writer.vcq();
			}
			// DateTime.MinValue marks an unset print date, so no element is written; other values
			// are serialized as UTC.
			if (builtinDocumentProperties.LastPrinted != DateTime.MinValue)
			{
				writer.vcr("\u0090", namespaceMap["\u0090"]);
				string value = XmlConvert.ToString(builtinDocumentProperties.LastPrinted, XmlDateTimeSerializationMode.Utc);
				writer.vcp(value);
				writer.vcq();
			}
			if (builtinDocumentProperties.RevisionNumber != null)
			{
				writer.vcr("\u0090", namespaceMap["\u0090"]);
				// The revision defaults to 1 and is parsed only when it differs from one reserved
				// value. A parse failure is swallowed, so "7" writes 7 and "abc" writes 1.
				num = 1;
				if (builtinDocumentProperties.RevisionNumber != "\u0090")
				{
					try
					{
						num = int.Parse(builtinDocumentProperties.RevisionNumber);
					}
					catch
					{
					}
				}
				writer.vcp(num.ToString());
				writer.vcq();
			}
			if (builtinDocumentProperties.CreateDate != DateTime.Now)
			{
				writer.vco("\u0090", "\u0090", namespaceMap["\u0090"]);
				writer.vcp("\u0090", "\u0090", namespaceMap["\u0090"], "\u0090");
				text = null;
				text = XmlConvert.ToString(builtinDocumentProperties.CreateDate, XmlDateTimeSerializationMode.Utc);
				writer.vcp(text);
				writer.vcq();
			}
			if (builtinDocumentProperties.LastSaveDate != DateTime.Now)
			{
				writer.vco("\u0090", "\u0090", namespaceMap["\u0090"]);
				writer.vcp("\u0090", "\u0090", namespaceMap["\u0090"], "\u0090");
				text = XmlConvert.ToString(builtinDocumentProperties.LastSaveDate, XmlDateTimeSerializationMode.Utc);
				writer.vcp(text);
				writer.vcq();
			}
			if (builtinDocumentProperties.Category != null)
			{
				writer.vcr("\u0090", namespaceMap["\u0090"]);
				writer.vcp(EncodeName(builtinDocumentProperties.Category));
				writer.vcq();
			}
		}
		// This call pairs with the root element opened before the property elements.
		writer.vcq();
		writer.vct();
		adis.afjq("\u0090", ams, false, FileAttributes.Archive);
	}

	private void WriteCustomProperties()
	{
		namespaceMap = adit.DocxNameSpace.aelb()["\u0090"];
		MemoryStream ams = new MemoryStream();
		writer = CreateXmlWriter(ams);
		CustomDocumentProperties customDocumentProperties = adit.CustomDocumentProperties;
		writer.vcr("\u0090", namespaceMap["\u0090"]);
		writer.vcp("\u0090", "\u0090", null, namespaceMap["\u0090"]);
		// The counter is incremented before it is written, so the first property gets 2, the next
		// 3, and so on; skipped keys use no number.
		int num = 1;
		string text = string.Empty;
		if (customDocumentProperties != null)
		{
			foreach (string key in customDocumentProperties.CustomHash.Keys)
			{
				text = key;
				// Two reserved key names are skipped and never written as custom properties.
				if (text == "\u0090" || text == "\u0090")
				{
					continue;
				}
				writer.vcr("\u0090");
				writer.vco("\u0090", "\u0090");
				writer.vco("\u0090", text);
				num++;
				writer.vco("\u0090", num.ToString());
				DocumentProperty value = customDocumentProperties.cai(text);
				// A PropertyType not listed here leaves the property element with no value child,
				// yet it is still closed below.
				switch (value.PropertyType)
				{
				case PropertyType.Int32:
					writer.vcr("\u0090", namespaceMap["\u0090"]);
					writer.vcp(XmlConvert.ToString(value.Int32));
					writer.vcq();
					break;
				case PropertyType.Double:
					writer.vcr("\u0090", namespaceMap["\u0090"]);
					writer.vcp(XmlConvert.ToString(value.Double));
					writer.vcq();
					break;
				case PropertyType.Bool:
					writer.vcr("\u0090", namespaceMap["\u0090"]);
					writer.vcp(XmlConvert.ToString(value.Boolean));
					writer.vcq();
					break;
				case PropertyType.Int:
					writer.vcr("\u0090", namespaceMap["\u0090"]);
					writer.vcp(XmlConvert.ToString(value.Integer));
					writer.vcq();
					break;
				case PropertyType.AsciiString:
					writer.vcr("\u0090", namespaceMap["\u0090"]);
					writer.vcp(EncodeName(value.Text));
					writer.vcq();
					break;
				case PropertyType.String:
					writer.vcr("\u0090", namespaceMap["\u0090"]);
					writer.vcp(EncodeName(value.Text));
					writer.vcq();
					break;
				case PropertyType.DateTime:
				{
					writer.vcr("\u0090", namespaceMap["\u0090"]);
					string empty = string.Empty;
					// Dates are written in UTC form, the same as the core properties part.
					empty = XmlConvert.ToString(value.ToDateTime(), XmlDateTimeSerializationMode.Utc);
					writer.vcp(empty);
					writer.vcq();
					break;
				}
				}
				// This call pairs with the per-property element opened at the top of the loop,
				// whichever case ran.
				writer.vcq();
			}
		}
		writer.vcq();
		writer.vct();
		adis.afjq("\u0090", ams, true, FileAttributes.Archive);
	}

	/// <summary>
	/// A null or empty input becomes an empty string. Other text is escaped by
	/// XmlConvert.EncodeNmToken, so "My Title" becomes "My_x0020_Title". A single further
	/// substitution is then applied to the result.
	/// </summary>
	private string EncodeName(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			text = XmlConvert.EncodeNmToken(text);
		}
		else
		{
			text = string.Empty;
		}
		text = text.Replace("\u0090", "\u0090");
		return text;
	}
}
