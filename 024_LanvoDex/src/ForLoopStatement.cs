/// <summary>
/// Calls Stepper.apuk repeatedly, re-reading Sequence.nvo() as the bound before each iteration.
/// </summary>
internal class ForLoopStatement : ColorMap
{
	public ForLoopStatement(DecodeContext A_0)
		: base(A_0)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int num2 = 0; num2 < Sequence.nvo(); num2++)
		{
			Stepper.apuk();
		}
	}
}
