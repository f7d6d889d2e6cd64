/// <summary>
/// Glyph id with short X and Y values, written to an OutputWriter in the order id, X, Y.
/// </summary>
internal class GlyphRecord
{
    public short X;
    public short Y;
    public ushort Id;

    public void WriteTo(OutputWriter writer)
    {
        writer.yjg((int)Id);
        writer.yjf(X);
        writer.yjf(Y);
    }
}
