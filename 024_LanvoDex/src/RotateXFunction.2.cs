/// <summary>
/// Represents a rotatex() function.
/// </summary>
internal class RotateXFunction : ITransformFunction
{
	private float angle;
	
    /// <summary>
    /// Initializes a new instance of the <see cref="RotateXFunction"/> class.
    /// </summary>
    /// <param name="angle">The angle for the rotation.</param>
	public RotateXFunction(float angle) : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.ROTATEX)
	{
		this.angle = angle;
	}
	
    /// <summary>
    /// Gets the angle for the rotation.
    /// </summary>
	public float GetAngle() {
		return this.angle;
	}

	public override string ToString() {
		int formatKey = 9;
		return string.Format(CssLength.jko, LanvoDex.Actions.PdfNamedAction.b("", formatKey), this.GetAngle());
	}
}
