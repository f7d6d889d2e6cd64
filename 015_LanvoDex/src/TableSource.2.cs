internal partial class TableSource : RegionDecoderBase
{
    /// <summary>
    /// Stores the arguments in fields; the array is kept by reference, uncopied.
    /// </summary>
    public TableSource(PdfDocumentReader2 A_0, bool A_1, int[] A_2, int A_3)
        :
        base(A_0)
    {
        jre = A_1;
        jrg = A_2;
        jrf = A_3;
    }
}
