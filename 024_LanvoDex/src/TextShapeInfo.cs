/// <summary>
/// Stores the text shape type of a DmlTextShapeType field, with a getter and setter; it stays at
/// the enum's default until set.
/// </summary>
internal class TextShapeInfo
{
	#region "PrivateVariables"
	LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextShapeType _type;
	#endregion

	#region "Public Methods"

	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextShapeType ShapeType()
	{
		return this._type;
	}

	public void SetShapeType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextShapeType value)
	{
		this._type = value;
	}

	#endregion
}
