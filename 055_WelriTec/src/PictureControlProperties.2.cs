/*
 * Control properties that add nothing to SdtControlProperties except reporting SdtType.Picture
 * from GetSdtType.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Visitor;


internal class PictureControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Picture;
    }
}
