// TableLayoutEngine state half: the table being laid out (set from the laid-out item at the start of Layout).
internal partial class TableLayoutEngine
{
	private WelriTec.Table qbe;

	// The same table under the name other parts of the layouter read it by.
	private WelriTec.Table CurrentTable
	{
		get
		{
			return this.qbe;
		}
	}
}
