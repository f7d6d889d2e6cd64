/*
 * Stores each glyph's width and bounds in a Hashtable keyed by the glyph object, and the distance
 * for each glyph pair in a TwoLevelIndex keyed by the integer from GetKey for both glyphs. The
 * metric properties are virtual and backed by fields. LeftSide, Ascent and Spacing read Descent,
 * Weight and RightSide, so a subclass that overrides those three also changes the ones derived
 * from them. Each scale method divides one metric by Count and multiplies by the size. The
 * division is done in double, so a Count of zero gives infinity or NaN rather than throwing.
 */
using System.Collections;

/// <summary>
/// Base for glyph metrics: widths, distances between glyph pairs and scaling by the units count.
/// </summary>
internal abstract class CostModel
{
    private bool isBold;
    private BoundingBox3 bounds;
    private uint count;
    private double weight;
    private double descent;
    private AffineMatrix matrix;
    /// <summary>
    /// Uses the glyph's own Equals and GetHashCode as the key; each value is a NumberEntry holding
    /// the width in Amount and the glyph's bounds in Info.
    /// </summary>
    internal Hashtable widths;
    /// <summary>
    /// Maps the first glyph's key to a row Hashtable, which maps the second glyph's key to a
    /// Position3 holding the distance.
    /// </summary>
    internal TwoLevelIndex distances;

    /// <summary>
    /// Gives the integer identity used by both SetDistance and Distance, so a pair stored under one
    /// key scheme is found only by the same scheme.
    /// </summary>
    public abstract int GetKey(ValueBase glyph);

    public CostModel()
    {
        widths = new Hashtable();
        distances = new TwoLevelIndex();
    }

    public virtual double Weight
    {
        get { return weight; }
        set { weight = value; }
    }

    public virtual double Descent
    {
        get { return descent; }
        set { descent = value; }
    }

    public virtual double LeftSide
    {
        get { return Descent; }
    }

    public virtual double Ascent
    {
        get { return Weight; }
    }

    public virtual double RightSide
    {
        get { return 0d; }
    }

    public virtual double Spacing
    {
        get { return RightSide; }
    }

    public bool IsBold
    {
        get { return isBold; }
        set { isBold = value; }
    }

    public virtual BoundingBox3 Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    public virtual AffineMatrix Matrix
    {
        get { return matrix; }
        set { matrix = value; }
    }

    public virtual uint Count
    {
        get { return count; }
        set { count = value; }
    }

    /// <summary>
    /// Returns 0 when the first glyph has no row or the row has no entry for the second glyph, so a
    /// missing pair reads the same as a stored zero.
    /// </summary>
    public virtual double Distance(ValueBase first, ValueBase second)
    {
        Hashtable row = distances[GetKey(first)];
        if (row == null)
        {
            return 0d;
        }
        int key = GetKey(second);
        if (!row.ContainsKey(key))
        {
            return 0d;
        }
        return ((Position3)row[key]).value;
    }

    public virtual double ScaleWeight(double size)
    {
        // For example, Weight 800, Count 1000 and size 12 give 800 / 1000 × 12 = 9.6.
        return Weight / Count * size;
    }

    public virtual double ScaleX(double size)
    {
        return Descent / Count * size;
    }

    public virtual double ScaleY(double size)
    {
        return LeftSide / Count * size;
    }

    public virtual double Pad(double size)
    {
        return Ascent / Count * size;
    }

    public virtual double Shift(double size)
    {
        return Spacing / Count * size;
    }

    /// <summary>
    /// Assigning through the indexer replaces any earlier entry for the same glyph instead of
    /// throwing.
    /// </summary>
    internal virtual void SetWidth(ValueBase glyph, double width, BoundingBox3 glyphBounds)
    {
        NumberEntry entry = new NumberEntry();
        entry.Amount = width;
        entry.Info = glyphBounds;
        widths[glyph] = entry;
    }

    public virtual double GetWidth(ValueBase glyph)
    {
        if (widths.ContainsKey(glyph))
        {
            return ((NumberEntry)widths[glyph]).Amount;
        }
        return 0d;
    }

    /// <summary>
    /// Falls back to the model-wide Bounds when the glyph has no entry or its entry was stored with
    /// null bounds.
    /// </summary>
    public virtual BoundingBox3 GetBounds(ValueBase glyph)
    {
        BoundingBox3 result = null;
        if (widths.ContainsKey(glyph))
        {
            result = ((NumberEntry)widths[glyph]).Info;
        }
        if (result == null)
        {
            result = Bounds;
        }
        return result;
    }

    internal virtual void Prepare()
    {
    }

    /// <summary>
    /// The entry carries the second glyph's key, and AddEntry files it under the first glyph's key;
    /// this is the layout Distance reads back.
    /// </summary>
    internal virtual void SetDistance(ValueBase first, ValueBase second, double amount)
    {
        Position3 entry = new Position3();
        entry.index = GetKey(second);
        entry.value = amount;
        distances.AddEntry(GetKey(first), entry);
    }
}
