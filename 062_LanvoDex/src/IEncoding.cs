// The font face's program-data view (IFontFace.Metrics: PageFontBase/OpenTypeFont's StreamLengthSource/ListCountSource (out, = 015
// StreamLengthReader/EncodingProvider),
// XGraphics FontBase2's metrics): the size of the embedded font program. 024 renders the same view as PropertyHolderBase
// (PageStreamAdapter/SizedDataSource: Length of the font's data). Written from its implementers; no folder holds it.
internal interface IEncoding
{
	long Length();
}
