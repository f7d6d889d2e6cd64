/// <summary>
/// Converts the element under an XmlElementReader into a Converted result.
/// </summary>
internal interface IConverter
{
	Converted Convert(XmlElementReader reader);
}
