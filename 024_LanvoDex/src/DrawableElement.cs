using System.Drawing;

internal abstract class DrawableElement
{
	protected DrawableElement()
	{
	}

	internal abstract void Draw(Graphics graphics, PointF location);

	internal int GetLayer()
	{
		return this.layer;
	}

	internal void SetLayer(int value)
	{
		this.layer = value;
	}

	private int layer;
}
