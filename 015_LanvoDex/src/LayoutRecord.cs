/// <summary>
/// Value struct with an IntRectangle bound, fourteen integers split around an AffineMatrix2, and an
/// unsigned flags word.
/// </summary>
internal struct LayoutRecord
{
    public IntRectangle Bounds;
    public int Value1;
    public int Value2;
    public int Value3;
    public int Value4;
    public int Value5;
    public int Value6;
    public int Value7;
    public AffineMatrix2 Transform;
    public int Value8;
    public int Value9;
    public int Value10;
    public int Value11;
    public int Value12;
    public uint Flags;
    public int Value13;
    public int Value14;
}
