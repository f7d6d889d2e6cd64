/// <summary>
/// Supplies a new DefaultFontObject each time a font object is requested.
/// </summary>
internal class DefaultFactory : FactoryBase
{
	public IFlagged2 CreateFontObject()
	{
		return new DefaultFontObject();
	}
}
