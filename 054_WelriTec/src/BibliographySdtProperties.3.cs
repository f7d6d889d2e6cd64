/*
 * Marks bibliography content controls by reporting SdtType.Bibliography as their control type.
 */
using System.Xml.XPath;
using WelriTec.Documents;

internal class BibliographySdtProperties : SdtControlProperties
{
    override internal SdtType ControlType()
    {
        return SdtType.Bibliography;
    }
}
