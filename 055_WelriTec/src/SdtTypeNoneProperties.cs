/*
 * Control-properties variant whose control type is always SdtType.None.
 */
using WelriTec.Documents;

internal class SdtTypeNoneProperties : SdtControlProperties
{
	internal override SdtType GetControlType()
	{
		return SdtType.None;
	}
}
