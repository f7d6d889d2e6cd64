/*
 * A control-properties variant whose SDT type is always reported as None.
 */
using WelriTec.Documents;

internal class NoneSdtControlProperties : SdtControlProperties
{
    #region ParentImplementation
    internal override SdtType GetSdtType()
    {
        return SdtType.None;
    }

    #endregion

}
