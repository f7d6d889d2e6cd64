/*
 * Describes a 3D area chart group: it reports its chart type, reads and writes the gap depth
 * attribute as an int, and resolves its depth axis through GetEntry on the object did() returns.
 */
using DmlChartType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType;
using DmlChartAttrs = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs;

internal class Area3DChartGroup : sprὣ, spr១ {
    internal override DmlChartType ᜀ()
        {
            return DmlChartType.Area3DChart;
        }

    internal int GapDepth()
        {
            return (int)this.ᜑ().ᜀ(DmlChartAttrs.GapDepth);
        }

    internal void SetGapDepth(int A_0)
        {
            this.ᜑ().ᜀ(DmlChartAttrs.GapDepth, A_0);
        }

    public sprṌ DepthAxis()
        {
            // The AxIdZ attribute value is cast to int and used as the lookup key.
            return this.did().GetEntry((int)this.ᜑ().ᜀ(DmlChartAttrs.AxIdZ));
        }

    sprṌ spr១.ᜀ()
        {
            return this.DepthAxis();
        }
}
