// Field half of 024 HeaderTable (the TrueType 'head' table; 024 HeaderTable.cs holds its methods, the fields are held by no folder).
// Names are the ones HeaderTable.cs and TrueTypeFontParser.cs use; types and order from the same table's twin 015 HeadTable2
// (version, fontRevision, checksumAdjustment, magicNumber, flags, unitsPerEm, created, modified, xMin, yMin, xMax, yMax,
// macStyle, lowestRecPpem, fontDirectionHint, indexToLocFormat, glyphDataFormat: read and written in that order).
internal partial class HeaderTable
{
	internal uint ahrt;

	internal uint ahrr;

	internal uint ahrh;

	internal uint ahrp;

	internal ushort ahrj;

	internal ushort ahrs;

	internal long ahri;

	internal long ahrq;

	internal short ahrv;

	internal short ahrx;

	internal short ahru;

	internal short ahrw;

	internal ushort ahro;

	internal ushort ahrn;

	internal short ahrk;

	internal short ahrm;

	internal short ahrl;
}
