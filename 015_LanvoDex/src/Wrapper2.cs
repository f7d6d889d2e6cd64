/// <summary>
/// Value struct wrapping a single AffineMatrix2.
/// </summary>
internal struct Wrapper2
{
    public AffineMatrix2 Matrix;
}
