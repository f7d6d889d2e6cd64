internal partial class OptionsNode : OptionsBase
{
	/// <summary>
	/// Keeps the values array reference as passed, without copying it.
	/// </summary>
	public OptionsNode(DocumentContext context, bool flag, int[] values, int index)
		: base(context)
	{
		kcx = flag;
		kcz = values;
		kcy = index;
	}
}
