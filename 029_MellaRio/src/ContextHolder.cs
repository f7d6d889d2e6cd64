/// <summary>
/// Creates its palette once at construction and always hands out that same instance.
/// </summary>
internal partial class ContextHolder
{
	internal ColorPalette5 Context
	{
		get
		{
			return this.context;
		}
	}

	internal ContextHolder()
	{
		this.context = new ColorPalette5();
	}

	private ColorPalette5 context;
}
