/// <summary>
/// Holds a set of on/off attributes, a name and an optional ProtocolCode for one entry. Flags are
/// filled from a raw byte buffer by ParseFlags, set one by one through paired accessors, or copied
/// wholesale from another record with CopyFrom. Setting the name also writes a 16-bit hash of it
/// into the ProtocolCode, and GetChecksum, GetStoreSize and MatchesName all read through that
/// object. Store is created lazily by GetStore and SetChecksum, while the read-only paths report 0
/// or compare against null when it is absent.
/// </summary>
internal class EntryRecord
{
	private bool isCompressed;

	private bool isEncrypted;

	private bool isSigned;

	private bool isSealed;

	private bool isLocked;

	private bool isHidden;

	private bool isArchived;

	private bool isTemporary;

	private bool isSystem;

	private bool isDeleted;

	private bool hasExtra;

	/// <summary>
	/// These five flags start true and all the others false; ParseFlags never touches isVisible,
	/// isEnabled or isPinned, so those keep whatever value they already had.
	/// </summary>
	private bool isVisible = true;

	private bool isEnabled = true;

	private bool isPinned = true;

	private bool isMarked = true;

	private bool isFavorite = true;

	/// <summary>
	/// Plain copy of the last value given to SetName; MatchesName compares against the
	/// ProtocolCode, not against this field.
	/// </summary>
	private string name;

	/// <summary>
	/// A public field, so it can be null even though GetStore never returns null; every method here
	/// checks it for null before use.
	/// </summary>
	internal ProtocolCode Store;

