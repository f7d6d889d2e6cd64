internal partial class NamedColorRef : hs
{
	public NamedColorRef()
	{
	}

	public NamedColorRef(string name)
	{
		hjr = name;
	}

	/// <summary>
	/// Name never returns null, because a null backing field is replaced by an empty string and
	/// stored.
	/// </summary>
	public string Name
	{
		get
		{
			if (hjr == null)
			{
				hjr = string.Empty;
			}
			return hjr;
		}
		set
		{
			hjr = value;
		}
	}

	/// <summary>
	/// The context is ignored, and the color is looked up by Name through sprᣳ.ᜀ.
	/// </summary>
	protected override sprẮ Resolve(spr᱄ context)
	{
		return sprᣳ.ᜀ(Name);
	}

	public override sprᮙ Clone()
	{
		NamedColorRef copy = new NamedColorRef();
		copy.Name = Name;
		ᜀ(copy);
		return copy;
	}
}
