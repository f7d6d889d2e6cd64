/*
 * Stores one float angle and prints it as rotateY(value), formatting the number with
 * CssLength.InvariantCulture.
 */
using LanvoDex.General.Paper.Css.Model.Functions;
using System.Runtime.CompilerServices;

internal class RotateYFunction : CssFunction
{
	/// <summary>
	/// No unit is kept, so ToString prints the bare number.
	/// </summary>
	private float rotateY;

	public RotateYFunction(float rotateY) : base(FunctionType.ROTATEY)
	{
		this.rotateY = rotateY;
	}

	public float Angle
	{
		get { return rotateY; }
	}

	public override string ToString()
	{
		return string.Format(CssLength.InvariantCulture, "rotateY({0})", this.Angle);
	}
}
