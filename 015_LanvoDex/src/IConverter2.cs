/// <summary>
/// Converts a NamedValueBase, optionally with NamedItem context, into a NamePair2.
/// </summary>
internal interface IConverter2
{
    NamePair2 Convert(NamedValueBase value);

    NamePair2 Convert(NamedItem[] items, NamedValueBase value);
}
