/// <summary>
/// Loads itself from an XmlElementReader, using an ElementFactoryBase.
/// </summary>
internal interface IRenderTarget
{
	void Load(XmlElementReader reader, ElementFactoryBase factory);
}
