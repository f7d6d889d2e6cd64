/*
 * Gives chart series their theme fill and line styles, chosen from presets by series count, plus a
 * marker symbol that cycles through a fixed list of nine.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

class MarkerCycle : ThemedShapeBase
{
    private static readonly MarkerStyle[] style;

    public MarkerCycle(ChartContext2 context) : base(context)
    {
        // The preset style, color scheme and effect are all chosen by the chart's series count.
        this.Effects = new ThemeStyleEntry(ChartStylePresets.CreateStyle(context.SeriesCount), ChartStylePresets.GetColorScheme(context.SeriesCount, false), ChartStylePresets.GetEffect(context.SeriesCount));
    }

    internal override DmlFill GetFillStyle(int index)
    {
        DmlFill result;
        result = PickStyle(index, this.Effects.FillSet.Items);
        return result;
    }

    internal override DmlFill GetLineStyle(int index)
    {
        DmlFill result;
        result = PickStyle(index, this.Effects.LineSet.Items);
        return result;
    }

    internal MarkerStyle GetMarkerStyle(int index)
    {
        // The index wraps every nine series, so index 10 gives Square. The index must be
        // non-negative, since a negative remainder falls outside the array.
        int idx = index % 9;
        return style[idx];
    }


    static MarkerCycle()
    {
        style = new MarkerStyle[]
		{
			MarkerStyle.Diamond,
			MarkerStyle.Square,
			MarkerStyle.Triangle,
			MarkerStyle.X,
			MarkerStyle.Star,
			MarkerStyle.Circle,
			MarkerStyle.Plus,
			MarkerStyle.Dot,
			MarkerStyle.Dash
		};
    }
}
