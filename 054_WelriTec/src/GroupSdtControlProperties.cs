/*
 * Control properties for a group structured document tag: the only override is GetSdtType, which
 * always reports SdtType.Group.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Fields.TOC;
using WelriTec.Fields.OMaths;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.DocPropertyInfo;

internal class GroupSdtControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Group;
    }
}
