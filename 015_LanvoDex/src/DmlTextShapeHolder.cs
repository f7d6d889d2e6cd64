/*
 * Holds a single DmlTextShapeType value that callers read and replace through a getter and setter.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DmlTextShapeHolder
{
	public DmlTextShapeType GetShapeType()
	{
		return this.shapeType;
	}

	public void SetShapeType(DmlTextShapeType value)
	{
		this.shapeType = value;
	}

	private DmlTextShapeType shapeType;
}
