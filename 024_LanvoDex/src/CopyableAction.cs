/// <summary>
/// Overrides two ActionBase overloads: one passes tds() to context.zwz().qmz, the other returns a
/// new CopyableAction after tdu.
/// </summary>
internal class CopyableAction : ActionBase
{
	public override void __n4e07408562bedb8b60ce05c1(ExecutionContext context)
	{
		context.zwz().qmz(tds());
	}

	public override ActionBase __n4e07408562bedb8b60ce05c1()
	{
		CopyableAction copy = new CopyableAction();
		tdu(copy);
		return copy;
	}
}
