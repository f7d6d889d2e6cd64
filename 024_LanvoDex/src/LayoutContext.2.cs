/// <summary>
/// Holds the constructor's bool, int array and int in lko, lkq and lkp.
/// </summary>
internal class LayoutContext : BaseBuffer
{
	public LayoutContext(DocumentContext A_0, bool A_1, int[] A_2, int A_3) : base(A_0)
	{
		this.lko = A_1;
		this.lkq = A_2;
		this.lkp = A_3;
	}
}
