/// <summary>
/// Stores the multi-select flag, selection array and selection count given to its constructor.
/// </summary>
internal class CodingContext : RasterizerBase
{
	public CodingContext(ExecutionContext reader, bool multiSelect, int[] selection, int num_selections)
		:base(reader)
	{
		this.qep = multiSelect;
		this.qer = selection;
		this.qeq = num_selections;
	}
}
