/// <summary>
/// Configuration bound to BuiltinFormat.Default on construction, optionally copying another
/// instance's settings.
/// </summary>
internal class DefaultConfig : ConfigBase
{
	#region Ctor
	public DefaultConfig()
	{
		Context = BuiltinFormat.Default;
	}
	
	internal DefaultConfig( ConfigBase source )
	{
		Context = BuiltinFormat.Default;
		CopyFrom( source );
	}
	#endregion
}
