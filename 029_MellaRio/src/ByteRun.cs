// Written from its callers (EntryTable.cs, which reads it, and TextMeasurer.LookupAdvance, which looks a glyph's advance up
// in it): one device record of the font's hdmx table (TrueType spec): the pixel size it is for, the largest
// advance, and one advance width per glyph.
internal struct ByteRun
{
	internal byte ahtk;

	internal byte ahtl;

	internal byte[] ahtm;
}
