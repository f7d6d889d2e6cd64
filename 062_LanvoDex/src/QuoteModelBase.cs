/*
 * Keeps font metrics (vertical values, a bounding box, a transform, a unit count), per-key widths
 * and boxes, and per-pair weights. It turns these into values scaled by a caller's number.
 * QuoteModelBase stores the values in fields and exposes them through virtual methods. Its
 * explicit IMetricsSource members route each interface call to a differently named virtual.
 * FontMetricsModel overrides several of these virtuals to read the font's head table instead of
 * the fields, and falls back to font glyph data when no width is stored.
 */
using System;
using System.Collections;

internal abstract class QuoteModelBase : IMetricsSource
{
    public abstract int GetMetrics(EquatableKey key);

    public QuoteModelBase()
    {
        this.entries = new Hashtable();
        this.curveStore = new ObjectDictionaryTable();
    }

    public virtual double Origin()
    {
        return this.origin;
    }

    /// <summary>
    /// The interface's Scale maps to Origin, and the interface's SetScale below writes the origin
    /// field, so the interface and public names do not line up one to one.
    /// </summary>
    double IMetricsSource.Scale()
    {
        return this.Origin();
    }

    public virtual void SetAscent(double value)
    {
        this.origin = value;
    }

    void IMetricsSource.SetScale(double value)
    {
        this.SetAscent(value);
    }

    public virtual double Scale()
    {
        return this.scale;
    }

    double IMetricsSource.Descent()
    {
        return this.Scale();
    }

    public virtual void SetScale(double value)
    {
        this.scale = value;
    }

    void IMetricsSource.SetAscent(double value)
    {
        this.SetScale(value);
    }

    /// <summary>
    /// With no override, Ascent gives the scale field and Descent gives the origin field.
    /// </summary>
    public virtual double Ascent()
    {
        return this.Scale();
    }

    double IMetricsSource.LineGap()
    {
        return this.Ascent();
    }

    public virtual double Descent()
    {
        return this.Origin();
    }

    double IMetricsSource.Ascent()
    {
        return this.Descent();
    }

    /// <summary>
    /// Base returns 0, so CapHeight and the default ratio are 0 unless a subclass overrides XHeight
    /// or CapHeight.
    /// </summary>
    public virtual double XHeight()
    {
        return 0;
    }

    public virtual double CapHeight()
    {
        return this.XHeight();
    }

    bool IMetricsSource.IsValid()
    {
        return this.valid;
    }

    public void SetValid(bool value)
    {
        this.valid = value;
    }

    public virtual BoundingBox Count()
    {
        return this.bounds;
    }

    BoundingBox IMetricsSource.Extent()
    {
        return this.Count();
    }

    public virtual void SetBounds(BoundingBox value)
    {
        this.bounds = value;
    }

    public virtual TransformMatrix2 IsValid()
    {
        return this.transform;
    }

    TransformMatrix2 IMetricsSource.Origin()
    {
        return this.IsValid();
    }

    public virtual void SetTransform(TransformMatrix2 value)
    {
        this.transform = value;
    }

    public virtual uint Extent()
    {
        return this.extent;
    }

    uint IMetricsSource.Count()
    {
        return this.Extent();
    }

    public virtual void SetCount(uint value)
    {
        this.extent = value;
    }

    /// <summary>
    /// Finds the table held under the first key's index from GetMetrics, then returns the weight
    /// stored under the second key's index. Returns 0 when either lookup misses, so a missing pair
    /// cannot be told apart from a stored weight of 0.
    /// </summary>
    public virtual double Measure(EquatableKey first, EquatableKey second)
    {
        Hashtable pairs = this.curveStore.GetEntries(this.GetMetrics(first));
        if (pairs != null)
        {
            int secondIndex = this.GetMetrics(second);
            if (pairs.ContainsKey(secondIndex) == true)
            {
                return ((IndexedWeight)pairs[secondIndex]).Weight;
            }
        }
        return 0;
    }

