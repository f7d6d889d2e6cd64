/// <summary>
/// Container that starts with one ElementNode child and empty fhi and fhh arrays. It keeps a
/// ScopeState that Reset replaces before the base reset runs. Attach passes an ElementNode's ᜀ()
/// value to that state before the base attach.
/// </summary>
internal class ScopedElement : ContainerBase
{
	private ScopeState state;

	public ScopedElement(DocumentContext A_0)
		: base(A_0, null)
	{
		ᜀ(new ContainerBase[] { new ElementNode(A_0, this, true, true) });
		fhi = new byte[0][];
		fhh = new byte[0][];
	}

	public ScopeState GetState()
	{
		return state;
	}

	public void SetState(ScopeState A_0)
	{
		state = A_0;
	}

	public override void Reset()
	{
		SetState(new ScopeState());
		base.Reset();
	}

	public override void Attach(object A_0)
	{
		if (A_0 is ElementNode element)
		{
			GetState().ᜀ(element.ᜀ());
		}
		base.Attach(A_0);
	}

	protected override void ApplyLevel(int A_0)
	{
		base.ApplyLevel(A_0);
	}
}
