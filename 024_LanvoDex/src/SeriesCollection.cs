/*
 * Holds data-label accessors keyed by index in an AttributeMap. Accessors created here share the
 * one DataLabelStyle exposed as Cache.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class SeriesCollection
{

    internal DataLabelStyle Cache
    {
        get
        {
            return this.style;
        }
    }

    internal void Add(DataLabelAccessor tnhi)
    {
        labels.ᜀ(tnhi.Index, tnhi);

    }

    internal DataLabelAccessor GetOrCreate(int index)
    {

        DataLabelAccessor dataItem = (DataLabelAccessor)labels.ᜅ(index);
        if (dataItem != null)
            return dataItem;

        // A new accessor is not stored here. The caller must pass it to Add, which keys it by its
        // Index, for it to be kept.
        dataItem = new DataLabelAccessor(style);
        dataItem.Index = index;
        return dataItem;
    }

    private readonly DataLabelStyle style = new DataLabelStyle();

    private readonly AttributeMap labels = new AttributeMap();
}
