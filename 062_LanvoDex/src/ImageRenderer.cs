/*
 * Node visitor that hands images and paths to the stored RenderAction with the same brush source;
 * for images, the file format is first detected from the exporter's PNG output.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class ImageRenderer : NodeVisitor
{
	internal ImageRenderer(RenderAction action, BrushSource brushSource)
	{
		this.action = action;
		this.brushSource = brushSource;
	}

	internal override void Visit(ImageExporter exporter)
	{
		FileFormat format = ImageFormatDetector.DetectFormat(exporter.ToPng());
		this.action.Apply(exporter, format, this.brushSource);
	}

	internal override void Visit(PathShape path)
	{
		this.action.ApplyTo(path, this.brushSource);
	}

	private readonly BrushSource brushSource;

	private readonly RenderAction action;
}
