/*
 * These SDT control properties report SdtType.None from GetSdtType.
 */
using WelriTec.Collections;
using WelriTec.Documents;

internal class PlainSdtControlProperties : SdtControlProperties
{
	internal override SdtType GetSdtType()
	{
		return SdtType.None;
	}
}
