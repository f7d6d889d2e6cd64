/// <summary>
/// Packs a 16-bit mode word with an owner id and a size, exposing the mode's high four bits, low
/// nine bits and two flag bits as properties.
/// </summary>
internal struct EntryMode
{
	private ushort mode;
	private ushort ownerId;
	private int size;

	internal ushort FileType
	{
		get
		{
			return (ushort)(this.mode & 61440);
		}
	}

	internal short Permissions
	{
		get
		{
			return (short)(this.mode & 511);
		}
	}

	internal bool HasSetGid
	{
		get
		{
			return (this.mode & 1024) != 0;
		}
	}

	internal bool HasSticky
	{
		get
		{
			return (this.mode & 512) != 0;
		}
	}

	internal ushort OwnerId
	{
		get
		{
			return this.ownerId;
		}
	}

	internal int Size
	{
		get
		{
			return this.size;
		}
	}

	internal void Clear()
	{
		this.mode = 0;
		this.ownerId = 0;
		this.size = 0;
	}

	internal void Assign(ushort mode, int ownerId, int size)
	{
		this.mode = mode;
		this.ownerId = (ushort)ownerId;
		this.size = size;
	}

	/// <summary>
	/// Like Assign, but ORs in 1024 for setGid and 512 for sticky, so mode 0 with both set stores
	/// 1536.
	/// </summary>
	internal void AssignWithFlags(ushort mode, int ownerId, int size, bool setGid, bool sticky)
	{
		ushort value = mode;
		if (setGid)
		{
			value |= 1024;
		}
		if (sticky)
		{
			value |= 512;
		}
		this.mode = value;
		this.ownerId = (ushort)ownerId;
		this.size = size;
	}

	/// <summary>
	/// The type bits are fixed at 20480 before permissions and both flags are ORed in; ownerId is
	/// truncated to 16 bits.
	/// </summary>
	internal void AssignFromShort(short permissions, int size, int ownerId, bool setGid, bool sticky)
	{
		ushort value = (ushort)(20480 | (ushort)permissions);
		if (setGid)
		{
			value |= 1024;
		}
		if (sticky)
		{
			value |= 512;
		}
		this.mode = value;
		this.ownerId = (ushort)ownerId;
		this.size = size;
	}

	/// <summary>
	/// True whenever FileType is zero; otherwise only when the 1024 bit is set.
	/// </summary>
	internal bool IsValid
	{
		get
		{
			if (this.FileType != 0)
			{
				return this.HasSetGid;
			}
			return true;
		}
	}

	internal bool IsRegularOrLink
	{
		get
		{
			ushort type = this.FileType;
			if (type == 32768 || type == 40960)
			{
				return true;
			}
			// Type 28672 counts only when ownerId is 1.
			if (type != 28672)
			{
				return false;
			}
			return this.ownerId == 1;
		}
	}

	internal bool IsWhiteout
	{
		get
		{
			return this.FileType == 36864;
		}
	}
}
