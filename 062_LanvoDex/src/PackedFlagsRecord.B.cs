// Slice B: the fields of the border record PackedFlagsRecord (015 PackedFlagsRecord.cs declares its properties,
// constructors and packing over them but no half declares the fields; types from the properties that wrap them).
internal partial class PackedFlagsRecord
{
	private short tsf;

	private short tsg;

	private ColorRecord tsh;

	private byte tsi;

	private bool tsj;

	private bool tsk;
}
