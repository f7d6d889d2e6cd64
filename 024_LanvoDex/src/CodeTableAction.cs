internal partial class CodeTableAction : ActionBase
{
	/// <summary>
	/// The array reference is kept, so later changes by the caller show here.
	/// </summary>
	public CodeTableAction(ActionContext A_0, bool A_1, int[] A_2, int A_3)
		: base(A_0)
	{
		plz = A_1;
		pmb = A_2;
		pma = A_3;
	}
}
