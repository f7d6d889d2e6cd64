// Written from its callers for WT131 (session 25): the picture fill's stretch rectangle, tiled flag and tile rectangle that the
// three renderings of the docx shape-fill routine (DocxReader.5, TextBoxParser.21, Gaps/DocxReader.WT2b) set from a picture's
// image data, and that DocxPackageWriter.32 WriteFillStretch reads back as a:stretch/a:fillRect (Left/Top/Right/Bottom).
// Kept on the fill object itself (ShapeObject.Fill keeps one ShapeFill2 per shape).
internal partial class ShapeFill2
{
	private Spacing stretch;
	private bool tiled;
	private Spacing tile;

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

	internal Spacing Tile
	{
		get { return tile; }
		set { tile = value; }
	}
}
