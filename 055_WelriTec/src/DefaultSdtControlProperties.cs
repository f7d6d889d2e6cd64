/// <summary>
/// Gives the base control-properties type a variant that reports SdtType.None.
/// </summary>
internal class DefaultSdtControlProperties : WelriTec.Documents.SdtControlProperties
{
	internal override WelriTec.Documents.SdtType GetSdtType()
	{
		return WelriTec.Documents.SdtType.None;
	}
}
