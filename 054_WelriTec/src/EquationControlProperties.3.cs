/// <summary>
/// Reports the control type of these content-control properties as Equation.
/// </summary>
internal class EquationControlProperties : WelriTec.Documents.SdtControlProperties
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override WelriTec.Documents.SdtType GetControlType()
	{
		return WelriTec.Documents.SdtType.Equation;
	}
}
