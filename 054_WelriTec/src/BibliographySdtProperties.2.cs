/*
 * Reports the bibliography type for structured-document-tag control properties.
 */
using System.Runtime.CompilerServices;
using WelriTec.Documents;

internal class BibliographySdtProperties : SdtControlProperties
{
    internal override SdtType ControlType()
    {
        return SdtType.Bibliography;
    }
}
