/*
 * Reports the group type for structured-document-tag control properties.
 */
using System.Runtime.CompilerServices;
using WelriTec.Documents;

internal class GroupSdtProperties : SdtControlProperties
{
    internal override SdtType ControlType()
    {
        return SdtType.Group;
    }
}
