/*
 * Writes paragraph items of a document as HTML through the shared xmlWriter: hyperlinks and text
 * ranges become span elements, pictures become img elements, and merge fields are turned into one
 * or more text ranges. Character formatting reaches the output in two parts: a named character
 * style turned into a style name by BuildStyleName, and direct formatting built by
 * BuildCharacterStyle and then passed through ExpandLookup. Pictures are either embedded as base64
 * data URIs or saved as files next to the output, depending on the document's HTML export options.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec;
using WelriTec.Documents;

internal partial class CharacterFormatSerializer
{
	private void WriteHyperlink(Hyperlink hyperlink)
	{
		xmlWriter.WriteStartElement("span");

		string charStyleName = hyperlink.Field.CharacterFormat.CharStyleName;

		if(!string.IsNullOrEmpty(charStyleName))
		{
			Style style = hyperlink.Field.Document.Styles.FindByName(charStyleName);

			string styleString = this.BuildStyleName(style, hyperlink.Field.Document);

			xmlWriter.WriteAttributeString("style", styleString);
		}

		TextRange nextTextRange = new TextRange(hyperlink.Field.Document);
		// Direct formatting is taken from the text range two siblings after the field, which holds
		// the displayed link text; if that sibling is not a TextRange, an empty TextRange built
		// for the same document supplies default formatting instead.
		ParagraphBase fieldNext = hyperlink.Field.NextSibling as ParagraphBase;

		if(fieldNext.NextSibling is TextRange)
		{
			nextTextRange = fieldNext.NextSibling as TextRange;
		}

		string directStyleString = BuildCharacterStyle(nextTextRange.CharacterFormat);

		if(!string.IsNullOrEmpty(charStyleName))
		{
			directStyleString = ExpandLookup(charStyleName, directStyleString);
		}

		if(directStyleString.Length > 0)
		{
			xmlWriter.WriteAttributeString("class", directStyleString);
		}

		// Only these four link types get an href; any other type leaves the span without one.
		switch (hyperlink.Type)
		{
			case HyperlinkType.WebLink:
				xmlWriter.WriteAttributeString("href", hyperlink.Uri);
				break;
			case HyperlinkType.Bookmark:
				xmlWriter.WriteAttributeString("href", "#" + hyperlink.BookmarkName);
				break;
			case HyperlinkType.EMailLink:
				xmlWriter.WriteAttributeString("href", hyperlink.Uri);
				break;
			case HyperlinkType.FileLink:
				xmlWriter.WriteAttributeString("href", hyperlink.FilePath);
				break;
		}
	}

	private void WritePicture(DocPicture picture)
	{
		System.Drawing.Imaging.ImageFormat imageFormat = this.DetectImageFormat(picture.Image);

		string extension = "." + imageFormat.ToString().ToLower();

		int width = 0;
		int height = 0;

		// Metafiles are scaled by an extra fixed factor before conversion; other images keep a
		// factor of 1.
		float rasterizationDpiScaleFactor = 1.0f;

		if(picture.IsMetaFile)
		{
			rasterizationDpiScaleFactor = 1.3333334f;
		}

		// Size in points is width times percent scale over 100, then times the factor; for example
		// 200 pt at 50% gives 100 pt before ToPixels converts it.
		width = (int)Math.Round(UnitConverter.GetSharedInstance().ToPixels(picture.Width * picture.WidthScale / 100 * rasterizationDpiScaleFactor, Spire.Layouting.PrintUnits.Point));

		height = (int)Math.Round(UnitConverter.GetSharedInstance().ToPixels(picture.Height * picture.HeightScale / 100 * rasterizationDpiScaleFactor, Spire.Layouting.PrintUnits.Point));

		// A negative size writes nothing at all; a size of zero still produces an img element.
		if(width < 0 || height < 0)
		{
			return;
		}

		xmlWriter.WriteStartElement("img");

		if (sourceDocument.HtmlExportOptions.ImageEmbedded)
		{
			string imageBase64 = Convert.ToBase64String(picture.ImageBytes);
			xmlWriter.WriteAttributeString("src", string.Format("data:image/{0};base64,{1}", this.GetImageFormatName(picture.Image), imageBase64));
		}
		else
		{
			// The saved file's extension comes from DetectImageFormat, so it is ".png" or ".jpeg";
			// the file is written at the computed pixel size.
			string fileName = NextFileName() + extension;

			this.EnsureOutputDirectory();

			SaveImage(picture.Image, fileName, width, height, picture.IsMetaFile, imageFormat);

			xmlWriter.WriteAttributeString("src", (HasExternalStyleSheet ? basePath : string.Empty) + fileName);
		}

		xmlWriter.WriteAttributeString("width", width.ToString());
		xmlWriter.WriteAttributeString("height", height.ToString());

		if(!string.IsNullOrEmpty(picture.AlternativeText))
		{
			xmlWriter.WriteAttributeString("alt", picture.AlternativeText);
		}
		else
		{
			// Without alternative text, the alt value is built from the current fileIndex value.
			xmlWriter.WriteAttributeString("alt", "image" + fileIndex.ToString());
		}

		xmlWriter.WriteEndElement();

		// A newline is written after inline pictures only.
		if(picture.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			xmlWriter.WriteRaw("\n");
		}
	}

	/// <summary>
	/// Maps the image's raw format to the format it is written in: EMF, WMF and PNG all give Png,
	/// and every other format gives Jpeg. The comparison uses the formats' GUID strings.
	/// </summary>
	private System.Drawing.Imaging.ImageFormat DetectImageFormat(Image image)
	{
		System.Drawing.Imaging.ImageFormat result = System.Drawing.Imaging.ImageFormat.Jpeg;
		string str = image.RawFormat.Guid.ToString();

		if(str == System.Drawing.Imaging.ImageFormat.Emf.Guid.ToString())
		{
			result = System.Drawing.Imaging.ImageFormat.Png;
		}
		else if(str == System.Drawing.Imaging.ImageFormat.Wmf.Guid.ToString())
		{
			result = System.Drawing.Imaging.ImageFormat.Png;
		}
		else if(str == System.Drawing.Imaging.ImageFormat.Png.Guid.ToString())
		{
			result = System.Drawing.Imaging.ImageFormat.Png;
		}
		else
		{
			result = System.Drawing.Imaging.ImageFormat.Jpeg;
		}

		return result;
	}

	private string GetImageFormatName(Image image)
	{
		// The static table is built once under double-checked locking, so concurrent first calls
		// create it only once.
		if (imageExtensions == null)
		{
			object obj = CharacterFormatSerializer.lockObject;
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(obj, ref lockTaken);
				if (CharacterFormatSerializer.imageExtensions == null)
				{
					CharacterFormatSerializer.imageExtensions = new Dictionary<System.Drawing.Imaging.ImageFormat, string>();
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Bmp] = "image/bmp";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Emf] = "image/x-emf";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Exif] = "image/tiff";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Gif] = "image/gif";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Icon] = "image/x-icon";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Jpeg] = "image/jpeg";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.MemoryBmp] = "image/bmp";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Png] = "image/png";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Tiff] = "image/tiff";
					CharacterFormatSerializer.imageExtensions[System.Drawing.Imaging.ImageFormat.Wmf] = "image/x-wmf";
				}
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(obj);
				}
			}
		}

		// ImageFormat keys compare by GUID, so a raw format from a loaded image matches the static
		// format entries; unknown formats give an empty string.
		if (!imageExtensions.ContainsKey(image.RawFormat))
		{
			return string.Empty;
		}

		return CharacterFormatSerializer.imageExtensions[image.RawFormat];
	}

	private void WriteTextRange(TextRange textRange)
	{
		// Empty text produces no span at all.
		if ((textRange.Text == string.Empty) || (textRange.Text.Length <= 0))
		{
			return;
		}

		if(textRange.Text[0] == '\u0002')
		{
			return;
		}

		xmlWriter.WriteStartElement("span");

		var directStyleString = BuildCharacterStyle(textRange.CharacterFormat);

		string charStyleName = textRange.CharacterFormat.CharStyleName;

		if (!string.IsNullOrEmpty(charStyleName))
		{
			Style style = textRange.Document.Styles.FindByName(textRange.CharacterFormat.CharStyleName);

			string cssStyleString = this.BuildStyleName(style, textRange.Document);

			// The named character style becomes the class, and ExpandLookup combines it with the
			// direct formatting written as the inline style.
			xmlWriter.WriteAttributeString("class", cssStyleString);

			directStyleString = ExpandLookup(charStyleName, directStyleString);
		}

		if (directStyleString.Length > 0)
		{
			xmlWriter.WriteAttributeString("style", directStyleString);
		}

		WriteEscapedText(textRange.Text);

		xmlWriter.WriteEndElement();
	}

	private void WriteMergeField(MergeField mergeField)
	{
		TextRange textRange = new TextRange(mergeField.Document);

		string fieldText;
		// Real field text is used if present or if the field was converted to text; otherwise the
		// field name is shown between guillemets as a placeholder.
		if (mergeField.Text != string.Empty || mergeField.ConvertedToText)
		{
			fieldText = mergeField.Text;
		}
		else
		{
			fieldText = "«" + mergeField.FieldName + "»";
		}

		char[] separator = { '\r' };
		string[] array = fieldText.Split(separator);

		// Text containing '\r' is written as one span per piece, each followed by a newline. For
		// example "A\rB" gives a span for A, a newline, a span for B and a newline. Empty pieces
		// write no span, but their newline is still written.
		if(array.Length > 1)
		{
			string[] lines = array;

			for(int num = 0; num < lines.Length; num++)
			{
				string value = lines[num];
				// The same TextRange is reused for every piece, so the merge field's format is
				// applied again each time.
				textRange.Text = value;
				textRange.ApplyCharacterFormat(mergeField.CharacterFormat);
				WriteTextRange(textRange);
				xmlWriter.WriteRaw("\n");
			}
		}
		else
		{
			textRange.Text = fieldText;
			textRange.ApplyCharacterFormat(mergeField.CharacterFormat);
			WriteTextRange(textRange);
		}
	}
}
