/*
 * Control properties variant that reports no specific structured document tag type.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.OleObjects;

internal class NoneSdtControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
	{
		return SdtType.None;
	}
}
