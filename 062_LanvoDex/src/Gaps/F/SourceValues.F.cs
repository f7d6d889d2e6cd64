// SourceValues (015) under the method names of the interface it declares (IFontTable: Source(), Decode()), each onto its own property: the bitmap source and its decode values.
internal partial class SourceValues
{
    IBitmapSource2 IFontTable.Source()
    {
        return Source;
    }

    double[] IFontTable.Decode()
    {
        return Values;
    }
}
