/// <summary>
/// Initializes an implementer from an XmlElementReader, with a GlyphSink as a second argument.
/// </summary>
interface IInitializer
{
	void Initialize(XmlElementReader reader, GlyphSink sink);
}
