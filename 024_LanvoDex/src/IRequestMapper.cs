/// <summary>
/// Maps TransformOptions to a FontParserBase through its single Map method.
/// </summary>
internal interface IRequestMapper
{
    FontParserBase Map(TransformOptions options);
}