	[System.Runtime.CompilerServices.SpecialName]
	internal ProtocolCode GetStore()
	{
		// Lazily creates the code object on first access, so this getter changes state: afterwards
		// GetChecksum and GetStoreSize no longer take their null branch.
		if (Store == null)
		{
			Store = new ProtocolCode();
		}
		return Store;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetStore(ProtocolCode A_0)
	{
		Store = A_0;
	}

	internal EntryRecord()
	{
	}

	/// <summary>
	/// Copies every flag and the name from another record. The ProtocolCode is duplicated into a
	/// fresh instance rather than shared, so the two records never hold the same code object; a
	/// null source Store leaves this one null.
	/// </summary>
	public void CopyFrom(EntryRecord A_0)
	{
		isCompressed = A_0.isCompressed;
		isEncrypted = A_0.isEncrypted;
		isVisible = A_0.isVisible;
		isEnabled = A_0.isEnabled;
		isPinned = A_0.isPinned;
		isSigned = A_0.isSigned;
		isSealed = A_0.isSealed;
		isLocked = A_0.isLocked;
		isHidden = A_0.isHidden;
		isArchived = A_0.isArchived;
		isTemporary = A_0.isTemporary;
		isSystem = A_0.isSystem;
		isDeleted = A_0.isDeleted;
		hasExtra = A_0.hasExtra;
		name = A_0.name;
		if (A_0.Store == null)
		{
			Store = null;
		}
		else
		{
			Store = new ProtocolCode();
			Store.CopyFrom(A_0.Store);
		}
		isFavorite = A_0.isFavorite;
		isMarked = A_0.isMarked;
	}

	/// <summary>
	/// Reads flags from bytes 19 and 20 of a raw buffer. A buffer shorter than 23 bytes is ignored
	/// without error and leaves every flag unchanged. Bits 1 and 2 of byte 19 are not read, and
	/// neither the name nor the Store is touched.
	/// </summary>
	internal void ParseFlags(byte[] A_0)
	{
		if (A_0.Length < 23)
		{
			return;
		}
		// Bit 4 of byte 20 implies the marked flag: for byte 20 = 0x05, isCompressed and
		// isFavorite come out true and isMarked is forced true although bit 64 is clear. This
		// assignment must run before the branch below, or the forced value would be overwritten.
		isMarked = (A_0[20] & 64) != 0;
		if ((A_0[20] & 4) != 0)
		{
			isFavorite = true;
			isMarked = true;
		}
		else
		{
			isFavorite = false;
		}
		// Byte 19 bits 4, 8, 16, 32, 64 and 128 map in that order to sealed, locked, hidden,
		// archived, system and temporary; for example 0x90 sets only hidden and temporary.
		isSealed = (A_0[19] & 4) != 0;
		isLocked = (A_0[19] & 8) != 0;
		isHidden = (A_0[19] & 16) != 0;
		isArchived = (A_0[19] & 32) != 0;
		isSystem = (A_0[19] & 64) != 0;
		isTemporary = (A_0[19] & 128) != 0;
		// Remaining byte 20 bits: 1 compressed, 2 encrypted, 8 deleted, 16 signed, 32 extra.
		isCompressed = (A_0[20] & 1) != 0;
		isEncrypted = (A_0[20] & 2) != 0;
		isDeleted = (A_0[20] & 8) != 0;
		isSigned = (A_0[20] & 16) != 0;
		hasExtra = (A_0[20] & 32) != 0;
	}

	/// <summary>
	/// Every flag has two getters (Get and Read) and two setters (Set and Write, with
	/// SetIsVisibleFlag for the visible flag) that reach the same field, so either name gives the
	/// same result.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsCompressed()
	{
		return isCompressed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsCompressed(bool A_0)
	{
		isCompressed = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsCompressed()
	{
		return isCompressed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsCompressed(bool A_0)
	{
		isCompressed = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsEncrypted()
	{
		return isEncrypted;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsEncrypted(bool A_0)
	{
		isEncrypted = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsEncrypted()
	{
		return isEncrypted;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsEncrypted(bool A_0)
	{
		isEncrypted = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsSigned()
	{
		return isSigned;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsSigned(bool A_0)
	{
		isSigned = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsSigned()
	{
		return isSigned;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsSigned(bool A_0)
	{
		isSigned = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsSealed()
	{
		return isSealed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsSealed(bool A_0)
	{
		isSealed = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsSealed()
	{
		return isSealed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsSealed(bool A_0)
	{
		isSealed = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsLocked()
	{
		return isLocked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsLocked(bool A_0)
	{
		isLocked = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsLocked()
	{
		return isLocked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsLocked(bool A_0)
	{
		isLocked = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsHidden()
	{
		return isHidden;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsHidden(bool A_0)
	{
		isHidden = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsHidden()
	{
		return isHidden;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsHidden(bool A_0)
	{
		isHidden = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsArchived()
	{
		return isArchived;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsArchived(bool A_0)
	{
		isArchived = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsArchived()
	{
		return isArchived;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsArchived(bool A_0)
	{
		isArchived = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsTemporary()
	{
		return isTemporary;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsTemporary(bool A_0)
	{
		isTemporary = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsTemporary()
	{
		return isTemporary;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsTemporary(bool A_0)
	{
		isTemporary = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsSystem()
	{
		return isSystem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsSystem(bool A_0)
	{
		isSystem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsSystem()
	{
		return isSystem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsSystem(bool A_0)
	{
		isSystem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsDeleted()
	{
		return isDeleted;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsDeleted(bool A_0)
	{
		isDeleted = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsDeleted()
	{
		return isDeleted;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsDeleted(bool A_0)
	{
		isDeleted = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetHasExtra()
	{
		return hasExtra;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHasExtra(bool A_0)
	{
		hasExtra = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadHasExtra()
	{
		return hasExtra;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteHasExtra(bool A_0)
	{
		hasExtra = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsVisible()
	{
		return isVisible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsVisibleFlag(bool A_0)
	{
		isVisible = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsVisible()
	{
		return isVisible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsVisible(bool A_0)
	{
		isVisible = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsEnabled(bool A_0)
	{
		isEnabled = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsEnabled()
	{
		return isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsEnabled(bool A_0)
	{
		isEnabled = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsPinned()
	{
		return isPinned;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsPinned(bool A_0)
	{
		isPinned = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsPinned()
	{
		return isPinned;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsPinned(bool A_0)
	{
		isPinned = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		return name;
	}

	/// <summary>
	/// Stores the name, then stores its hash as the checksum, creating the ProtocolCode if needed;
	/// the cast keeps only the low 16 bits of the hash.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetName(string A_0)
	{
		name = A_0;
		SetChecksum((ushort)PasswordHasher.ComputePasswordHash(A_0));
	}

	/// <summary>
	/// Unlike GetStore, this reports 0 for a missing code object without creating one, so reading
	/// the checksum never allocates.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal ushort GetChecksum()
	{
		if (Store == null)
		{
			return 0;
		}
		return (ushort)Store.GetCode();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetChecksum(ushort A_0)
	{
		if (Store == null)
		{
			Store = new ProtocolCode();
		}
		Store.SetCode(A_0);
	}

	/// <summary>
	/// Returns the same code as GetChecksum but as an int without the ushort cast, so the two can
	/// differ only when the code lies outside 0 to 65535.
	/// </summary>
	public int GetStoreSize()
	{
		if (Store != null)
		{
			return Store.GetCode();
		}
		return 0;
	}

	/// <summary>
	/// Delegates the comparison to the ProtocolCode; when no code object exists, only a null
	/// argument counts as a match.
	/// </summary>
	internal bool MatchesName(string A_0)
	{
		if (Store != null)
		{
			return Store.Matches(A_0);
		}
		return A_0 == null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsFavorite()
	{
		return isFavorite;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsFavorite(bool A_0)
	{
		isFavorite = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsFavorite()
	{
		return isFavorite;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsFavorite(bool A_0)
	{
		isFavorite = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetIsMarked()
	{
		return isMarked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsMarked(bool A_0)
	{
		isMarked = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool ReadIsMarked()
	{
		return isMarked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WriteIsMarked(bool A_0)
	{
		isMarked = A_0;
	}
}
