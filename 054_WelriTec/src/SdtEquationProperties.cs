using WelriTec.Documents;

internal class SdtEquationProperties : SdtControlProperties
{
	internal override SdtType SdtKind
	{
		get { return SdtType.Equation; }
	}
}
