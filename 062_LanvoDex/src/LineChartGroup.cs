/*
 * Exposes a line chart group's settings as typed accessors over the attribute store returned by
 * ᜑ(), keyed by DmlChartAttrs. Each getter casts the stored object, and each setter writes back
 * under the same key. ᜀ() reports DmlChartType.LineChart, which Line3DChartGroup overrides. Both
 * axes are resolved by id through did().
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class LineChartGroup : sprᷯ, sprᨏ {
    #region Свойства
    [System.Runtime.CompilerServices.SpecialName]
    internal override DmlChartType ᜀ() {
        return DmlChartType.LineChart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprᱝ DropLines() { return (sprᱝ)ᜑ().ᜀ(DmlChartAttrs.DropLines); }
    /// <summary>
    /// Unboxing to bool throws if the attribute is unset or holds another type; the same holds for
    /// the other bool and Grouping getters.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDropLinesVisible() { return (bool)ᜑ().ᜀ(DmlChartAttrs.IsDropLinesVisible); }
    [System.Runtime.CompilerServices.SpecialName]
    internal Grouping GetGrouping() { return (Grouping)ᜑ().ᜀ(DmlChartAttrs.Grouping); }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetGrouping(Grouping value) { ᜑ().ᜀ(DmlChartAttrs.Grouping, value); }
    [System.Runtime.CompilerServices.SpecialName]
    internal sprᱝ HiLowLines() { return (sprᱝ)ᜑ().ᜀ(DmlChartAttrs.HiLowLines); }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsHiLowLinesVisible() { return (bool)ᜑ().ᜀ(DmlChartAttrs.IsHiLowLinesVisible); }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ShowMarker() { return (bool)ᜑ().ᜀ(DmlChartAttrs.ShowMarker); }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShowMarker(bool value) { ᜑ().ᜀ(DmlChartAttrs.ShowMarker, value); }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool Smooth() { return (bool)ᜑ().ᜀ(DmlChartAttrs.Smooth); }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSmooth(bool value) { ᜑ().ᜀ(DmlChartAttrs.Smooth, value); }
    [System.Runtime.CompilerServices.SpecialName]
    internal sprᤇ UpDownBars() { return (sprᤇ)ᜑ().ᜀ(DmlChartAttrs.UpDownBars); }
    /// <summary>
    /// Uses the id stored under AxIdX, and ᜂ() uses AxIdY; each id is cast to int before did()
    /// looks it up.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public sprṌ ᜁ() { return did().ᜀ((int)ᜑ().ᜀ(DmlChartAttrs.AxIdX)); }
    [System.Runtime.CompilerServices.SpecialName]
    public sprṌ ᜂ() { return did().ᜀ((int)ᜑ().ᜀ(DmlChartAttrs.AxIdY)); }
    #endregion
}
