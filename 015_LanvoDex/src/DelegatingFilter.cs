/// <summary>
/// Resolves a color by forwarding the request, with a null context, to a replaceable Inner object,
/// and falls back to Color.ទ when Inner is unset.
/// </summary>
internal class DelegatingFilter : FilterBase, IPipelineStage
{
	public sprᴄ Inner
	{
		get
		{
			return ihd;
		}
		set
		{
			ihd = value;
		}
	}

	protected override Color Resolve(Request request)
	{
		if (Inner != null)
		{
			return Inner.ᜀ(request, (Context)null);
		}
		return Color.ទ;
	}

	public override sprᴄ CreateCopy()
	{
		DelegatingFilter copy = new DelegatingFilter();
		if (Inner != null)
		{
			copy.Inner = Inner.CreateCopy();
		}
		base.ᜀ(copy);
		return copy;
	}

	public override void Bind(sprᴄ target)
	{
		// Binding null makes Resolve return the fallback color.
		Inner = target;
	}
}
