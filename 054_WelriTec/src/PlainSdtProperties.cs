/*
 * Structured-document-tag properties for a plain tag: GetSdtType reports SdtType.None, and the
 * parameterless constructor adds nothing beyond the base setup.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Fields;
using WelriTec.Utilities;
using WelriTec.Collections.Markup;
using WelriTec.Documents.Watermark;
using WelriTec.FromHtml;
using WelriTec.Documents.Stylium;

internal class PlainSdtProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.None;
    }

    public PlainSdtProperties()
    {
    }
}
