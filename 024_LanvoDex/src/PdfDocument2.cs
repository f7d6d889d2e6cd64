/// <summary>
/// Abstract tree node that evaluates into a TreeNode against a render context, exposes a state
/// object and keeps a settable parent link.
/// </summary>
internal abstract class PdfDocument2
{
	private PdfDocument2 parent;

	public abstract TreeNode Evaluate(RenderContext2 context);

	public abstract GraphicElement GetState();

	[System.Runtime.CompilerServices.SpecialName]
	public PdfDocument2 Parent()
	{
		return parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Parent(PdfDocument2 value)
	{
		parent = value;
	}
}
