/*
 * Renders document elements as HTML through the shared `writer`. Hyperlinks become `a` elements
 * with style and `href` attributes, and text ranges become `span` elements. Pictures become `img`
 * elements, either embedded as base64 data URIs or saved to image files. Merge fields are turned
 * into temporary text ranges and written through the same span path. `GetMimeType` fills a shared
 * format-to-MIME map once under `syncRoot`, and the image path reads `basePath` and
 * `elementCounter`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class DocumentXmlWriter {
	/// <summary>
	/// Style attributes come from the field's character style hierarchy and from the run
	/// formatting, which is passed through RemoveMappedTokens with the style name when a style is
	/// named.
	/// </summary>
	private void WriteHyperlink(Hyperlink A_0)
	{
		TextRange textRange = null;
		ParagraphBase paragraphBase = null;
		string text = null;
		writer.WriteStartElement("a");
		string charStyleName = A_0.Field.CharacterFormat.CharStyleName;
		if (charStyleName != null && charStyleName.Length > 0)
		{
			Style style = A_0.Field.Document.Styles.FindByName(charStyleName);
			string obj = GetStyleHierarchy(style, A_0.Field.Document);
			writer.WriteAttributeString("style", obj);
		}
		textRange = new TextRange(A_0.Field.Document);
		Field field = A_0.Field;
		// Run formatting is read from a text range two siblings after the field; if that node is
		// not a TextRange, the freshly created default range supplies the formatting.
		paragraphBase = field.NextSibling as ParagraphBase;
		if (paragraphBase.NextSibling is TextRange)
		{
			textRange = paragraphBase.NextSibling as TextRange;
		}
		text = BuildRunProperties(textRange.CharacterFormat);
		if (!string.IsNullOrEmpty(charStyleName))
		{
			text = RemoveMappedTokens(charStyleName, text);
		}
		if (text.Length > 0)
		{
			writer.WriteAttributeString("style", text);
		}
		// Bookmark targets get a '#' prefix so the link points at an in-page anchor; hyperlink
		// types not listed here get no href.
		HyperlinkType type = A_0.Type;
		switch (type)
		{
		case HyperlinkType.FileLink:
			writer.WriteAttributeString("href", A_0.FilePath);
			break;
		case HyperlinkType.WebLink:
			writer.WriteAttributeString("href", A_0.Uri);
			break;
		case HyperlinkType.Bookmark:
			writer.WriteAttributeString("href", "#" + A_0.BookmarkName);
			break;
		case HyperlinkType.EMailLink:
			writer.WriteAttributeString("href", A_0.Uri);
			break;
		}
	}

	private void WritePicture(DocPicture A_0)
	{
		ImageFormat imageFormat = GetImageFormat(A_0.Image);
		string text = "." + imageFormat.ToString().ToLower();
		// Metafile sizes are scaled up by 4/3 before conversion; other images use factor 1.
		float num = 1f;
		if (A_0.IsMetaFile)
		{
			num = 1.3333334f;
		}
		// Example: Width 150 with WidthScale 50 gives 75, or 100 for a metafile, before conversion
		// with PrintUnits.Point and rounding to int.
		int num2 = (int)Math.Round(UnitConverter.ᜁ().ᜀ(A_0.Width * (float)A_0.WidthScale / 100f * num, PrintUnits.Point));
		int num3 = (int)Math.Round(UnitConverter.ᜁ().ᜀ(A_0.Height * (float)A_0.HeightScale / 100f * num, PrintUnits.Point));
		// A negative converted size means nothing is written for this picture.
		if (num2 < 0 || num3 < 0)
		{
			return;
		}
		writer.WriteStartElement("img");
		if (document.HtmlExportOptions.ImageEmbedded)
		{
			string value = Convert.ToBase64String(A_0.ImageBytes);
			writer.WriteAttributeString("src", $"data:{GetMimeType(A_0.Image)};base64,{value}");
		}
		else
		{
			// The file name is the next folder name plus the extension from GetImageFormat, and
			// the saved image uses the same rounded size written to the width and height
			// attributes.
			string text2 = NextFolderName() + text;
			EnsureFolderExists();
			SaveImage(A_0.Image, text2, num2, num3, A_0.IsMetaFile, imageFormat);
			writer.WriteAttributeString("src", (UseExternalCss() ? basePath : string.Empty) + text2);
		}
		writer.WriteAttributeString("width", num2.ToString());
		writer.WriteAttributeString("height", num3.ToString());
		if (!string.IsNullOrEmpty(A_0.AlternativeText))
		{
			writer.WriteAttributeString("alt", A_0.AlternativeText);
		}
		else
		{
			// Pictures without alternative text get a generated alt built from elementCounter.
			writer.WriteAttributeString("alt", "image" + elementCounter.ToString());
		}
		writer.WriteEndElement();
		if (A_0.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			writer.WriteRaw(string.Empty);
		}
	}

	/// <summary>
	/// Formats are matched by their GUIDs: PNG, WMF and EMF all map to Png and every other format
	/// to Jpeg, so WritePicture's extension is ".png" or ".jpeg".
	/// </summary>
	private ImageFormat GetImageFormat(Image A_0)
	{
		string text = A_0.RawFormat.Guid.ToString();
		if (text == ImageFormat.Png.Guid.ToString())
		{
			return ImageFormat.Png;
		}
		if (text == ImageFormat.Wmf.Guid.ToString())
		{
			return ImageFormat.Png;
		}
		if (text == ImageFormat.Emf.Guid.ToString())
		{
			return ImageFormat.Png;
		}
		return ImageFormat.Jpeg;
	}

	private string GetMimeType(Image A_0)
	{
		// The map is built lazily with a second null check inside the lock, so two threads that
		// both see null do not both fill it.
		if (imageExtensions == null)
		{
			object obj;
			object obj2 = (obj = syncRoot);
			bool lockTaken = false;
			try
			{
				Monitor.Enter(obj, ref lockTaken);
				if (imageExtensions == null)
				{
					imageExtensions = new Dictionary<ImageFormat, string>();
					imageExtensions[ImageFormat.Bmp] = "image/bmp";
					imageExtensions[ImageFormat.Emf] = "image/x-emf";
					imageExtensions[ImageFormat.Exif] = "image/exif";
					imageExtensions[ImageFormat.Gif] = "image/gif";
					imageExtensions[ImageFormat.Icon] = "image/icon";
					imageExtensions[ImageFormat.Jpeg] = "image/jpeg";
					imageExtensions[ImageFormat.MemoryBmp] = "image/bmp";
					imageExtensions[ImageFormat.Png] = "image/png";
					imageExtensions[ImageFormat.Tiff] = "image/tiff";
					imageExtensions[ImageFormat.Wmf] = "image/x-wmf";
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(obj2);
				}
			}
		}
		// Raw formats missing from the map fall back to the generic binary MIME type.
		if (!imageExtensions.ContainsKey(A_0.RawFormat))
		{
			return "application/octet-stream";
		}
		return imageExtensions[A_0.RawFormat];
	}

	private void WriteTextRange(TextRange A_0)
	{
		string text = null;
		if (A_0.Text.Length <= 0)
		{
			return;
		}
		if (A_0.Text[0] == '\u0002')
		{
			return;
		}
		writer.WriteStartElement("span");
		text = BuildRunProperties(A_0.CharacterFormat);
		string charStyleName = A_0.CharacterFormat.CharStyleName;
		// A named character style becomes the class attribute, and the inline style is filtered
		// against that style before being written.
		if (charStyleName != null && charStyleName.Length > 0)
		{
			Style style = A_0.Document.Styles.FindByName(charStyleName);
			string obj2 = GetStyleHierarchy(style, A_0.Document);
			writer.WriteAttributeString("class", obj2);
			if (!string.IsNullOrEmpty(charStyleName))
			{
				text = RemoveMappedTokens(charStyleName, text);
			}
		}
		if (text.Length > 0)
		{
			writer.WriteAttributeString("style", text);
		}
		if (A_0.Text == string.Empty)
		{
			writer.WriteRaw("");
		}
		else
		{
			WriteRawText(A_0.Text);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Shows the field's text when it is non-empty or already converted, otherwise the field name
	/// in « ». Text split on '\r' is written as one span per piece, reusing one TextRange. For
	/// example, "A\rB" gives spans "A" and "B", while an empty piece from a trailing '\r' writes
	/// nothing.
	/// </summary>
	private void WriteMergeField(MergeField A_0)
	{
		TextRange textRange = new TextRange(A_0.Document);
		string value;
		if (A_0.Text != string.Empty || A_0.ConvertedToText)
		{
			value = A_0.Text;
		}
		else
		{
			value = "«" + A_0.FieldName + "»";
		}
		string text = value;
		string[] array = text.Split(new char[1]
		{
			'\r'
		});
		if (array.Length <= 1)
		{
			textRange.Text = text;
			textRange.ApplyCharacterFormat(A_0.CharacterFormat);
			WriteTextRange(textRange);
			return;
		}
		string[] array2 = array;
		foreach (string text2 in array2)
		{
			textRange.Text = text2;
			textRange.ApplyCharacterFormat(A_0.CharacterFormat);
			WriteTextRange(textRange);
			writer.WriteRaw("");
		}
	}
}
