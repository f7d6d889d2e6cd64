// Written from their callers.
// ColorType: the colour kind of a line format, StyleSource2.LineColorType (StyleSource2 keeps it in its flag bits: 1 None,
// 2 Solid, 3 Fill, anything else Automatic; the values follow those codes) and the marker format's fill (Interior.cs
// ShapeFormat, which names two kinds no code fixes: Transparent, LinearGradient; fresh values, so StyleSource2 stores
// them as Automatic). Global: the files at global scope that mean MellaRio.ColorType (Known/RGB/Theme of OColor)
// through `using MellaRio;` name it MellaRio.ColorType.
// IndecydaRel: the chart pie format, MS-XLS 2.4.195 PieFormat (pcExplode, the slice's distance from the centre in percent),
// held by the chart data format CellFormat12 (mwz/mww); mxk reads and sets it (SheetCell, OptionRecord.WriteCount).
internal enum ColorType
{
    Automatic = 0,
    None = 1,
    Solid = 2,
    Fill = 3,
    Transparent = 1000,
    LinearGradient = 1001
}

internal class IndecydaRel
{
    private int explosion;

    internal int mxk()
    {
        return explosion;
    }

    internal void mxk(int value)
    {
        explosion = value;
    }
}
