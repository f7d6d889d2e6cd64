/*
 * Builds the gradient-fill and gradient-stop markup written through nzz, and assigns each exported
 * picture an image key inside a per-container dictionary. Sizes are scaled as they are written: a
 * linear angle is multiplied by 60000, and positions, path edges, tile edges and alpha are
 * multiplied by 1000. ExportImage first finds who owns the picture. A header or footer, whether it
 * owns the picture directly or owns its owner, is routed to the header/footer overload. Other
 * owners go to the document, footnote, endnote or comment container. RegisterImageKey reuses the
 * existing key when the same ImageRecord is already in a dictionary. Header/footer images are
 * grouped under the obg entry key whose value is that HeaderFooter.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class Html32Exporter : IDisposable
{
	#region Private Writers

	private void WriteGradientFill(DrawingGradientFill gradient)
	{
		// The outer element opened here is closed at the last line of the method, so every
		// optional block in between must close its own elements to keep the nesting balanced.
		nzz.WriteStartElement("", odc[""]);
		if (gradient.GetFlip() != 0)
		{
			nzz.WriteAttributeString("", GetFlipValue(gradient.GetFlip()));
		}
		// Writes the rotate-with-shape flag in every case, unlike the flip attribute above, which
		// is written only when a flip is set.
		nzz.WriteAttributeString("", gradient.IsRotateWithShape() ? "" : "");

		nzz.WriteStartElement("", odc[""]);
		foreach (DrawingGradientStop stop in gradient.GetStops())
		{
			WriteGradientStop(stop);
		}
		nzz.WriteEndElement();

		if (gradient.GetLinear() != null)
		{
			nzz.WriteStartElement("", odc[""]);
			// The angle is scaled by 60000, so an angle of 45 is written as 2700000.
			nzz.WriteAttributeString("", (gradient.GetLinear().GetAngle() * 60000).ToString());
			nzz.WriteAttributeString("", gradient.GetLinear().IsScaled() ? "" : "");
			nzz.WriteEndElement();
		}

		if (gradient.GetPath() != null)
		{
			nzz.WriteStartElement("", odc[""]);
			nzz.WriteAttributeString("", GetShadeValue(gradient.GetPath().GetShadeType()));
			// This inner edge element is closed before the path element, which is why two end
			// calls follow. Edges equal to zero are left out, and a left edge of 50 is written as
			// 50000.
			nzz.WriteStartElement("", odc[""]);
			if (gradient.GetPath().GetLeft() != 0)
				nzz.WriteAttributeString("", (gradient.GetPath().GetLeft() * 1000).ToString());
			if (gradient.GetPath().GetTop() != 0)
				nzz.WriteAttributeString("", (gradient.GetPath().GetTop() * 1000).ToString());
			if (gradient.GetPath().GetRight() != 0)
				nzz.WriteAttributeString("", (gradient.GetPath().GetRight() * 1000).ToString());
			if (gradient.GetPath().GetBottom() != 0)
				nzz.WriteAttributeString("", (gradient.GetPath().GetBottom() * 1000).ToString());
			nzz.WriteEndElement();
			nzz.WriteEndElement();
		}

		// The tile-rectangle element is written even when all four edges are zero; in that case it
		// simply has no edge attributes.
		nzz.WriteStartElement("", odc[""]);
		if (gradient.GetTileRect().GetRight() != 0)
			nzz.WriteAttributeString("", (gradient.GetTileRect().GetRight() * 1000).ToString());
		if (gradient.GetTileRect().GetTop() != 0)
			nzz.WriteAttributeString("", (gradient.GetTileRect().GetTop() * 1000).ToString());
		if (gradient.GetTileRect().GetLeft() != 0)
			nzz.WriteAttributeString("", (gradient.GetTileRect().GetLeft() * 1000).ToString());
		if (gradient.GetTileRect().GetBottom() != 0)
			nzz.WriteAttributeString("", (gradient.GetTileRect().GetBottom() * 1000).ToString());
		nzz.WriteEndElement();
		nzz.WriteEndElement();
	}

	private void WriteGradientStop(DrawingGradientStop stop)
	{
		nzz.WriteStartElement("", odc[""]);
		// A stop at position 50 is written as 50000.
		nzz.WriteAttributeString("", (stop.GetPosition() * 1000).ToString());
		nzz.WriteStartElement("", odc[""]);
		nzz.WriteAttributeString("", ConvertColor(stop.GetColor()));
		// The alpha element appears only when the alpha is not 255, and an alpha of 128 is written
		// as 128000 followed by the literal suffix.
		if (stop.GetAlpha() != 255)
		{
			nzz.WriteStartElement("", odc[""]);
			nzz.WriteAttributeString("", (stop.GetAlpha() * 1000).ToString() + "");
			nzz.WriteEndElement();
		}
		nzz.WriteEndElement();
		nzz.WriteEndElement();
	}

	private string GetFlipValue(FlipOrientation flipOrientation)
	{

		// Any orientation other than the three flip cases falls through to the final return.
		switch (flipOrientation)
		{
			case FlipOrientation.Horizontal:
				return "mso-rotate:0; flip:x";
			case FlipOrientation.Vertical:
				return "mso-rotate:0;flip:y";
			case FlipOrientation.Both:
				return "mso-rotate:0; flip:x y";
		}
		return "";
	}

	private string GetShadeValue(GradientShadeType gradientShadeType)
	{
		switch (gradientShadeType)
		{
			case GradientShadeType.Circle:
				return "";
			case GradientShadeType.Rectangle:
				return "";
		}
		return "";
	}

	private void WriteShapeIDs(DocPicture docPicture)
	{
		Field shapeField = null;
		int count = 0;
		IDocumentObject item = docPicture;
		// Steps back at most two siblings from the picture. For a run of Field, X, picture, the
		// loop ends on the Field.
		while (count < 2)
		{
			item = item.PreviousSibling;
			if (item == null)
				break;
			count++;
		}
		// If fewer than two earlier siblings exist, nothing is written.
		if (item == null)
			return;
		shapeField = item as Field;
		// Only a hyperlink field produces output, and its relation is written inside the element
		// before the element is closed.
		if (shapeField != null && shapeField.Type == FieldType.FieldHyperlink)
		{
			nzz.WriteStartElement("", odc[""]);
			nzz.WriteAttributeString("", "", null, odc[""]);
			WriteHyperlinkRelation(shapeField);
			nzz.WriteEndElement();
		}
	}

	internal string ExportImage(DocPicture picture, bool writeNoteSymbol, DocOleObject oleObject)
	{
		// This generated name is returned unchanged when the owner matches none of the container
		// checks below.
		string html = GenerateImageName();
		IDocumentObject owner;

		if (writeNoteSymbol)
			owner = GetFootnoteByOleObject(oleObject);
		else
			owner = GetPictureOwner(picture);

		CollectImage(picture);

		if (owner is HeaderFooter)
		{
			return ExportImage(owner as HeaderFooter, picture);
		}
		// A picture nested one level inside a header or footer is still exported through the
		// header/footer dictionaries.
		if (owner.Owner != null && owner.Owner is HeaderFooter)
		{
			return ExportImage(owner.Owner as HeaderFooter, picture);
		}

		if (owner is Section || owner is TextBox || owner is TableRow || owner is Paragraph
			|| owner is SDTContent || owner is StructureDocumentTag)
		{
			html = RegisterImageKey(GetDocumentContainer(), picture.ImageRecord);
		}
		if (owner is Footnote)
		{
			if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
				html = RegisterImageKey(GetFootnoteContainer(), picture.ImageRecord);
			else
				html = RegisterImageKey(GetEndnotesContainer(), picture.ImageRecord);
		}
		if (owner is Comment)
		{
			html = RegisterImageKey(GetCommentsContainer(), picture.ImageRecord);
		}
		return html;
	}

	private string RegisterImageKey(Dictionary<string, ImageRecord> allImageRecordKeys, ImageRecord imageRecord)
	{
		string imageReocrdKey = string.Empty;

		// If the record is new, a fresh key is generated and stored. If the same record is
		// registered again, the scan below returns the earlier key and no new name is generated.
		if (!allImageRecordKeys.ContainsValue(imageRecord))
		{
			imageReocrdKey = GenerateImageName();
			allImageRecordKeys.Add(imageReocrdKey, imageRecord);
			return imageReocrdKey;
		}
		foreach (var key in allImageRecordKeys.Keys)
		{
			if (allImageRecordKeys[key] == imageRecord)
			{
				imageReocrdKey = key;
				break;
			}
		}
		return imageReocrdKey;
	}

	private void CollectHeaderFooterImage(string key, HeaderFooter headerFooter, ImageRecord pictureRecord)
	{
		Dictionary<string, HeaderFooter> tempDic;
		string pictureRecordKeyValue = string.Empty;

		// Every obg entry whose value is this HeaderFooter receives the picture under its own key.
		// Dictionary.Add throws if that key is already in the target image dictionary.
		foreach (var item in obg.Keys)
		{
			tempDic = obg[item];

			foreach (var itemOfItem in tempDic.Keys)
			{
				if (tempDic[itemOfItem] == headerFooter)
				{
					pictureRecordKeyValue = itemOfItem;
					if (GetHeaderFooterImages().ContainsKey(pictureRecordKeyValue))
					{
						Dictionary<string, ImageRecord> temp = GetHeaderFooterImages()[pictureRecordKeyValue];
						temp.Add(key, pictureRecord);
					}
					else
					{
						Dictionary<string, ImageRecord> newDict = new Dictionary<string, ImageRecord>();
						newDict.Add(key, pictureRecord);
						GetHeaderFooterImages().Add(pictureRecordKeyValue, newDict);
					}
				}
			}
		}
	}


	private string ExportImage(HeaderFooter headerFooter, DocPicture BackImage)
	{
		Dictionary<string, HeaderFooter> tempDic;
		CollectImage(BackImage);
		string pictureRecordKey = string.Empty;
		string imageRecordKey = string.Empty;
		foreach (var item in obg.Keys)
		{
			tempDic = obg[item];

			foreach (var itemOfitem in tempDic.Keys)
			{
				if (tempDic[itemOfitem] == headerFooter)
				{
					imageRecordKey = itemOfitem;
					if (GetHeaderFooterImages().ContainsKey(imageRecordKey))
					{
						Dictionary<string, ImageRecord> temp = GetHeaderFooterImages()[imageRecordKey];
						// Unlike CollectHeaderFooterImage, this goes through RegisterImageKey, so
						// a repeated record keeps its first key.
						pictureRecordKey = RegisterImageKey(temp, BackImage.ImageRecord);
					}
					else
					{
						Dictionary<string, ImageRecord> newDict = new Dictionary<string, ImageRecord>();
						pictureRecordKey = RegisterImageKey(newDict, BackImage.ImageRecord);
						GetHeaderFooterImages().Add(imageRecordKey, newDict);
					}
				}
			}
		}
		// Returns the key from the last matching entry, or an empty string when the HeaderFooter
		// is not found in obg.
		return pictureRecordKey;
	}
	#endregion
}
