/// <summary>
/// Repeatedly calls Cursor.adbd, re-evaluating Limits.jcj() as the loop bound before each pass.
/// </summary>
internal class BatchRunner : FormElement
{
	public BatchRunner(DocumentContext A_0) : base(A_0)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int index = 0; index < Limits.jcj(); index++)
		{
			Cursor.adbd();
		}
	}
}
