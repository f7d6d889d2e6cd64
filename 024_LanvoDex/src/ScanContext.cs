internal partial class ScanContext : CacheBase
{
	/// <summary>
	/// Keeps the settings in fields; fontFlags is stored by reference, not copied.
	/// </summary>
	public ScanContext(BuildContext context, bool rotationDependsFlex, int[] fontFlags, int strictness) : base(context)
	{
		qcz = rotationDependsFlex;
		qdb = fontFlags;
		qda = strictness;
	}
}
