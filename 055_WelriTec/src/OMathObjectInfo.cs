/*
 * Math element of type OMath that reports itself as neither inline nor display.
 */
using WelriTec.Fields.Caculation;

internal class OMathObjectInfo : MathElement
{
	internal override MathObjectType GetMathObjectType()
	{
		return MathObjectType.OMath;
	}

	internal override bool IsInline()
	{
		return false;
	}

	internal override bool IsDisplay()
	{
		return false;
	}
}
