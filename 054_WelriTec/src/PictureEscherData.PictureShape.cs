// Written from its callers (the .doc reader): the loaded picture's data record as the picture record the
// .doc writers take (IPictureShape: ImageStreamWriter.WriteShape, ChunkWriter.SaveImage), the PICF's shown size, and the text
// import's inline picture (the chunk loop's picture mark: DocumentChunkReader.CreateTextRun, DocPicture.PictureShape).
using System.Drawing;

// The PICF and shape container read at a picture's location in the Data stream are the record the .doc writers write back:
// the container, the PICF, and the raw bytes kept when the container could not be read.
internal partial class PictureEscherData : IPictureShape
{
	public ShapeRecordBuilder GetContainer()
	{
		return Container;
	}

	public PictureDescriptor GetDescriptor()
	{
		return Header;
	}

	public byte[] GetImageBytes()
	{
		return InlineData;
	}

	// A record read from a file has not been written to the file being saved.
	public bool IsWritten()
	{
		return false;
	}

	public int GetWrittenOffset()
	{
		return -1;
	}
}

internal partial class PictureDescriptor
{
	// The shown size in points: the goal size in twips (dxaGoal/dyaGoal) scaled by mx/my, in tenths of a percent (MS-DOC PICF).
	internal float GetShownWidth()
	{
		return goalWidth * scaleX / 1000f / 20f;
	}

	internal float GetShownHeight()
	{
		return goalHeight * scaleY / 1000f / 20f;
	}
}

internal abstract partial class DocumentWriterBase
{
	/// <summary>
	/// An inline picture (the picture mark, its run's sprmCPicLocation giving the place of its PICF and shape container in the
	/// Data stream): the picture takes the blip's image, the PICF's size and the run's character format, and keeps the record
	/// for saving.
	/// </summary>
	private void AppendPicture(DocumentChunkReader chunk)
	{
		PictureEscherData data = chunk.CreateTextRun(this.mzz);
		WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(this.mzz);
		if (data.ImageData != null)
		{
			Image image = ImageData.TryDecodeImage(data.ImageData.LoadBytes());
			if (image != null)
			{
				picture.LoadImage(image);
			}
			picture.ImageRecord = data.ImageData;
		}
		if (data.Header.HasSize)
		{
			picture.Width = data.Header.GetShownWidth();
			picture.Height = data.Header.GetShownHeight();
		}
		picture.PictureShape = data;
		WelriTec.Documents.Paragraph paragraph = this.StartParagraph(chunk);
		paragraph.Items.Add(picture);
		this.nae(chunk, picture.CharacterFormat);
		this.WriteParagraph(chunk, paragraph);
	}
}
