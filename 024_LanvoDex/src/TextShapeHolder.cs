/*
 * Holds a single DmlTextShapeType value that callers set and read.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using System.Runtime.CompilerServices;

internal class TextShapeHolder
{
	private DmlTextShapeType shapeType;

	[SpecialName]
	public DmlTextShapeType GetShapeType()
	{
		return shapeType;
	}

	[SpecialName]
	public void SetShapeType(DmlTextShapeType value)
	{
		shapeType = value;
	}
}
