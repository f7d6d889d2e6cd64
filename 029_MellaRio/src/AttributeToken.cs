using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Parse takes a start offset into provider and returns an int. Length is read-only.
/// </summary>
internal interface AttributeToken
{
    int Parse(DataProvider provider, int offset);
    int Length { get; }
}
