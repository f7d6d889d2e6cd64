/// <summary>
/// Builds preset metrics (alternate short 1, short 0, fixed int and long values) and returns their
/// built key as the font table.
/// </summary>
internal class DefaultStyle : ObjectRecord
{
	public static KeyCollection2 CreateDefaultMetrics()
	{
		KeyCollection2 obj = new KeyCollection2();
		obj.SetAltShort(1);
		obj.SetShort(0);
		obj.SetInt(61449);
		obj.SetLong(16L);
		return obj;
	}

	protected override ByteBuffer6 CreateFontTable()
	{
		return CreateDefaultMetrics().BuildKey();
	}

	public DefaultStyle()
	{
	}
}
