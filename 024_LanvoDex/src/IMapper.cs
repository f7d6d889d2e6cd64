/// <summary>
/// Reads from an XmlReaderBase and maps the result to a LineStyle2.
/// </summary>
internal interface IMapper
{
    LineStyle2 Map(XmlReaderBase reader);
}
