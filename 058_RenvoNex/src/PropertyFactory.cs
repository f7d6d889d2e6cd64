/// <summary>
/// Singleton node factory whose only instance is made by the static constructor and returned by
/// GetInstance3. The root node is a RecipPropertySetCodec, and both recipient node kinds are
/// NoOpPropertyWriter instances.
/// </summary>
internal class PropertyFactory : MsgNodeFactory
{
	private static PropertyFactory _sInstance;
	public static PropertyFactory GetInstance3()
	{
		return PropertyFactory._sInstance;
	}
	private PropertyFactory()
	{
	}
	public override IRemoteEntity CreateRootNode()
	{
		return new RecipPropertySetCodec();
	}
	public override IRemoteEntity CreateRecipientNode()
	{
		return new NoOpPropertyWriter();
	}
	public override IRemoteEntity CreateRecipientEntry()
	{
		return new NoOpPropertyWriter();
	}
	static PropertyFactory()
	{
		PropertyFactory._sInstance = new PropertyFactory();
	}
}
