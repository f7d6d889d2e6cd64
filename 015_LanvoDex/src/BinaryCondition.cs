/// <summary>
/// Abstract condition that holds a left and a right AttributeSequence operand, both fixed at
/// construction and read back through getters, with an empty base token.
/// </summary>
internal abstract class BinaryCondition : AttributeSequence
{
	private readonly AttributeSequence left;

	private readonly AttributeSequence right;

	public AttributeSequence GetRight()
	{
		return this.right;
	}

	public AttributeSequence GetLeft()
	{
		return this.left;
	}

	public BinaryCondition(AttributeSequence left, AttributeSequence right) : base(Token.CreateEmpty())
	{
		this.left = left;
		this.right = right;
	}
}
