/*
 * A properties subclass whose only behavior is reporting SdtType.None from GetSdtType.
 */
using WelriTec;
using WelriTec.Documents;

internal class EmptySdtControlProperties : SdtControlProperties
{
	internal override SdtType GetSdtType()
	{
		return SdtType.None;
	}

	public EmptySdtControlProperties()
	{
	}
}
