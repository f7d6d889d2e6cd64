/*
 * Control properties for a content control whose reported type is none.
 */
using WelriTec.Documents;

class NoneSdtControlProperties
    : SdtControlProperties
{
    internal override SdtType ControlType
    {
        get
        {
            return SdtType.None;
        }
    }
}
