/*
 * Content-control properties whose control type is always Bibliography; everything else is
 * inherited from SdtControlProperties.
 */
#region Namespaces

using WelriTec.Documents;

#endregion
#pragma warning disable 0109
internal class BibliographyControlProperties : SdtControlProperties
{
    #region Properties
    internal override SdtType ControlType
    {
        get 
        {
            return SdtType.Bibliography;
        }
    }
    #endregion
}
