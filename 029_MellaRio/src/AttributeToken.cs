using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// InfillPTG reads the extra data from a start offset into provider and returns the offset after it; DataSize is its size in bytes.
/// </summary>
internal interface AttributeToken
{
    int InfillPTG(DataProvider provider, int offset);
    int DataSize { get; }
}
