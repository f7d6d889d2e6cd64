/*
 * Control properties that add nothing to SdtControlProperties except reporting SdtType.Group from
 * GetSdtType.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Visitor;


internal class GroupControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Group;
    }
}
