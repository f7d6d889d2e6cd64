// Written from its callers: the picture fill's stretch rectangle, tiled flag and tile rectangle that the
// three renderings of the docx shape-fill routine (DocxReader.ReadParagraph, DocxReader.ReadShapeParagraph and DocxReader's written half) set from a picture's
// image data, and that DocxPackageWriter.WritePicture WriteFillStretch reads back as a:stretch/a:fillRect (Left/Top/Right/Bottom).
// The tile is the FillTile record (a:tile scale/offset/alignment/flip), as ShapeLayout.2 ApplyTile reads it.
// Kept on the fill object itself (ShapeObject.Fill keeps one ShapeFill2 per shape).
internal partial class ShapeFill2
{
	private Spacing stretch;
	private bool tiled;
	private FillTile tile;

	internal Spacing Stretch
	{
		get { return stretch; }
		set { stretch = value; }
	}

	internal bool Tiled
	{
		get { return tiled; }
		set { tiled = value; }
	}

	internal FillTile Tile
	{
		get { return tile; }
		set { tile = value; }
	}
}
