// Written from its callers (the .doc reader): the text import's floating picture (the shape chunk whose
// shape DocumentChunkReader.ReadShape reads into a PictureComponent), and the picture bullets it keeps for the list levels.
using System.Drawing;

internal abstract partial class DocumentWriterBase
{
	/// <summary>
	/// A floating picture: the picture takes the blip's image, the anchor's place, size and wrapping (twips, as the text box
	/// reader TextBoxFormatConverter.ReadShapeProperties reads them), the run's character format, and the text of a text box
	/// of the same shape (WritePictureBody). A shape flagged as a picture bullet is kept for the list levels instead
	/// (nad(), WriteListPictureBullets) and not added to the text, as the RTF reader does with its picture bullets.
	/// </summary>
	private void AppendShapePicture(DocumentChunkReader chunk, PictureComponent component)
	{
		WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(this.mzz);
		if (component.GetImageData() != null)
		{
			Image image = ImageData.TryDecodeImage(component.GetImageData().LoadBytes());
			if (image != null)
			{
				picture.LoadImage(image);
			}
			picture.ImageRecord = component.GetImageData();
		}
		PictureFormat format = component.lnk();
		picture.HorizontalPosition = format.GetLeft() / 20f;
		picture.VerticalPosition = format.GetTop() / 20f;
		picture.HorizontalOrigin = format.GetHorizontalOrigin();
		picture.VerticalOrigin = format.GetVerticalOrigin();
		picture.Width = format.GetWidth() / 20f;
		picture.Height = format.GetHeight() / 20f;
		picture.TextWrappingStyle = format.GetWrapStyle();
		picture.TextWrappingType = format.GetWrapType();
		picture.IsUnderText = format.GetBehindText();
		picture.HorizontalAlignment = format.GetHorizontalAlignment();
		picture.VerticalAlignment = format.GetVerticalAlignment();
		picture.IsShape = true;
		if (IsPictureBullet(chunk, format.GetId()))
		{
			this.nad().Add(picture);
			return;
		}
		this.WritePictureBody(component, picture);
		WelriTec.Documents.Paragraph paragraph = this.StartParagraph(chunk);
		paragraph.Items.Add(picture);
		this.nae(chunk, picture.CharacterFormat);
		this.WriteParagraph(chunk, paragraph);
	}

	// The shape's picture-bullet flag: fIsBullet, bit 14 of its group shape boolean properties (opid 959, [MS-ODRAW] 2.3.4.44).
	private static bool IsPictureBullet(DocumentChunkReader chunk, int shapeId)
	{
		if (!chunk.Drawings.ShapeIndex().ContainsKey(shapeId))
		{
			return false;
		}
		ShapeRecordBuilder shape = chunk.Drawings.ShapeIndex()[shapeId] as ShapeRecordBuilder;
		if (shape == null)
		{
			return false;
		}
		uint flags = shape.GetPropertyValue(959);
		return flags != uint.MaxValue && (flags & 16384u) == 16384u;
	}
}
