using WelriTec.Collections;
using WelriTec.Documents;

internal class PlainSdtControlProperties : SdtControlProperties
{
	internal override SdtType ControlType
	{
		get
		{
			return SdtType.None;
		}
	}
}
