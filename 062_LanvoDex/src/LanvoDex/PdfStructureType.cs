// Written from its callers (015 PdfContentWriter.3 WriteStructureTag, writing the value's name as the tag): the standard structure type names of the PDF Reference (10.7.3) the code uses.
namespace LanvoDex
{
    public enum PdfStructureType
    {
        Div,
    }
}
