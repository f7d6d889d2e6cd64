/// <summary>
/// A content operator whose SetText override stores the text as a TextOperand.
/// </summary>
internal class TextOperator : ContentOperator
{
	public TextOperator(string A_0)
		: base(A_0)
	{
	}

	protected override void SetText(string A_0)
	{
		this.SetOperand(new TextOperand(A_0));
	}
}
