// The text-run interface ISeriesFormat (generated_1.cs; TextItemCollection2 hands its items out as it) on its one
// implementer TextItem, which declares the same eight members in the same order and of the same types, the alignment
// pair as GetStyle/SetStyle and the colour pair as Color/SetColor.
using System.Drawing;

internal partial class TextItem
{
    VerticalAlignment2 ISeriesFormat.Alignment()
    {
        return GetStyle();
    }

    void ISeriesFormat.SetAlignment(VerticalAlignment2 value)
    {
        SetStyle(value);
    }

    Color ISeriesFormat.ForeColor()
    {
        return Color();
    }

    void ISeriesFormat.SetForeColor(Color value)
    {
        SetColor(value);
    }
}
