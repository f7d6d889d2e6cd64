// Rest of ExtendedFormat2 (src/ExtendedFormat2.cs): the copy of all seven colour objects that the XF copy TextRunCopy
// makes after InitializeOColors, as CopyBordersFrom and CopyPatternsFrom copy them, without firing the change events.
internal partial class ExtendedFormat2
{
    protected void CopyAllColorsFrom(ExtendedFormat2 format)
    {
        foregroundColor.CopyFrom(format.foregroundColor, false);
        backgroundColor.CopyFrom(format.backgroundColor, false);
        topBorderColor.CopyFrom(format.topBorderColor, false);
        bottomBorderColor.CopyFrom(format.bottomBorderColor, false);
        leftBorderColor.CopyFrom(format.leftBorderColor, false);
        rightBorderColor.CopyFrom(format.rightBorderColor, false);
        diagonalBorderColor.CopyFrom(format.diagonalBorderColor, false);
    }
}
