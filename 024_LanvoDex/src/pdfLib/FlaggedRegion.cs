/*
 * Stores a flag, an int array and a count beside the ContextNode base's decode context.
 */
namespace pdfLib {
internal partial class FlaggedRegion : ContextNode
{
    public FlaggedRegion(DecodeContext A_0, bool A_1, int[] A_2, int A_3) : base(A_0)
    {
        this.enabled = A_1;
        this.values = A_2;
        this.valueCount = A_3;
    }
}
}
