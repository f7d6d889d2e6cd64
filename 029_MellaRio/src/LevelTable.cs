/// <summary>
/// Holds a return kind plus per-position argument and detail kinds, exactly as the caller supplied
/// them.
/// </summary>
internal class LevelTable : IAttachmentList
{
	private readonly OperandKind returnKind;

	private readonly OperandKind[] argumentKinds;

	private readonly OperandKind[] detailKinds;

	public LevelTable(OperandKind returnKind, OperandKind[] argumentKinds, OperandKind[] detailKinds)
	{
		this.returnKind = returnKind;
		this.argumentKinds = argumentKinds;
		this.detailKinds = detailKinds;
	}

	public OperandKind ReturnKind()
	{
		return returnKind;
	}

	public OperandKind ArgumentKindAt(int index)
	{
		// An index past the end reuses the last entry, so with three argument kinds, index 5
		// returns argumentKinds[2].
		return (index >= argumentKinds.Length) ? argumentKinds[argumentKinds.Length - 1] : argumentKinds[index];
	}

	public OperandKind DetailAt(int index)
	{
		return (index >= detailKinds.Length) ? detailKinds[detailKinds.Length - 1] : detailKinds[index];
	}
}
