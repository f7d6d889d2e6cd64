// Written from its callers (DocumentChunkReader.CreatePicture/ApplyPictureFormat, the .doc reader's shape chunk): the
// picture component a picture shape is read into. The callers named it ShapeInfo, the name of the built VML shape-attribute
// bag (ShapeInfo.cs), so it stands under a name of its own. Its layout (ComponentBase.Owner) is the PictureFormat the .doc
// writer takes (ChunkWriter.AssignShapeId tells a picture layout by it; ShapeRecordBuilder.ApplyPictureOptions writes it).
using System;

[CLSCompliant(false)]
internal class PictureComponent : ComponentBase
{
	// The picture (the blip's image).
	private ImageData image;

	internal PictureComponent(ImageData image)
	{
		this.image = image;
	}

	protected internal override void Initialize()
	{
		Owner = new PictureFormat();
	}

	internal ImageData GetImageData()
	{
		return image;
	}

	// The picture format: the layout with the picture's alternative text, brightness, contrast, colour mode, transparent
	// colour, crops and wrap distances.
	internal PictureFormat lnk()
	{
		return (PictureFormat)Owner;
	}
}
