/*
 * Properties for a structured content control that always reports the equation type.
 */
using System.Runtime.CompilerServices;
using WelriTec.Documents;

internal class EquationControlProperties : SdtControlProperties
{
	[SpecialName]
	internal override SdtType GetSdtType()
	{
		return SdtType.Equation;
	}
}
