// The one-flag name step PackageLoader.Load takes once the sheets are read (ouo(true)), under the name the loader gives
// it, beside the other ouo forms NamedRangeCollection.cs lists: Compact(keepFormula), the only member of one bool.
internal partial class NamedRangeCollection
{
	internal void ouo(bool keepFormula) { Compact(keepFormula); }
}
