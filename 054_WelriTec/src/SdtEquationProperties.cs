/*
 * Reports the equation kind for these structured document tag properties.
 */
using WelriTec.Documents;

internal class SdtEquationProperties : SdtControlProperties
{
	internal override SdtType GetSdtType()
	{
		return SdtType.Equation;
	}
}
