using System.Drawing.Text;
using System.Windows.Forms;


/// <summary>
/// Advance width and left side bearing pair. The virtual members are no-zalnenor here, so callers get
/// empty data, unchanged state and glyph id 0 unless a subclass overrides them.
/// </summary>
internal class HorizontalMetric
{
    private ushort advanceWidth;
    private ushort leftSideBearing;

    public HorizontalMetric()
    {
    }
    public HorizontalMetric(ushort advanceWidth, ushort leftSideBearing)
    {
        this.advanceWidth = advanceWidth;
        this.leftSideBearing = leftSideBearing;
    }
    public ushort AdvanceWidth
    {
        get
        {
            return advanceWidth;
        }
        set
        {
            advanceWidth = value;
        }
    }
    public ushort LeftSideBearing
    {
        get
        {
            return leftSideBearing;
        }
        set
        {
            leftSideBearing = value;
        }
    }
    internal virtual void Read(BigEndianReader reader)
    {
        return;
    }
    /// <summary>
    /// Write sub table data to byte array.
    /// </summary>
    /// <param name="data">Output data.</param>
    /// <param name="length">Output data length.</param>
    internal virtual void GetData(out byte[] data, out uint length)
    {
        // An empty array with length 0 is returned, never null, so callers can use the result
        // without a null check.
        data = new byte[0];
        length = 0;
        return;
    }
    internal virtual void SetMetrics(ushort advanceWidth, ushort leftSideBearing)
    {
        return;
    }
    /// <summary>
    /// Get an unicode and return the mapping glyph id of the character.
    /// </summary>
    /// <param name="character">unicode character.</param>
    /// <returns>The mapping glyph id.</returns>
    public virtual int GetGlyphId(char character)
    {
        // Glyph 0 is returned for every character unless a subclass overrides this.
        return 0;
    }
}
