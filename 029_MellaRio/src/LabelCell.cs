/*
 * Holds the state of one labelled grid cell: a drawing rectangle and a clip rectangle, a column
 * and row position, display text, a tooltip, an index and a caption, each read and written through
 * paired get and set methods rather than properties.
 */
using System;

internal class LabelCell
{
    private System.Drawing.RectangleF bounds;

    private System.Drawing.RectangleF clipBounds;

    private int column;

    private int row;

    private string text;

    private string tooltip;

    public System.Drawing.RectangleF Bounds()
	{
		return this.bounds;
	}
	public void Bounds(System.Drawing.RectangleF value)
	{
		this.bounds = value;
	}
    public System.Drawing.RectangleF ClipBounds()
	{
		return this.clipBounds;
	}
	public void ClipBounds(System.Drawing.RectangleF value)
	{
		this.clipBounds = value;
	}

	public int Column()
	{
		return this.column;
	}
	public void Column(int value)
	{
		this.column = value;
	}

	public int Row()
	{
		return this.row;
	}
	public void Row(int value)
	{
		this.row = value;
	}

	public string Text()
	{
		return this.text;
	}
	public void Text(string value)
	{
		this.text = value;
	}

	public string Tooltip()
	{
		return this.tooltip;
	}
	public void Tooltip(string value)
	{
		this.tooltip = value;
	}

    /// <summary>
    /// Starts with empty rectangles, position 0,0 and empty text and tooltip. Index and caption are
    /// not set here, so Index() returns 0 and Caption() returns null until they are assigned.
    /// </summary>
    public LabelCell()
	{
		this.Bounds(new System.Drawing.RectangleF());
		this.ClipBounds(new System.Drawing.RectangleF());
		this.Column(0);
		this.Row(0);
		this.Text("");
		this.Tooltip("");
	}

    private int index;

    private string caption;

    public int Index()
    {
        return this.index;
    }
    public void Index(int value)
    {
        this.index = value;
    }

    public string Caption()
    {
        return this.caption;
    }
    public void Caption(string value)
    {
        this.caption = value;
    }
}
