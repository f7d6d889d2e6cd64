// Written from its callers (DocxReader.ReadParagraph ReadShape: a header's watermark shape; out DocumentConverter, DocumentBuilder.2, WordXmlReader.4.2):
// the watermark a header shape stands for, read off the shape's own keys as WordChunkReader.CreateTextWatermark/CreatePictureWatermark read the .doc shape's.
using WelriTec;
using WelriTec.Documents;

internal partial class ShapeObject
{
	// gtextUNICODE 192, gtextSize 195 (16.16), gtextFont 197, fillColor 385, fillOpacity 386, rotation 4.
	internal WatermarkBase CreateTextWatermark()
	{
		TextWatermark textWatermark = new TextWatermark(Document);
		if (HasShapeAttr(192))
		{
			textWatermark.Text = (string)GetShapeAttr(192);
		}
		if (HasShapeAttr(195))
		{
			textWatermark.FontSize = ((int)GetShapeAttr(195) >> 16);
		}
		if (HasShapeAttr(197))
		{
			textWatermark.FontName = (string)GetShapeAttr(197);
		}
		if (HasShapeAttr(385))
		{
			textWatermark.Color = FillColor;
		}
		if (!HasShapeAttr(386))
		{
			textWatermark.Semitransparent = false;
		}
		if (!HasShapeAttr(4))
		{
			textWatermark.Layout = WatermarkLayout.Horizontal;
		}
		return textWatermark;
	}

	// The shape's picture, scaled by the shape's size (points); washout when pictureBrightness 265 or pictureContrast 264 is set.
	internal WatermarkBase CreatePictureWatermark()
	{
		PictureWatermark pictureWatermark = new PictureWatermark(Document);
		pictureWatermark.WordPicture = ImageData;
		float height = (float)Height;
		float width = (float)Width;
		if (width != pictureWatermark.WordPicture.Width)
		{
			pictureWatermark.Scaling = width / pictureWatermark.WordPicture.Width * 100f;
		}
		else if (height != pictureWatermark.WordPicture.Height)
		{
			pictureWatermark.Scaling = height / pictureWatermark.WordPicture.Height * 100f;
		}
		else
		{
			pictureWatermark.ScalingAuto = false;
		}
		pictureWatermark.IsWashout = HasShapeAttr(265) || HasShapeAttr(264);
		return pictureWatermark;
	}
}
