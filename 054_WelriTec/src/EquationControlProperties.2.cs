using WelriTec.Documents;

/// <summary>
/// Marks content-control properties whose control type is Equation.
/// </summary>
internal class EquationControlProperties : SdtControlProperties
{
	/// <summary>
	/// Gets the type of this sdt control.
	/// </summary>
	internal override SdtType GetSdtType() => SdtType.Equation;
}
