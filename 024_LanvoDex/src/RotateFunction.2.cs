using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

internal class RotateFunction : CssFunction {
	/// <summary>
	/// The angle. It must be specified in a unit.
	/// </summary>
	private float angle;

	/// <summary>
	/// Initializes a new instance of the Rotate class.
	/// </summary>
	/// <param name="angle">The angle.</param>
	public RotateFunction(float angle) : base(FunctionType.ROTATEZ) {
		this.angle = angle;
	}

	/// <summary>
	/// Returns the angle.
	/// </summary>
	/// <returns>The angle.</returns>
	public float Angle() {
		return angle;
	}

	public override string ToString() {
		return string.Format(CssLength.jkf, PdfNamedAction.b("", 14), Angle());
	}
}
