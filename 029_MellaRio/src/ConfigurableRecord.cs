/// <summary>
/// Three constructors set Context, to Default or to a given format; the copying one sets Default
/// first, then copies from source.
/// </summary>
internal class ConfigurableRecord : ConfigBase
{
	public ConfigurableRecord()
	{
		this.Context = BuiltinFormat.Default;
	}

	public ConfigurableRecord(BuiltinFormat format)
	{
		this.Context = format;
	}

	internal ConfigurableRecord(ConfigBase source)
	{
		this.Context = BuiltinFormat.Default;
		this.CopyFrom(source);
	}
}
