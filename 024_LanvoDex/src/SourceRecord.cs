using LanvoDex.Native;

/// <summary>
/// Pairs a data source with its MWT_DATA.
/// </summary>
internal struct SourceRecord
{
	public DataSource Source;

	public MWT_DATA Data;
}
