/// <summary>
/// Single shared factory, created once by the static constructor and returned by Instance. The
/// properties reader is a RecipPropertySet, while recipient and attachment readers are
/// DoNothingAction objects.
/// </summary>
internal class MapiFactory : StreamReaderFactory
{
	private static MapiFactory instance;

	public static MapiFactory Instance()
	{
		return instance;
	}

	private MapiFactory()
	{
	}

	public override IPropertyValue CreatePropertiesReader()
	{
		return new RecipPropertySet();
	}

	public override IPropertyValue CreateRecipientReader()
	{
		return new DoNothingAction();
	}

	public override IPropertyValue CreateAttachmentReader()
	{
		return new DoNothingAction();
	}

	static MapiFactory()
	{
		instance = new MapiFactory();
	}
}
