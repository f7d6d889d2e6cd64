/*
 * Writes fields into the XML stream. For an include-picture field it writes the field start and
 * code run, then a picture element that points to an image id and to an external link id, and then
 * the separator. The image is the first picture already in the field's range, or else one loaded
 * from the quoted path or URL. MarkPictureResultSkipped and GetNextItem walk forward past the
 * field and flag the separator, picture and end mark that follow it. Link ids are kept either in
 * the body link table or in a table keyed by header/footer. WriteFieldCode and WriteSimpleField
 * write a field's code run and a simple field whose result comes from a nearby text range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteIncludePictureField(Field field)
	{
		int num = 18;
		// The path is the text between the first and second double quotes, so for INCLUDEPICTURE
		// "a.png" \d the split gives "INCLUDEPICTURE ", "a.png" and " \d", and index 1 is a.png.
		string text2 = field.Code.Trim();
		char[] separator = new char[1] { '"' };
		string text = text2.Split(separator)[1];
		// A quoted path that is empty writes nothing at all, not even the field start.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		WriteNullField();
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteString(ClipboardData.b("", num) + text + ClipboardData.b("", num));
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		WriteTrailerElement();
		bool flag = false;
		DocPicture picture = null;
		// A picture already in the field's range is reused rather than loaded again, and it is
		// re-owned to the field's owner so it belongs where the field sits.
		foreach (DocumentObject item in field.Range)
		{
			if (item is DocPicture)
			{
				picture = item as DocPicture;
				picture.SetOwner(field.Owner);
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			Image image = LoadImageFromPath(text);
			// If the image cannot be loaded, only the separator is written, and the picture markup
			// and skip marking are both left out.
			if (image == null)
			{
				WriteSeparatorElement();
				return;
			}
			picture = new DocPicture(field.Document);
			picture.LoadImage(image);
			picture.SetOwner(field.Owner);
		}
		// The picture id and the link id are both set in the picture element, so the output keeps
		// the embedded image and also the source path.
		string pictureId = GetPictureId(picture, false, null);
		string linkId = AddExternalLink(text, field);
		string style = ClipboardData.b("", num) + picture.Width + ClipboardData.b("", num) + picture.Height + ClipboardData.b("", num);
		style = style.Replace(ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteAttributeString(ClipboardData.b("", num), style);
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num), pictureId);
		xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num), linkId);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		// Picture markup is already written above, so a separator, picture and end sequence that
		// follows the field is flagged here with SkipDocxItem.
		MarkPictureResultSkipped(field);
		WriteSeparatorElement();
	}

	public Image LoadImageFromPath(string path)
	{
		Image result = null;
		// A string that parses as a relative or absolute URI takes the web branch. Any exception
		// while downloading or decoding leaves the result null, and the file branch is not tried
		// after that.
		if (Uri.IsWellFormedUriString(path, UriKind.RelativeOrAbsolute))
		{
			try
			{
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
				httpWebRequest.Timeout = 5000;
				httpWebRequest.AllowWriteStreamBuffering = true;
				WebResponse response = httpWebRequest.GetResponse();
				Stream responseStream = response.GetResponseStream();
				MemoryStream memoryStream = new MemoryStream();
				responseStream.CopyTo(memoryStream);
				// The response is copied into memory and rewound to the start, so the image
				// decodes from a stream that stays usable after the response is closed.
				memoryStream.Position = 0;
				result = Image.FromStream(memoryStream);
				response.Close();
			}
			catch (Exception)
			{
			}
		}
		else if (File.Exists(path))
		{
			result = Image.FromFile(path);
		}
		return result;
	}

	private void MarkPictureResultSkipped(Field field)
	{
		ParagraphBase separatorMark = GetNextItem(field);
		// Each check returns without flagging anything. All three items are flagged only when they
		// are a mark whose Type is the enum's zero value, then a DocPicture, then a FieldEnd mark.
		if (separatorMark == null || !(separatorMark is FieldMark) || (separatorMark as FieldMark).Type != default(FieldMarkType))
		{
			return;
		}
		ParagraphBase pictureItem = GetNextItem(separatorMark);
		if (pictureItem == null || !(pictureItem is DocPicture))
		{
			return;
		}
		ParagraphBase endMark = GetNextItem(pictureItem);
		if (endMark == null || !(endMark is FieldMark) || (endMark as FieldMark).Type != FieldMarkType.FieldEnd)
		{
			return;
		}
		separatorMark.SkipDocxItem = true;
		pictureItem.SkipDocxItem = true;
		endMark.SkipDocxItem = true;
	}

	private string AddExternalLink(string path, Field field)
	{
		// A fresh id is taken for every call, even when the same path was linked before.
		string text = NextIdString();
		if (!(field.OwnerParagraph.OwnerTextBody is HeaderFooter))
		{
			GetBodyExternalLinks().Add(text, path);
			return text;
		}
		string key = string.Empty;
		// The owning header/footer is found by reference across every type and key. If more than
		// one key matches, the last one wins.
		foreach (HeaderFooterType current in HeaderFooters.Keys)
		{
			Dictionary<string, HeaderFooter> dictionary2 = HeaderFooters[current];
			foreach (string current2 in dictionary2.Keys)
			{
				if (dictionary2[current2] == field.OwnerParagraph.OwnerTextBody as HeaderFooter)
				{
					key = current2;
				}
			}
		}
		// The inner dictionary for a header/footer key is created when that key gets its first
		// link. Later links for the key go into the same dictionary.
		if (!GetExternalLinks().ContainsKey(key))
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add(text, path);
			GetExternalLinks().Add(key, dictionary);
		}
		else
		{
			ExternalLinks[key].Add(text, path);
		}
		return text;
	}

	/// <summary>
	/// Returns the next sibling. At the end of a paragraph it scans the text body's regions from
	/// the owner's index, skips empty paragraphs, and returns the first item of the next one that
	/// has items. A region that is not a paragraph ends the search with null.
	/// </summary>
	private ParagraphBase GetNextItem(ParagraphBase item)
	{
		if (item.NextSibling != null)
		{
			return item.NextSibling as ParagraphBase;
		}
		Paragraph ownerParagraph = item.OwnerParagraph;
		int index = ownerParagraph.GetOwnerItemIndex();
		while (index < ownerParagraph.OwnerTextBody.Items.Count)
		{
			BodyRegion bodyRegion = ownerParagraph.OwnerTextBody.Items[index++];
			if (!(bodyRegion is Paragraph))
			{
				return null;
			}
			if ((bodyRegion as Paragraph).Items.Count > 0)
			{
				return (bodyRegion as Paragraph).Items[0];
			}
		}
		return null;
	}

	private void WriteFieldCode(Field field)
	{
		string value;
		// The prefix written before the field value depends on whether the field is an address
		// block.
		if (field.Type == FieldType.FieldAddressBlock)
		{
			value = ClipboardData.b("", 10);
		}
		else
		{
			value = ClipboardData.b("", 10);
		}
		string prefix = value;
		xmlWriter.WriteStartElement(ClipboardData.b("", 10), ClipboardData.b("", 10));
		WriteCharacterFormat3(field.CharacterFormat);
		xmlWriter.WriteStartElement(ClipboardData.b("", 10), ClipboardData.b("", 10));
		xmlWriter.WriteAttributeString(ClipboardData.b("", 10), ClipboardData.b("", 10), ClipboardData.b("", 10));
		if (field.IsLocked)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", 10), ClipboardData.b("", 10), ClipboardData.b("", 10), ClipboardData.b("", 10));
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement(ClipboardData.b("", 10), ClipboardData.b("", 10));
		xmlWriter.WriteStartElement(ClipboardData.b("", 10), ClipboardData.b("", 10));
		xmlWriter.WriteAttributeString(ClipboardData.b("", 10), ClipboardData.b("", 10), ClipboardData.b("", 10), ClipboardData.b("", 10));
		// The code text is the prefix, then the field value, then its formatting switches.
		xmlWriter.WriteString(prefix + field.Value + field.FormattingString);
		xmlWriter.WriteWhitespace(ClipboardData.b("", 10));
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	private void WriteSimpleField(Field field)
	{
		TextRange textRange = null;
		xmlWriter.WriteStartElement(ClipboardData.b("", 14), ClipboardData.b("", 14));
		// When the field has no code of its own, the name of its type is used as the instruction.
		string text = ((!string.IsNullOrEmpty(field.Code)) ? field.Code : FieldTypeNames.GetName(field.Type));
		xmlWriter.WriteAttributeString(ClipboardData.b("", 14), ClipboardData.b("", 14), text);
		xmlWriter.WriteStartElement(ClipboardData.b("", 14), ClipboardData.b("", 14));
		// The result text is taken from the item two siblings after the field. If that item is not
		// a TextRange, the inner element is written empty.
		textRange = field.NextSibling.NextSibling as TextRange;
		if (textRange != null)
		{
			WriteCharacterFormat3(textRange.CharacterFormat);
			WriteTextWithBreaks(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}
}
