// The field names of the dimensions structure (XMP stDim: h, w, unit) ScalarStructure reads by position
// (Height = NumberTypes[0], Width = NumberTypes[1], Caption = StringTypes[0]); held by no folder.
internal partial class ScalarStructure
{
    private static readonly string[] NumberTypes = new string[] { "h", "w" };
    private static readonly string[] StringTypes = new string[] { "unit" };
}
