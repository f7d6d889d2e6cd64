/*
 * Control properties that report the group structured document tag type.
 */
using WelriTec.Documents;

class GroupControlProperties : SdtControlProperties
{
    internal override SdtType SdtType
    {
        get { return SdtType.Group; }
    }
}
