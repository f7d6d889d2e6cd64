// Written from its callers (ImageStreamWriter, ChunkWriter.SaveImage, ShapeRecordBuilder.ApplyPicture; 055 PictureWriter) and MS-DOC PICF: a .doc picture's data record (PICF + shape container).
using System.IO;
using WelriTec.Fields;
using WelriTec.Documents.Converters.BinaryDoc.Shapes;

// The data record of an inline picture in the .doc data stream: its PICF, the shape container after it (or the raw bytes), and where it was already written.
internal interface IPictureShape
{
	ShapeRecordBuilder GetContainer();

	PictureDescriptor GetDescriptor();

	byte[] GetImageBytes();

	bool IsWritten();

	int GetWrittenOffset();
}

internal class DocPictureShape : IPictureShape
{
	private PictureDescriptor descriptor = new PictureDescriptor();

	private ShapeRecordBuilder container;

	private byte[] imageBytes;

	private int writtenOffset = -1;

	public ShapeRecordBuilder GetContainer()
	{
		return container;
	}

	public PictureDescriptor GetDescriptor()
	{
		return descriptor;
	}

	public byte[] GetImageBytes()
	{
		return imageBytes;
	}

	public bool IsWritten()
	{
		return writtenOffset != -1;
	}

	public int GetWrittenOffset()
	{
		return writtenOffset;
	}
}

namespace WelriTec.Fields
{
	public partial class DocPicture
	{
		private IPictureShape m_pictureShape;

		// The picture's .doc data record (PICF + shape container); made on first use, or the record read with a loaded picture.
		internal IPictureShape PictureShape
		{
			get
			{
				if (m_pictureShape == null)
				{
					m_pictureShape = new DocPictureShape();
				}
				return m_pictureShape;
			}
			set { m_pictureShape = value; }
		}
	}
}

// PICF members named by the .doc writers (MS-DOC PICF: mfpf.mm, mfpf.swHMF, dxaGoal/dyaGoal, mx/my in 1/1000).
internal partial class PictureDescriptor
{
	internal short MappingMode
	{
		get { return (short)PictureType; }
		set { PictureType = (PicfType)value; }
	}

	internal byte PictureKind
	{
		get { return (byte)PictureSubType; }
		set { PictureSubType = (PicfSubType)value; }
	}

	internal int MetafileHandle
	{
		get { return metafileHandle; }
		set { metafileHandle = value; }
	}

	// Goal size in twips and scale in percent (mx/my are in tenths of a percent).
	internal void SetDimensions(int height, int width, float heightScale, float widthScale)
	{
		goalHeight = height;
		goalWidth = width;
		scaleY = (int)System.Math.Round(heightScale * 10f);
		scaleX = (int)System.Math.Round(widthScale * 10f);
	}

	internal void Write(Stream stream)
	{
		BinaryWriter writer = new BinaryWriter(stream);
		Write(writer);
		writer.Flush();
	}

	internal PictureDescriptor Clone()
	{
		return (PictureDescriptor)MemberwiseClone();
	}
}
