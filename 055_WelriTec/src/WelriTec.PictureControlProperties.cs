/*
 * Content-control properties whose control type is always Picture, with everything else inherited.
 */
#region Namespaces

using WelriTec.Documents;

#endregion
#pragma warning disable 0109
internal class PictureControlProperties : SdtControlProperties
{
    internal override SdtType ControlType
    {
        get { return SdtType.Picture; }
    }
}
