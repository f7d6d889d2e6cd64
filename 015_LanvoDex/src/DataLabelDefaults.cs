/*
 * Stores data-label attributes in a per-instance ObjectResolver whose Parent is a ParentLookup
 * that points at another instance's resolver. The static constructor builds one root instance and
 * stores a value for each of the fifteen attributes. Every instance built later uses the root, or
 * a given instance, as its parent. SetAttribute writes only to this instance's resolver.
 * GetAttribute asks this instance's resolver to resolve the value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelDefaults
{
    private static readonly DataLabelDefaults defaults;
    private readonly ObjectResolver resolver = new ObjectResolver();

    /// <summary>
    /// When the root is built, the static field is still null, so this(defaults) passes null and
    /// target also becomes null. The root's ParentLookup therefore holds null, and its Template()
    /// returns null, which ends the chain.
    /// </summary>
    static DataLabelDefaults()
    {
        DataLabelDefaults.defaults = new DataLabelDefaults();
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.Delete, false);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.DLblPos, DataLabelPosition.Default);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.Idx, 0);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.Layout, null);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.NumFmt, null);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.Separator, LanvoDex.Actions.PdfNamedAction.b("", 0x10));
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.ShowBubbleSize, false);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.ShowCatName, false);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.ShowLegendKey, false);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.ShowPercent, false);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.ShowSerName, false);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.ShowVal, false);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.SpPr, null);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.Tx, null);
        DataLabelDefaults.defaults.SetAttribute(DmlChartDataLabelAttrs.TxPr, null);
    }

    /// <summary>
    /// A parameterless constructor uses the shared root as the parent.
    /// </summary>
    internal DataLabelDefaults() : this(defaults)
    {
    }

    internal DataLabelDefaults(DataLabelDefaults parent)
    {
        DataLabelDefaults target;
        // A null parent also falls back to the root, so after static initialisation every new
        // instance gets a parent that is not null.
        if (parent != null)
        {
            target = parent;
        }
        else
        {
            target = defaults;
        }
        this.resolver.Parent = new ParentLookup(target);
    }

    internal void SetAttribute(DmlChartDataLabelAttrs attribute, object value)
    {
        this.resolver.Store(attribute, value);
    }

    internal object GetAttribute(DmlChartDataLabelAttrs attribute)
    {
        return this.resolver.Resolve(attribute);
    }

    private class ParentLookup : IProvider
    {
        private readonly DataLabelDefaults owner;

        public ParentLookup(DataLabelDefaults owner)
        {
            this.owner = owner;
        }

        public ElementTemplate Template()
        {
            // This returns the owner's resolver; it returns null only for the root, whose owner
            // was captured as null.
            if (this.owner != null)
            {
                return this.owner.resolver;
            }
            return null;
        }
    }
}
