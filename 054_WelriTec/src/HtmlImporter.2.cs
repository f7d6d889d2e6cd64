/*
 * Imports an HTML string into a document body. InsertHtml clears earlier importer state, takes the
 * base URL from the owning document and parses the markup into HtmlDocument. It queues selected
 * child elements and writes their text to OutputWriter, then converts the body element's children
 * into a detached TextBodyPart that is pasted at a paragraph index. A recorded background color or
 * picture, and the first imported paragraph's format and style, are copied to the target.
 * ValidateXhtmlWithMessage normalizes the markup, wraps it in a namespaced root and reads it
 * against an embedded XHTML schema.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using System.Xml;
using System.IO;
#region Namespaces

using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Formatting;

#endregion

internal partial class HtmlImporter : FormatterBase, IDisposable
{
	#region public methos
	public void InsertHtml(IBody ownerTect, string htmlString, int paraIndex, int lineIndent)
	{
		TextBodyPart bodyPart;

		// Reset runs first so state from an earlier import does not carry over; BaseUri is set
		// only when the document's base URL is an absolute, well-formed URI.
		Reset();
		BaseUrl = ownerTect.Document.HtmlBaseUrl;
		if (Uri.IsWellFormedUriString(BaseUrl, UriKind.Absolute))
		{
			BaseUri = new Uri(BaseUrl);
		}

		bodyPart = new TextBodyPart(ownerTect.Document);
		// BodyRegions points at the detached part's item list, so converted content collects there
		// and reaches ownerTect only through PasteAt.
		BodyRegions = bodyPart.BodyItems;
		currentParagraph = null;
		this.ValidateXhtml(htmlString);
		this.CurrentSpan = new ImportContext();
		// Both element variables start at the document root and change only when a matching child
		// is found.
		XmlNode bodyElement = HtmlDocument.DocumentElement;

		XmlNode stylesheetElement = HtmlDocument.DocumentElement;

		List<XmlElement> formatList = new List<XmlElement>();

		if (bodyElement.LocalName.ToLower() == "")
		{
			foreach (XmlNode pe in bodyElement.ChildNodes)
			{
				if (pe.LocalName.ToLower() == "style" && pe.NodeType == XmlNodeType.Element)
				{
					stylesheetElement = pe;
					foreach (XmlNode ze in stylesheetElement.ChildNodes)
					{
						if (ze.NodeType != XmlNodeType.Element)
							continue;

						string href = null, rel = null;
						switch (ze.LocalName.ToLower())
						{
							case "bgcolor":
								BasePath = GetAttributeValue(ze, "");
								// The URI from this element is used only when the document's own
								// base URL did not already set BaseUri.
								if (BaseUri == null && Uri.IsWellFormedUriString(BasePath, UriKind.Absolute))
								{
									BaseUri = new Uri(BasePath);
								}
								continue;
							case "id":
								formatList.Add(ze as XmlElement);
								continue;
							case "content":
								XmlElement linkElement = ze as XmlElement;
								rel = linkElement.GetAttribute("color");
								href = linkElement.GetAttribute("color");
								if (!string.IsNullOrEmpty(rel))
								{
									rel = rel.Trim();
									// The element is queued only when both attribute values are
									// non-blank after trimming and the rel value matches.
									if (rel.Length > 0 && rel.ToLower() == "" && !string.IsNullOrEmpty(href))
									{
										href = href.Trim();
										if (href.Length > 0)
										{
											formatList.Add(ze as XmlElement);
										}
									}
								}
								continue;
						}
					}
				}

				if (pe.LocalName.ToLower() == "")
				{
					bodyElement = pe;
					break;
				}
			}
		}

		// Queued elements are written in the order they were found; names without a case here are
		// skipped.
		foreach (XmlElement ce in formatList)
		{
			switch (ce.LocalName.ToLower())
			{
				case "bodycolor":
					OutputWriter.Write(ce.InnerText);
					continue;

				case "paracolor":
					OutputWriter.Write(LoadSourceText(ce));
					continue;
			}
		}

		// The flag from ParseNodeFlag decides whether ElementStack is peeked for the body's
		// snapshot, and the same flag is passed to EndElement so the two calls stay paired.
		bool elementStarted = ParseNodeFlag(bodyElement);
		ConvertChildNodes(bodyElement.ChildNodes);
		if (elementStarted)
		{
			FormatSnapshot snapshot = ElementStack.Peek();
			Color backColor = snapshot.BackColor();
			// A non-empty background color takes precedence, and the picture is used only when no
			// color was recorded.
			if (!backColor.IsEmpty)
			{
				ownerTect.Document.Background.Type = BackgroundType.Color;
				// A color with zero alpha is rebuilt as opaque from its R, G and B parts, so ARGB
				// (0,255,0,0) becomes (255,255,0,0).
				if (snapshot.BackColor().A != 0)
				{
					ownerTect.Document.Background.Color = snapshot.BackColor();
				}
				else
				{
					Background background = ownerTect.Document.Background;
					background.Color = Color.FromArgb(snapshot.BackColor().R, snapshot.BackColor().G, snapshot.BackColor().B);
				}
			}
			else if (snapshot.Picture() != null)
			{
				ownerTect.Document.Background.Type = BackgroundType.Picture;
				ownerTect.Document.Background.Picture = snapshot.Picture();
			}
		}
		EndElement(elementStarted);
		bodyPart.PasteAt(ownerTect, paraIndex, lineIndent);

		// After pasting, the first imported paragraph's format, and its style when one is named,
		// are applied to the paragraph at paraIndex in ownerTect.
		if (bodyPart.BodyItems.Count > 0 && bodyPart.BodyItems[0].DocumentObjectType == DocumentObjectType.Paragraph)
		{
			Paragraph firstParagraph = bodyPart.BodyItems[0] as Paragraph;
			ParagraphFormat paraFormat = firstParagraph.Format;
			(ownerTect.ChildObjects[paraIndex] as Paragraph).Format.ImportContainer(paraFormat);
			if (!string.IsNullOrEmpty(firstParagraph.StyleName))
			{
				(ownerTect.ChildObjects[paraIndex] as Paragraph).ApplyStyle(firstParagraph.StyleName);
			}
		}
	}

	public bool ValidateXhtml(string htmlString, XHTMLValidationType validationType)
	{
		string errorMsg;
		// The error message is dropped, so callers get only pass or fail.
		return ValidateXhtmlWithMessage(htmlString, validationType, out errorMsg);
	}
	public bool ValidateXhtmlWithMessage(string htmlString, XHTMLValidationType validationType, out string errorMsg)
	{
		string lower;
		System.Reflection.Assembly assembly;
		System.Xml.Schema.XmlSchema schema;
		string str;
		System.IO.Stream stream;
		int index;
		System.Xml.XmlValidatingReader reader;

		errorMsg = string.Empty;
		assembly = System.Reflection.Assembly.GetExecutingAssembly();
		schema = null;
		// Normalization runs before the validation type is checked, but None still returns true
		// without parsing anything.
		htmlString = NormalizeHtml(htmlString);
		switch (validationType)
		{
			case XHTMLValidationType.Strict:
				stream = assembly.GetManifestResourceStream("WelriTec.HTML.Schema.xhtml-strict.xsd");
				// Errors in the embedded schema itself go to ThrowOnValidationError.
				schema = System.Xml.Schema.XmlSchema.Read(stream, new System.Xml.Schema.ValidationEventHandler(ThrowOnValidationError));
				break;
			case XHTMLValidationType.Transitional:
				stream = assembly.GetManifestResourceStream("WelriTec.HTML.Schema.xhtml-transitional.xsd");
				schema = System.Xml.Schema.XmlSchema.Read(stream, new System.Xml.Schema.ValidationEventHandler(ThrowOnValidationError));
				break;
			case XHTMLValidationType.None:
				return true;
		}

		lower = htmlString.ToLower();
		HtmlDocument = new System.Xml.XmlDocument();
		this.HtmlDocument.PreserveWhitespace = true;
		// The wrapper root carries the schema's target namespace, so fragment content is validated
		// as children of one element.
		str = "<wordml:wordDocument xmlns:o='urn:schemas-microsoft-com:office:office' xmlns:w='urn:schemas-microsoft-com:office:word' xmlns:wordml='" + schema.TargetNamespace + "'>";
		if (lower.StartsWith(str))
		{
			index = lower.IndexOf(str);
			htmlString = str + htmlString.Remove(0, index + 1);
		}
		else
		{
			htmlString = str + htmlString + "</wordml:wordDocument>";
		}

		htmlString = RemoveMarkedSections(htmlString);
		try
		{

			reader = new System.Xml.XmlValidatingReader(htmlString, System.Xml.XmlNodeType.Document, new System.Xml.XmlParserContext(null, null, null, System.Xml.XmlSpace.None));
			// With no resolver, external DTDs and entities are not fetched while reading.
			reader.XmlResolver = null;
			reader.Schemas.Add(schema);

			// The empty loop only drives the reader through the whole document; any parse or
			// schema error throws, and the catch turns its message into errorMsg.
			do
			{

			} while (reader.Read());

		}
		catch (Exception ex)
		{
			errorMsg = ex.Message;
			return false;
		}
		return true;
	}

	#endregion

	private string RemoveMarkedSections(string source)
	{
		// At most one span is removed, from the first comment opener to the first closer, and only
		// when the closer is not found before the opener.
		if (source.Contains("<!--") || source.Contains("-->"))
		{
			int startIndex = source.IndexOf("<!--");
			if (startIndex == -1)
			{
				startIndex = source.IndexOf("");
			}

			int endIndex = source.IndexOf("-->");
			if (endIndex >= startIndex)
			{
				source = source.Remove(startIndex, endIndex - startIndex + 1);
			}
		}

		return source;
	}

	private string NormalizeHtml(string source)
	{
		// Entity and marker replacement runs before NormalizeMarkup, so markup normalization sees
		// the rewritten text.
		source = ReplaceSpecialCharacters(source);
		source = ReplaceNamedEntities(source);
		source = ReplaceExtendedEntities(source);
		source = ReplaceMarkersLong(source);
		source = ReplaceMarkersShort(source);
		source = NormalizeMarkup(source);
		return source;
	}

	private string ReplaceSpecialCharacters(string source)
	{
		// Named HTML entities that XML does not define are turned into numeric character
		// references so the XML parser accepts them.
		source = source.Replace("&nbsp;", "&#160;");
		source = source.Replace("&eacute;", "&#233;");
		source = source.Replace("&egrave;", "&#232;");
		source = source.Replace("&agrave;", "&#224;");
		source = source.Replace("&remd;", "&#174;");
		return source;
	}
}
