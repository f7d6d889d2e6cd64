/// <summary>
/// Creates the readers used for the property streams of a message.
/// </summary>
internal class PropertyFactory : StreamReaderFactory
{
	private static PropertyFactory instance ;

	public static PropertyFactory Instance()
	{
		return instance ;
	}

	private PropertyFactory()
	{
	}

	/// <summary>
	/// Property streams are read with AttachPropertySetSerializer, while recipient and attachment
	/// streams are ignored.
	/// </summary>
	public override IPropertyValue CreatePropertiesReader()
	{
		return new AttachPropertySetSerializer() ;
	}

	public override IPropertyValue CreateRecipientReader()
	{
		return new DoNothingAction() ;
	}

	public override IPropertyValue CreateAttachmentReader()
	{
		return new DoNothingAction() ;
	}

	/// <summary>
	/// The single instance is built once by the static constructor, so Instance() never returns
	/// null.
	/// </summary>
	static PropertyFactory()
	{
		instance = new PropertyFactory() ;
	}
}
