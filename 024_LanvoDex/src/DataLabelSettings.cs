/*
 * Holds data label attributes keyed by DmlChartDataLabelAttrs cast to int, in an ObjectNode2 whose
 * Parent is another DataLabelSettings reached through the ParentSource adapter. The static
 * constructor fills one shared defaults instance, and every instance built without a parent links
 * to it. Set writes to this instance's node; Get reads through ResolveValue, while GetOrDefault
 * reads GetValue and falls back to the defaults.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelSettings
{
    private static readonly DataLabelSettings defaults;

    static DataLabelSettings()
    {
        // While this runs, defaults is still null, so the parameterless constructor passes null
        // and the defaults instance gets a ParentSource with a null owner.
        defaults = new DataLabelSettings();
        defaults.Set(DmlChartDataLabelAttrs.Delete, false);
        defaults.Set(DmlChartDataLabelAttrs.DLblPos, DataLabelPosition.Default);
        defaults.Set(DmlChartDataLabelAttrs.Idx, 0);
        defaults.Set(DmlChartDataLabelAttrs.Layout, null);
        defaults.Set(DmlChartDataLabelAttrs.NumFmt, null);
        defaults.Set(DmlChartDataLabelAttrs.Separator, "x1xf");
        defaults.Set(DmlChartDataLabelAttrs.ShowBubbleSize, false);
        defaults.Set(DmlChartDataLabelAttrs.ShowCatName, false);
        defaults.Set(DmlChartDataLabelAttrs.ShowLegendKey, false);
        defaults.Set(DmlChartDataLabelAttrs.ShowPercent, false);
        defaults.Set(DmlChartDataLabelAttrs.ShowSerName, false);
        defaults.Set(DmlChartDataLabelAttrs.ShowVal, false);
        defaults.Set(DmlChartDataLabelAttrs.ShowLeaderLines, false);
        defaults.Set(DmlChartDataLabelAttrs.SpPr, null);
        defaults.Set(DmlChartDataLabelAttrs.Tx, null);
        defaults.Set(DmlChartDataLabelAttrs.TxPr, null);
        defaults.Set(DmlChartDataLabelAttrs.LeaderLines, null);
    }

    internal DataLabelSettings()
        : this(defaults)
    {
    }

    private readonly ObjectNode2 attributes = new ObjectNode2();

    internal DataLabelSettings(DataLabelSettings parent)
    {
        // A null parent is replaced by the shared defaults, so a chain built from these
        // constructors ends at the defaults instance.
        attributes.Parent = new ParentSource(parent ?? defaults);
    }

    internal void Set(DmlChartDataLabelAttrs key, object value)
    {
        attributes.StoreValue((int)key, value);
    }

    internal object Get(DmlChartDataLabelAttrs key)
    {
        return attributes.ResolveValue((int)key);
    }

    internal object GetOrDefault(DmlChartDataLabelAttrs key)
    {
        // A null result here falls back to the shared defaults' Get, not to this instance's
        // parent.
        object value = attributes.GetValue((int)key);
        if (value != null)
        {
            return value;
        }
        return defaults.Get(key);
    }

    private class ParentSource : IAttributeSource
    {
        private readonly DataLabelSettings owner;

        public ParentSource(DataLabelSettings owner)
        {
            this.owner = owner;
        }

        public IAttributeMap Store
        {
            get
            {
                // The owner is null only for the defaults instance, whose parent was wired while
                // defaults was unassigned.
                return ((owner == null) ? null : owner.attributes);
            }
        }
    }
}
