using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

/// <summary>
/// Records the kind of a text shape.
/// </summary>
internal class TextShapeInfo
{
	private DmlTextShapeType shapeType;

	public DmlTextShapeType ShapeType
	{
		get
		{
			return this.shapeType;
		}
		set
		{
			this.shapeType = value;
		}
	}
}
