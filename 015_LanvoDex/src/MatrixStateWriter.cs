/*
 * Recolors visited drawing nodes with the single color given to the constructor. Paths get a new
 * solid ColorBrush of that color, on their pen and on their fill, but only where each is already
 * set. Images get a color matrix attached to their metadata, built on the first image visited.
 * Every later image then shares that same matrix object.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

class MatrixStateWriter : NodeVisitor
{
	private readonly ColorValue color;

	private ColorMatrix2 colorMatrix;

	public MatrixStateWriter(ColorValue color)
	{
		this.color = color;
	}

	internal override void Visit(GraphicsPath2 path)
	{
		if (path.GetPen() != null)
		{
			path.GetPen().SetBrush(new ColorBrush(color));
		}
		if (path.GetBrush() != null)
		{
			path.SetBrush(new ColorBrush(color));
		}
	}

	internal override void Visit(ImageExporter image)
	{
		if (colorMatrix == null)
		{
			BuildColorMatrix();
		}
		image.Metadata.SetColorMatrix(colorMatrix);
	}

	private void BuildColorMatrix()
	{
		colorMatrix = new ColorMatrix2();
		colorMatrix[0, 0] = 0f;
		colorMatrix[4, 0] = (float)color.GetRed();
		colorMatrix[1, 1] = 0f;
		colorMatrix[4, 1] = (float)color.GetGreen();
		colorMatrix[2, 2] = 0f;
		colorMatrix[4, 2] = (float)color.GetBlue();
		colorMatrix[3, 3] = 0f;
		colorMatrix[4, 3] = (float)color.GetAlpha();
		colorMatrix[4, 0] = 0.01f;
		colorMatrix[4, 1] = 0.01f;
		colorMatrix[4, 2] = 0.01f;
	}
}
