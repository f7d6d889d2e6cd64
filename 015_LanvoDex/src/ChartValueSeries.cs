/*
 * Collects the values of one chart series in a hashtable keyed by each point's rank, along with a
 * value type, a hidden flag, a label and an index. Adding a point whose rank is already stored
 * replaces the earlier point. ConvertToStrings turns a numeric series into a string series by
 * building a new table from each value's formatted label.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.Actions;
using System.Collections;

internal partial class ChartValueSeries
{
    private readonly bool isHidden;

    private string label;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType valueType;

    private Hashtable items;

    private int index;

    public ChartValueSeries(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType valueType, bool isHidden)
    {
        this.valueType = valueType;
        this.isHidden = isHidden;
        items = new Hashtable();
    }

    public Hashtable Items
    {
        get { return this.items; }
    }

    public string Label
    {
        get { return this.label; }
    }

    /// <summary>
    /// An empty value, or one equal to the string from PdfNamedAction.b, is ignored and the
    /// previous label is kept.
    /// </summary>
    public void SetLabel(string value)
    {
        if (!DataUtilities.IsNonEmpty(value))
        {
            return;
        }
        if (DataUtilities.AreEqual(value, PdfNamedAction.b("", 4)))
        {
            return;
        }
        if (DataUtilities.AreEqual(value, PdfNamedAction.b("", 4)))
        {
            return;
        }
        label = value;
    }

    public bool IsHidden
    {
        get { return this.isHidden; }
    }

    public DmlChartValueType ValueType
    {
        get { return this.valueType; }
    }

    public int Count
    {
        get { return this.items.Count; }
    }

    public int Index
    {
        get { return this.index; }
        set { this.index = value; }
    }

    /// <summary>
    /// The indexer is used instead of Hashtable.Add, so a duplicate rank overwrites the earlier
    /// point instead of throwing.
    /// </summary>
    public void Add(DataPoint2 item)
    {
        this.items[item.Rank] = item;
    }

    /// <summary>
    /// Runs only on a numeric series and so at most once, since the type then becomes String. Each
    /// stored value must be a FormattedNumericValue or the cast throws. A new table is filled
    /// rather than changing items while enumerating them.
    /// </summary>
    internal void ConvertToStrings()
    {
        if (this.valueType != DmlChartValueType.Numeric)
        {
            return;
        }
        this.valueType = DmlChartValueType.String;
        Hashtable hashtable = new Hashtable();
        foreach (DictionaryEntry dictionaryEntry in this.items)
        {
            FormattedNumericValue obj = (FormattedNumericValue)dictionaryEntry.Value;
            hashtable[dictionaryEntry.Key] = new StringChartValue(obj.Rank, obj.GetLabel());
        }
        this.items = hashtable;
    }
}
