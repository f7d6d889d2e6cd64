/*
 * Implements GlyphTag over a ContentWriter by recording bounds locally and sending moves to the
 * writer.
 */
using System.Windows.Forms;

internal class BoundsAdapter : GlyphTag
{
	private ContentWriter writer;

	private float x;

	private float y;

	private float width;

	private float height;

	public BoundsAdapter(ContentWriter writer)
	{
		this.writer = writer;
	}

	/// <summary>
	/// The integer bounds are stored widened to float; nothing reaches the writer here.
	/// </summary>
	public void SetBounds(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public void MoveTo(int x, int y, int code)
	{
		writer.SetOffset(x, y);
	}
}
