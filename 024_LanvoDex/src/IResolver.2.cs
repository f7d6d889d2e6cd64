/// <summary>
/// Builds a ChartBlock from data read through an XmlReaderBase.
/// </summary>
internal interface IResolver
{
	ChartBlock Resolve(XmlReaderBase reader);
}
