/// <summary>
/// Keeps an owning folder identity and packs state into one int: single-bit flags for selected,
/// dirty, pinned, visible and expanded, and two 2-bit fields read back as ConflictResolution4. The
/// constructor goes through SetOwner, so a null owner throws and is never stored.
/// </summary>
internal abstract class FlaggedObjectBase {
	private FolderIdentity owner;

	/// <summary>
	/// Bits: 1 selected, 4 dirty, 8 and 16 level, 32 and 64 kind, 128 pinned, 256 visible, 512
	/// expanded. Subclasses can change it directly.
	/// </summary>
	protected int flags;

	public FlaggedObjectBase(FolderIdentity owner)
	{
		this.SetOwner(owner);
	}

	public FolderIdentity GetOwner()
	{
		return this.owner;
	}

	public void SetOwner(FolderIdentity value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("value");
		}
		this.owner = value;
	}

	public bool IsDirty()
	{
		return (this.flags & 4) > 0;
	}

	public void SetDirty(bool value)
	{
		if (value)
		{
			this.flags |= 4;
			return;
		}
		this.flags &= -5;
	}

	public bool IsPinned()
	{
		return (this.flags & 128) > 0;
	}

	public void SetPinned(bool value)
	{
		if (value)
		{
			this.flags |= 128;
			return;
		}
		this.flags &= -129;
	}

	public bool IsExpanded()
	{
		return (this.flags & 512) > 0;
	}

	public void SetExpanded(bool value)
	{
		if (value)
		{
			this.flags |= 512;
			return;
		}
		this.flags &= -513;
	}

	public bool IsSelected()
	{
		return (this.flags & 1) > 0;
	}

	public void SetSelected(bool value)
	{
		if (value)
		{
			this.flags |= 1;
			return;
		}
		this.flags &= -2;
	}

	public bool IsVisible()
	{
		return (this.flags & 256) > 0;
	}

	public void SetVisible(bool value)
	{
		if (value)
		{
			this.flags |= 256;
			return;
		}
		this.flags &= -257;
	}

	public ConflictResolution4 GetKind()
	{
		return (ConflictResolution4)((this.flags & 96) >> 5);
	}

	public void SetKind(ConflictResolution4 value)
	{
		// Clears both kind bits before OR-ing, so an old value leaves no stray bits. For example,
		// flags 192 with value 1 becomes 128, then 160, and GetKind gives (160 & 96) >> 5 = 1.
		this.flags &= -97;
		this.flags |= (int)value << 5;
	}

	public ConflictResolution4 GetLevel()
	{
		return (ConflictResolution4)((this.flags & 24) >> 3);
	}

	public void SetLevel(ConflictResolution4 value)
	{
		this.flags &= -25;
		this.flags |= (int)value << 3;
	}

	internal static ConflictResolution4 ConvertToKind(AccessLevel level)
	{
		switch (level)
		{
		case (AccessLevel)0:
			return (ConflictResolution4)0;
		case (AccessLevel)1:
			return (ConflictResolution4)1;
		case (AccessLevel)2:
			return (ConflictResolution4)2;
		}
		// Only AccessLevel 0, 1 and 2 map, each to the same number; any other value throws.
		throw new System.Exception("None");
	}
}
