/// <summary>
/// A point shape with mutable coordinates and a Parent reference. Translate adds offsets. Transform
/// passes the coordinates to GlyphTransform.tqo and stores its outputs back in place. Duplicate and
/// Clone copy only X and Y, so every copy starts with a null Parent.
/// </summary>
internal class LinkShape : Element3
{
	private double x;
	private double y;
	private FontTables parent;

	public double X
	{
		get
		{
			return this.x;
		}
		set
		{
			this.x = value;
		}
	}
	public double Y
	{
		get
		{
			return this.y;
		}
		set
		{
			this.y = value;
		}
	}
	public FontTables Parent
	{
		get
		{
			return this.parent;
		}
		set
		{
			this.parent = value;
		}
	}
	public Element3 Duplicate()
	{
		return new LinkShape(this.x, this.y);
	}
	public void Translate(double dx, double dy)
	{
		this.x += dx;
		this.y += dy;
	}
	public void Transform(GlyphTransform transform)
	{
		transform.tqo(this.x, this.y, out this.x, out this.y);
	}
	public object Clone()
	{
		return new LinkShape(this.x, this.y);
	}
	public LinkShape(double x, double y)
	{
		this.x = x;
		this.y = y;
	}
}
