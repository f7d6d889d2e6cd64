/// <summary>
/// Builds the contour set once: each path of each layout entry is cloned, given that entry's
/// transform and stored. A double-checked lock on syncRoot stops concurrent callers from building
/// it twice.
/// </summary>
internal class ShapeCopier : sprᴤ
{
	private sprᴏ layout;

	private bool contoursBuilt;

	private object syncRoot = new object();

	public ShapeCopier()
	{
		layout = new sprᴏ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᴏ Layout()
	{
		return layout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override sprỏ Contours()
	{
		if (!contoursBuilt)
		{
			lock (syncRoot)
			{
				if (!contoursBuilt)
				{
					sprỏ storage = new sprỏ();
					foreach (sprᤵ entry in Layout())
					{
						sprᯏ transform = entry.ᜀ();
						foreach (sprᴮ source in entry.ᜁ().ᜀ().ᜀ())
						{
							sprᴮ copy = (sprᴮ)source.Clone();
							copy.Add(transform);
							storage.Storage().ᜀ(copy);
						}
					}
					Paths = storage;
					// The flag is set after Paths is assigned, so a caller that sees true finds
					// Paths filled. Layout changes made after this point are not reflected.
					contoursBuilt = true;
				}
			}
		}
		return Paths;
	}
}
