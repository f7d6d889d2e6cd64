/*
 * Turns a gradient brush into a PDF shading resource: the constructor derives a bounding box from
 * the brush's start and end points and wraps its two colors in a StrokeFillElement. Write emits an
 * axial ShadingType 2 dictionary whose ColorSpace is that element's IndexLabel, then writes the
 * element.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ShadingPattern : sprᴞ
{
	private DocumentContext4 document;

	private GradientBrush2 brush;

	private RectangleF bounds;

	internal StrokeFillElement shadingFunction;

	public ShadingPattern(DocumentContext4 context, GradientBrush2 gradientBrush)
		: base(context)
	{
		brush = gradientBrush;
		shadingFunction = new StrokeFillElement(context, gradientBrush.StartColor, gradientBrush.EndColor);
		document = context;
		// Start (10,20) and end (110,70) give a box at (10,20) sized 100 by 50.
		bounds = new RectangleF(gradientBrush.StartPoint.X, gradientBrush.StartPoint.Y, gradientBrush.EndPoint.X - gradientBrush.StartPoint.X, gradientBrush.EndPoint.Y - gradientBrush.StartPoint.Y);
	}

	internal override PdfResourceType ResourceType
	{
		get
		{
			return PdfResourceType.Shading;
		}
	}

	internal void WriteShading(ContentWriter2 writer)
	{
		writer.ᜀ(this);
		writer.ᜉ();
		writer.ᜀ("ShadingType", 2);
		writer.ᜀ("BBox", bounds);
		writer.ᜁ("AntiAlias", "true");
		writer.ᜁ("ColorSpace", shadingFunction.IndexLabel);
		writer.ᜈ();
		writer.ᜂ();
		shadingFunction.Write(writer);
	}

	public override void Write(ContentWriter2 writer)
	{
		WriteShading(writer);
	}

	/// <summary>
	/// Matches the literal 2 that WriteShading writes, so both must change together.
	/// </summary>
	protected int ShadingType
	{
		get
		{
			return 2;
		}
	}
}
