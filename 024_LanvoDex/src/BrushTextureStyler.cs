/*
 * Runs the base brush handling for a chart path, then appends a uniform jhd() scale on both axes
 * to its texture brush, doing this once per brush object.
 */
using System.Collections;

#pragma warning disable //*.cs

internal class BrushTextureStyler : PatternBrush
{
	private readonly Hashtable scaledBrushes = new Hashtable();

	public override void ApplyBrush(ChartPath path)
	{
		base.jhc(path);
		ScaleTexture(path);
	}

	private void ScaleTexture(ChartPath path)
	{
		if (path.izy() == null)
		{
			return;
		}
		if (path.izy().BrushType() != LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
		{
			return;
		}
		if (scaledBrushes.Contains(path.izy()))
		{
			return;
		}
		((TransformedBrush)(object)path.izy()).Transform().alhx(jhd(), jhd(), System.Drawing.Drawing2D.MatrixOrder.Append);
		// Recording the brush stops later paths that share it from scaling it again.
		scaledBrushes.Add(path.izy(), null);
	}
}