    /// <summary>
    /// Converts a value from font units by multiplying it by Origin divided by Extent. For example,
    /// Origin 800, Extent 1000 and value 12 give 0.8 × 12 = 9.6. The four ratio methods below
    /// follow the same pattern with a different metric.
    /// </summary>
    public virtual double ComputeSpotRatio(double value)
    {
        return this.Origin() / this.Extent() * value;
    }

    double IMetricsSource.ScaleBy(double value)
    {
        return this.ComputeSpotRatio(value);
    }

    public virtual double ComputeVolatilityRatio(double value)
    {
        return this.Scale() / this.Extent() * value;
    }

    double IMetricsSource.OffsetBy(double value)
    {
        return this.ComputeVolatilityRatio(value);
    }

    public virtual double ComputeImpliedRatio(double value)
    {
        return this.Ascent() / this.Extent() * value;
    }

    double IMetricsSource.Round(double value)
    {
        return this.ComputeImpliedRatio(value);
    }

    public virtual double ComputeTickRatio(double value)
    {
        return this.Descent() / this.Extent() * value;
    }

    double IMetricsSource.Clamp(double value)
    {
        return this.ComputeTickRatio(value);
    }

    public virtual double ComputeDefaultRatio(double value)
    {
        return this.CapHeight() / this.Extent() * value;
    }

    double IMetricsSource.Normalize(double value)
    {
        return this.ComputeDefaultRatio(value);
    }

    /// <summary>
    /// A later call with an equal key replaces the earlier entry, because the Hashtable indexer
    /// overwrites.
    /// </summary>
    internal virtual void StoreEntry(EquatableKey key, double width, BoundingBox box)
    {
        PositionedNumber entry = new PositionedNumber();
        entry.Value = width;
        entry.Source = box;
        this.entries[key] = entry;
    }

    /// <summary>
    /// Returns 0 for an unknown key.
    /// </summary>
    public virtual double MeasureGlyph(EquatableKey key)
    {
        if (this.entries.ContainsKey(key) == true)
        {
            return ((PositionedNumber)this.entries[key]).Value;
        }
        return 0;
    }

    /// <summary>
    /// Falls back to the whole-font box from Count when the key is absent or its stored box is
    /// null.
    /// </summary>
    public virtual BoundingBox GetCurve(EquatableKey key)
    {
        BoundingBox box = null;
        if (this.entries.ContainsKey(key) == true)
        {
            box = ((PositionedNumber)this.entries[key]).Source;
        }
        if (box == null)
        {
            box = this.Count();
        }
        return box;
    }

    BoundingBox IMetricsSource.GetMetrics(EquatableKey key)
    {
        return this.GetCurve(key);
    }

    /// <summary>
    /// Both keys are reduced to their GetMetrics indices, and Measure looks them up the same way.
    /// Two keys that give the same index therefore share one entry.
    /// </summary>
    internal virtual void StoreCurve(EquatableKey first, EquatableKey second, double weight)
    {
        IndexedWeight entry = new IndexedWeight();
        entry.Index = this.GetMetrics(second);
        entry.Weight = weight;
        this.curveStore.AddEntry(this.GetMetrics(first), entry);
    }

    private bool valid;
    private BoundingBox bounds;
    private uint extent;
    private double origin;
    private double scale;
    private TransformMatrix2 transform;
    internal Hashtable entries;
    internal ObjectDictionaryTable curveStore;
}
internal partial class FontMetricsModel : QuoteModelBase
{
    public FontMetricsModel(FontBase2 font)
    {
        this.syncRoot = new object();
        this.font = font;
    }

    /// <summary>
    /// Origin and Scale come from the top and bottom of the head table's bounds, not from the base
    /// fields.
    /// </summary>
    public override double Origin()
    {
        return this.Count().Top;
    }

    public override double Scale()
    {
        return this.Count().Bottom;
    }

    public override BoundingBox Count()
    {
        return this.font.GetHeadTable().Header2().Bounds;
    }

