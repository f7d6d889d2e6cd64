/// <summary>
/// Holds a DATADIR value, a storage entry and stream settings, all passed to the constructor, and
/// exposes each through a getter with no setter.
/// </summary>
internal class sprṓ
{
	private sprṱ storage;
	private StreamSettings settings;
	private Spire.CompoundFile.Doc.Native.DATADIR dataDirectory;
	public sprṱ Storage
	{
		get
		{
			return this.storage;
		}
	}
	public StreamSettings Settings
	{
		get
		{
			return this.settings;
		}
	}
	public Spire.CompoundFile.Doc.Native.DATADIR DataDirectory
	{
		get
		{
			return this.dataDirectory;
		}
	}
	public sprṓ(Spire.CompoundFile.Doc.Native.DATADIR directory, sprṱ storageEntry, StreamSettings streamSettings)
	{
		this.storage = storageEntry;
		this.settings = streamSettings;
		this.dataDirectory = directory;
	}
}
