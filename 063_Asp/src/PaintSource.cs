/*
 * Holds two integer settings, Level and Offset, and lets callers raise its Painted event with
 * given PaintEventArgs. OnPaint does nothing when no handler is attached.
 */
using System.Windows.Forms;

internal class PaintSource
{
	private int level;

	private int offset;

	public event PaintEventHandler Painted;

	public int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	public int Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			this.offset = value;
		}
	}

	public void OnPaint(PaintEventArgs e)
	{
		if (this.Painted != null)
		{
			this.Painted(this, e);
		}
	}

	public PaintSource()
	{
	}
}
