/// <summary>
/// Owns one ConversionSettings, created with the host and exposed read-only as ConversionOptions.
/// </summary>
internal class DocumentHost
{
	private readonly ConversionSettings conversionSettings = new ConversionSettings();

	public ConversionSettings ConversionOptions
	{
		get
		{
			return conversionSettings;
		}
	}
}
