// Written from its implementers and caller: the legend style base that IRecordReader.GetLegendStyleBase
// returns, held by no folder. Its implementers are PagePreview's BrushPenHolder and ChartView's StrokeHolder (the outline
// LineFormat/ElementStyle as a BorderWriter, the fill BrushFactory as a BrushHost); EntryIndexer.WriteGradientFill WriteContainerStyle reads
// both through it. The band interface ISessionHost has the same two parts under other names (Writer/Context), but the view
// classes implement the two interfaces with separate classes, so it is another interface, not a name of this one.
internal interface IWorkbookPart
{
    BorderWriter GetPrimaryPenView();

    BrushHost GetSecondaryPenView();
}
