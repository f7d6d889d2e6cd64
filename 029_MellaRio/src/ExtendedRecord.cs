/// <summary>
/// Each constructor sets Context to BuiltinFormat 14; the ConfigBase overload then applies
/// CopyFrom(source) afterwards.
/// </summary>
internal class ExtendedRecord : ConfigBase
{
	public ExtendedRecord()
	{
		this.Context = (BuiltinFormat)14;
	}

	public ExtendedRecord(BuiltinFormat format) : this()
	{
	}

	internal ExtendedRecord(ConfigBase source)
	{
		this.Context = (BuiltinFormat)14;
		this.CopyFrom(source);
	}
}
