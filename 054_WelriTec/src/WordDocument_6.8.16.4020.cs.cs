/*
 * Reads a word-processing XML stream into a document. ParseDocumentBody walks the root element's
 * children, hands each one to a defaults, latent-styles or style reader, and then runs the
 * base-style, linking and list-style passes in that order. ReadPicture turns picture markup into a
 * DocPicture, sizes it from an inline style string, and registers it by id. Pattern names map to
 * ListPatternType values, and from those a list style is classed as bulleted or numbered and given
 * a generated name. The methods share the document, the namespaceUris lookup and a namespace
 * context, which EnterNamespace opens and ExitNamespace closes.
 */
using System;
using Spire.License;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Web;
using WelriTec;
using System.Drawing;
using System.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
internal partial class CharacterFormatReader : System.IDisposable {
	/// <summary>
	/// The comparisons run top to bottom and the first match wins. Any value that matches none of
	/// them falls through to Bullet.
	/// </summary>
	private WelriTec.Documents.ListPatternType ParseListPatternType(string value)
	{
		if (value == "")
			return WelriTec.Documents.ListPatternType.None;
		if (value == "")
			return WelriTec.Documents.ListPatternType.Arabic;
		if (value == "")
			return WelriTec.Documents.ListPatternType.UpRoman;
		if (value == "")
			return WelriTec.Documents.ListPatternType.LowRoman;
		if (value == "")
			return WelriTec.Documents.ListPatternType.UpLetter;
		if (value == "")
			return WelriTec.Documents.ListPatternType.LowLetter;
		if (value == "")
			return WelriTec.Documents.ListPatternType.Ordinal;
		if (value == "")
			return WelriTec.Documents.ListPatternType.OrdinalText;
		if (value == "")
			return WelriTec.Documents.ListPatternType.LeadingZero;
		if (value == "")
			return WelriTec.Documents.ListPatternType.CardinalText;
		if (value == "")
			return WelriTec.Documents.ListPatternType.AiueoFullWidth;
		if (value == "")
			return WelriTec.Documents.ListPatternType.Special;
		if (value == "")
			return WelriTec.Documents.ListPatternType.ChineseLegalSimplified;
		if (value == "")
			return WelriTec.Documents.ListPatternType.ChineseCountingThousand;
		if (value == "")
			return WelriTec.Documents.ListPatternType.IdeographTraditional;
		if (value == "")
			return WelriTec.Documents.ListPatternType.IdeographZodiac;
		if (value == "")
			return WelriTec.Documents.ListPatternType.IdeographZodiacTraditional;
		if (value == "")
			return WelriTec.Documents.ListPatternType.TaiwaneseCounting;
		if (value == "")
			return WelriTec.Documents.ListPatternType.IdeographLegalTraditional;
		if (value == "")
			return WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand;
		if (value == "")
			return WelriTec.Documents.ListPatternType.TaiwaneseDigital;
		if (value == "")
			return WelriTec.Documents.ListPatternType.ChineseCounting;
		if (value == "")
			return WelriTec.Documents.ListPatternType.JapaneseCounting;
		if (value == "")
			return WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand;
		if (value == "")
			return WelriTec.Documents.ListPatternType.JapaneseLegal;
		if (value == "")
			return WelriTec.Documents.ListPatternType.DecimalEnclosedCircle;
		if (value == "")
			return WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese;
		if (value == "")
			return WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop;
		if (value == "")
			return WelriTec.Documents.ListPatternType.KoreanCounting;
		if (value == "")
			return WelriTec.Documents.ListPatternType.KoreanDigital;
		if (value == "")
			return WelriTec.Documents.ListPatternType.KoreanDigital2;
		if (value == "")
			return WelriTec.Documents.ListPatternType.KoreanLegal;
		if (value == "")
			return WelriTec.Documents.ListPatternType.Aiueo;
		if (value == "")
			return WelriTec.Documents.ListPatternType.Iroha;
		if (value == "")
			return WelriTec.Documents.ListPatternType.IdeographDigital;
		if (value == "")
			return WelriTec.Documents.ListPatternType.IrohaFullWidth;
		return WelriTec.Documents.ListPatternType.Bullet;
	}
	private void NormalizeListStyle(WelriTec.Documents.ListStyle listStyle)
	{
		// A style with no levels keeps its current ListType.
		if (listStyle.Levels == null)
		{
			return;
		}
		// The style starts as bulleted and becomes numbered as soon as one level has a non-Bullet
		// pattern. An empty Levels collection therefore stays Bulleted.
		listStyle.ListType = WelriTec.Documents.ListType.Bulleted;
		foreach (WelriTec.Documents.ListLevel level in listStyle.Levels)
		{
			switch (level.PatternType)
			{
				case WelriTec.Documents.ListPatternType.Bullet:
					continue;
				default:
					listStyle.ListType = WelriTec.Documents.ListType.Numbered;
					return;
			}
		}
	}
	private void AssignListStyleName(WelriTec.Documents.ListStyle listStyle)
	{
		// The prefix records the list kind, so call this after NormalizeListStyle has set
		// ListType. The new GUID makes each call produce a different name.
		if (listStyle.ListType == WelriTec.Documents.ListType.Numbered)
		{
			listStyle.Name = "l_" + Guid.NewGuid().ToString();
		}
		else
		{
			listStyle.Name = "L_" + Guid.NewGuid().ToString();
		}
	}
	private void ReadPicture(System.Xml.XmlReader reader)
	{
		// The id is read from the outer element before the reader moves into its children.
		string id = reader.GetAttribute("", namespaceUris[""]);
		bool found = MoveToNamedElement(reader, "", "");
		if (!found)
		{
			return;
		}
		string style = ReadAttributeValue(reader);
		reader.Read();
		SkipWhitespace(reader);
		// The loop scans siblings until the reader reaches a node with the stop name or the end of
		// the input. Non-element nodes are stepped over.
		while (reader.LocalName != "" && reader.EOF == false)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			string name = reader.LocalName;
			if (name == "")
			{
				string imageData = ReadRequiredAttribute(reader);
				// A missing or empty image reference ends the whole read, and no picture is
				// created.
				if (imageData == null || imageData.Length == 0)
				{
					return;
				}
				WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(document);
				AddPicture(picture, imageData, false, true);
				ApplyPictureSize(picture, style);
				// A picture is registered in Pictures() only when it has a non-empty id and its
				// image actually loaded. Otherwise it is discarded.
				if (id == string.Empty)
				{
					return;
				}
				if (picture.Image == null)
				{
					return;
				}
				Pictures().Add(id, picture);
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}
	private void ApplyPictureSize(WelriTec.Fields.DocPicture picture, string style)
	{
		// After the stripped text is removed, the style is split into parts on ';'. A later width
		// or height part overrides an earlier one.
		style = style.Replace("", string.Empty);
		string[] parts = style.Split(';');
		for (int i = 0, count = parts.Length; i < count; i++)
		{
			string part = parts[i];
			if (part.StartsWith(""))
			{
				part = part.Replace("", string.Empty);
				picture.Width = ParseMeasure(part);
				// The continue stops a part that already set the width from also being tested as a
				// height.
				continue;
			}
			if (part.StartsWith(""))
			{
				part = part.Replace("", string.Empty);
				picture.Height = ParseMeasure(part);
			}
		}
	}
	private float ParseMeasure(string value)
	{
		// A value with the suffix is read as a whole number and converted from pixels to points.
		// int.Parse throws a FormatException on a fractional or non-numeric remainder.
		if (value.EndsWith(""))
		{
			int number = int.Parse(value.Replace("", string.Empty));
			return (float)UnitConverter.GetInstance().Convert(number, MeasureUnit2.Pixel, MeasureUnit2.Point);
		}
		value = value.Replace("", string.Empty);
		return ParseLength(value);
	}
	private string ReadRequiredAttribute(System.Xml.XmlReader reader)
	{
		// Throws unless the reader sits on the expected element. A missing attribute comes back as
		// null from XmlReader.GetAttribute.
		if (reader.LocalName != "")
		{
			throw new System.Xml.XmlException("");
		}
		string value = reader.GetAttribute("", namespaceUris[""]);
		return value;
	}
	private string ReadAttributeValue(System.Xml.XmlReader reader)
	{
		if (reader.LocalName != "")
		{
			throw new System.Xml.XmlException("");
		}
		// Unlike ReadRequiredAttribute, this looks up the attribute without a namespace URI.
		string value = reader.GetAttribute("");
		return value;
	}
	private void LoadFromStream(System.IO.Stream stream)
	{
		// Rewinding to the start requires a seekable stream. The reader is kept in the xmlReader
		// field while the body is parsed.
		stream.Position = 0L;
		xmlReader = XmlReaderFactory.Create(stream);
		ParseDocumentBody(xmlReader);
		xmlReader.Close();
	}
	private void ReadDocumentStream(System.IO.Stream stream)
	{
		stream.Position = 0L;
		System.Xml.XmlReader reader = XmlReaderFactory.Create(stream);
		// The namespace context is entered before the search and left only after the reader is
		// closed, so the defaults reader sees it.
		EnterNamespace(reader, "");
		if (MoveToNamedElement(reader, "", ""))
		{
			ReadDocumentDefaults(reader);
		}
		reader.Close();
		ExitNamespace();
	}
	private void ParseDocumentBody(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("");
		}
		// Skips the XML declaration, comments and whitespace to reach the root element.
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "")
		{
			throw new System.Xml.XmlException("" + reader.LocalName);
		}
		// An empty root returns before EnterNamespace, so there is no ExitNamespace to balance.
		if (reader.IsEmptyElement)
		{
			return;
		}
		string rootName = reader.LocalName;
		EnterNamespace(reader, "");
		// Some handlers leave the reader already past their element. skipRead then suppresses the
		// extra Read, which would otherwise skip the next sibling.
		bool skipRead = false;
		reader.Read();
		SkipWhitespace(reader);
		// The loop ends on the root's end tag, matched by local name, or at EOF.
		while (reader.LocalName != rootName && reader.EOF == false)
		{
			skipRead = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else
			{
				string name = reader.LocalName;
				if (name == "")
				{
					ReadDocumentDefaults(reader);
				}
				else if (name == "")
				{
					ReadLatentStyles(reader);
					skipRead = true;
				}
				else if (name == "")
				{
					skipRead = ReadStyle(reader);
				}
				if (!skipRead)
				{
					reader.Read();
				}
			}
			SkipWhitespace(reader);
		}
		// These passes run after every style has been read, so they can resolve references to
		// styles declared later in the stream.
		ApplyBaseStyles();
		LinkStyles();
		ApplyListStyles();
		ExitNamespace();
	}
}
