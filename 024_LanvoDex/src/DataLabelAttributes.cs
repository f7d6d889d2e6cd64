/*
 * Stores chart data-label settings in a property bag keyed by the integer value of each
 * DmlChartDataLabelAttrs member. A static defaults instance, filled once in the static
 * constructor, holds a value for every member. Every other instance hands a source's bag (the
 * given instance, or defaults when null) to its own bag as owner through DefaultStoreProvider.
 * GetAttributeOrDefault falls back to the static defaults whenever its own lookup yields null.
 */
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal class DataLabelAttributes
{
    private static readonly DataLabelAttributes defaults;
    static DataLabelAttributes()
    {
        int separatorKey = 17;
        // While this runs, the defaults field is still null, so the constructor chain resolves the
        // source to null and this instance gets a provider whose List returns null, leaving it
        // with no owner bag.
        defaults = new DataLabelAttributes();
        defaults.SetAttribute(DmlChartDataLabelAttrs.Delete, false);
        defaults.SetAttribute(DmlChartDataLabelAttrs.DLblPos, DataLabelPosition.Default);
        defaults.SetAttribute(DmlChartDataLabelAttrs.Idx, 0x0);
        defaults.SetAttribute(DmlChartDataLabelAttrs.Layout, null);
        defaults.SetAttribute(DmlChartDataLabelAttrs.NumFmt, null);
        defaults.SetAttribute(DmlChartDataLabelAttrs.Separator, LanvoDex.Actions.PdfNamedAction.b(string.Empty, separatorKey));
        defaults.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, false);
        defaults.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, false);
        defaults.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, false);
        defaults.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, false);
        defaults.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, false);
        defaults.SetAttribute(DmlChartDataLabelAttrs.ShowVal, false);
        defaults.SetAttribute(DmlChartDataLabelAttrs.ShowLeaderLines, false);
        defaults.SetAttribute(DmlChartDataLabelAttrs.SpPr, null);
        defaults.SetAttribute(DmlChartDataLabelAttrs.Tx, null);
        defaults.SetAttribute(DmlChartDataLabelAttrs.TxPr, null);
        defaults.SetAttribute(DmlChartDataLabelAttrs.LeaderLines, null);
    }

    /// <summary>
    /// Parameterless instances take the static defaults as their source.
    /// </summary>
    internal DataLabelAttributes() : this(defaults)
    {

    }

    private readonly PropertyBag properties = new PropertyBag();

    internal DataLabelAttributes(DataLabelAttributes A_0)
    {
        PropertyBag bag = properties;
        DataLabelAttributes source;
        if (A_0 != null)
        {
            source = A_0;
        }
        else
        {
            source = defaults;
        }
        bag.SetOwner(new DefaultStoreProvider(source));
    }

    internal void SetAttribute(DmlChartDataLabelAttrs A_0, object A_1)
    {
        properties.SetItem((int)A_0, A_1);
    }

    internal object GetAttribute(DmlChartDataLabelAttrs A_0)
    {
        return properties.GetItem((int)A_0);
    }

    internal object GetAttributeOrDefault(DmlChartDataLabelAttrs A_0)
    {
        // Null here, whether the key is absent or was stored as null, falls through to the static
        // defaults rather than to the source given to the constructor; for example, Layout, stored
        // as null in defaults, still comes back null.
        object value = properties.Lookup((int)A_0);
        if (value != null)
        {
            return value;
        }
        return defaults.GetAttribute(A_0);
    }

    private class DefaultStoreProvider : IIndexedOwner
    {
        private readonly DataLabelAttributes owner;
        public DefaultStoreProvider(DataLabelAttributes A_0)
        {
            owner = A_0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public IIndexedList List()
        {
            // Null when the source was the still-unassigned defaults field during static
            // construction.
            if (owner == null)
            {
                return null;
            }
            return owner.properties;
        }

    }

}