    /// <summary>
    /// Uses the head table's font matrix when it has one, and otherwise the shared default.
    /// </summary>
    public override TransformMatrix2 IsValid()
    {
        if (this.font.GetHeadTable().Header2().FontMatrix != null)
        {
            return this.font.GetHeadTable().Header2().FontMatrix;
        }
        return MatrixDefaults.DefaultFontMatrix;
    }

    /// <summary>
    /// A key that is not an IntBox is cast to StringKey and turned into a glyph index through its
    /// name. Any other key type fails that cast.
    /// </summary>
    public TransformMatrix2 ResolveTermStructure(EquatableKey key)
    {
        int glyphIndex;
        if (key is IntBox == false)
        {
            glyphIndex = this.font.GetGlyphIndex(((StringKey)key).Value());
        }
        else
        {
            glyphIndex = ((IntBox)key).Value2;
        }
        ParseState2 table = this.font.GetHeadTable();
        // Switches to a per-glyph dictionary only when a non-empty list exists and the selected
        // index is in range. Otherwise the head table stays in use.
        if (this.font.GlyphNames() != null)
        {
            if (this.font.GlyphNames().Length > 0)
            {
                byte dictIndex = this.font.Target().FontDictSelect().GetFontDictIndex(glyphIndex);
                if (dictIndex < this.font.GlyphNames().Length)
                {
                    table = this.font.GlyphNames()[dictIndex];
                }
            }
        }
        // A selected dictionary's own matrix is multiplied by the head matrix in that order when
        // both exist. If only the dictionary has one, it is used alone.
        if (!object.ReferenceEquals(table, this.font.GetHeadTable()) && table.Header2().FontMatrix != null)
        {
            if (this.font.GetHeadTable().Header2().FontMatrix != null)
            {
                return table.Header2().FontMatrix.Multiply(this.font.GetHeadTable().Header2().FontMatrix);
            }
            return table.Header2().FontMatrix;
        }
        if (this.font.GetHeadTable().Header2().FontMatrix != null)
        {
            return this.font.GetHeadTable().Header2().FontMatrix;
        }
        return MatrixDefaults.DefaultFontMatrix;
    }

    /// <summary>
    /// Caches units per em as the truncated reciprocal of the matrix's A term. For example, A =
    /// 0.001 gives 1000 and A = 0.0005 gives 2000.
    /// </summary>
    public override uint Extent()
    {
        // Uses double-checked locking. The unlocked check skips the lock once a value is cached,
        // and the check inside the lock stops two threads from both computing it. A result of 0
        // counts as not cached, so it is worked out again on each call.
        if (this.cachedExtent == 0)
        {
            bool flag = false;
            object lockObject = this.syncRoot;
            try
            {
                System.Threading.Monitor.Enter(lockObject, ref flag);
                if (this.cachedExtent == 0)
                {
                    this.cachedExtent = (uint)(1 / this.IsValid().A);
                }
            }
            finally
            {
                if (flag == true)
                    System.Threading.Monitor.Exit(lockObject);
            }
        }
        return this.cachedExtent;
    }

    /// <summary>
    /// A stored width of 0 is treated the same as no entry. In that case the font glyph's advance
    /// is used when the glyph exists.
    /// </summary>
    public override double MeasureGlyph(EquatableKey key)
    {
        double width = base.MeasureGlyph(key);
        if (width == 0)
        {
            GlyphInfo glyph = this.font.GetGlyph2(key);
            if (glyph != null)
            {
                return glyph.Advance;
            }
        }
        return width;
    }

    /// <summary>
    /// For an IntBox, the index is the boxed int's own hash, which for Int32 equals its value.
    /// Other keys use their own hash code.
    /// </summary>
    public override int GetMetrics(EquatableKey key)
    {
        IntBox box = key as IntBox;
        if (IntBox.NotEqualTo(box, null))
        {
            return box.Value2.GetHashCode();
        }
        return key.GetHashCode();
    }

    private uint cachedExtent;
    private object syncRoot;
}
