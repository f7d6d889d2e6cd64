/// <summary>
/// Reads an element through an XmlElementReader and yields a BrushStyle.
/// </summary>
internal interface IProcessor
{
	BrushStyle Process(XmlElementReader reader);
}
