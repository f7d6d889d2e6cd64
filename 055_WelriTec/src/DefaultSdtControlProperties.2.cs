/*
 * Supplies fallback control properties whose control type is always SdtType.None.
 */
using Microsoft.Win32;
using WelriTec.Documents;
using WelriTec.Fields.Shapes;

internal class DefaultSdtControlProperties : SdtControlProperties
{
	internal override SdtType ControlType()
	{
		return SdtType.None;
	}
}
