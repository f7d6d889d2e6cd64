/// <summary>
/// Options preset to Xlsx; CopyFrom never touches format, so copying another instance keeps Xlsx.
/// </summary>
internal class DefaultConverterOptions : ConverterOptionsBase
{
    public DefaultConverterOptions()
    {
        format = TokenKind4.Xlsx;
    }

    internal DefaultConverterOptions(ConverterOptionsBase options)
    {
        format = TokenKind4.Xlsx;
        CopyFrom(options);
    }
}
