/*
 * Adds a gap-depth value and a third axis to the line chart group, both kept in the same attribute
 * store ᜑ() that the base properties use.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class Line3DChartGroup : LineChartGroup, spr១ {
    #region Свойства
    [System.Runtime.CompilerServices.SpecialName]
    internal override DmlChartType ᜀ() {
        return DmlChartType.Line3DChart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GapDepth() { return (int)ᜑ().ᜀ(DmlChartAttrs.GapDepth); }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetGapDepth(int value) { ᜑ().ᜀ(DmlChartAttrs.GapDepth, value); }
    [System.Runtime.CompilerServices.SpecialName]
    public sprṌ ZAxis() { return did().ᜀ((int)ᜑ().ᜀ(DmlChartAttrs.AxIdZ)); }

    sprṌ spr១.ᜀ() {
        return this.ZAxis();
    }
    #endregion
}
