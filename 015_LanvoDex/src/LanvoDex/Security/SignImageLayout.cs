namespace LanvoDex.Security
{
	/// <summary>
	/// Signature image layout: either drawn without change or stretched to fit.
	/// </summary>
	public enum SignImageLayout
	{
		None,
		Stretch
	}
}
