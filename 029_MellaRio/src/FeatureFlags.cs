/*
 * Holds twenty-eight independent on/off flags, each kept in its own private field and exposed
 * through a property that reads or writes that field directly. No flag is derived from or checked
 * against another, and nothing happens on assignment besides the store.
 */
using System.Resources;
/// <summary>
/// A new instance starts with every flag false, because bool fields default to false and the
/// constructor assigns nothing.
/// </summary>
internal class FeatureFlags
{
	/// <summary>
	/// Each backing field is touched only by its matching property below, so the property is the
	/// single place to add checks or side effects.
	/// </summary>
	private bool isEnabled;
	private bool isVisible;
	private bool isReadOnly;
	/// <summary>
	/// Stored separately from isVisible: setting IsHidden leaves IsVisible unchanged, so both can
	/// be true or both false at once.
	/// </summary>
	private bool isHidden;
	private bool isPinned;
	private bool isExpanded;
	private bool isChecked;
	private bool isFocused;
	private bool isDirty;
	private bool isSealed;
	private bool isReserved;
	private bool isDeleted;
	private bool isArchived;
	private bool isPublic;
	private bool isSigned;
	private bool isAsync;
	private bool isCached;
	private bool isCompressed;
	private bool isTemporary;
	private bool isRequired;
	private bool isLoaded;
	private bool isValid;
	private bool isOpen;
	/// <summary>
	/// Kept apart from isReadOnly; changing either never updates the other, so callers must keep
	/// them consistent.
	/// </summary>
	private bool isEditable;
	private bool isHighlighted;
	private bool isMarked;
	private bool isStarred;
	private bool isFavorite;

	/// <summary>
	/// Every property follows this shape: the getter returns the field as stored and the setter
	/// overwrites it with no validation or notification.
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return this.isReadOnly;
		}
		set
		{
			this.isReadOnly = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return this.isHidden;
		}
		set
		{
			this.isHidden = value;
		}
	}

	public bool IsPinned
	{
		get
		{
			return this.isPinned;
		}
		set
		{
			this.isPinned = value;
		}
	}

	public bool IsExpanded
	{
		get
		{
			return this.isExpanded;
		}
		set
		{
			this.isExpanded = value;
		}
	}

	public bool IsChecked
	{
		get
		{
			return this.isChecked;
		}
		set
		{
			this.isChecked = value;
		}
	}

	public bool IsFocused
	{
		get
		{
			return this.isFocused;
		}
		set
		{
			this.isFocused = value;
		}
	}

	/// <summary>
	/// Nothing in this class sets IsDirty when another flag changes; only an explicit assignment
	/// alters it.
	/// </summary>
	public bool IsDirty
	{
		get
		{
			return this.isDirty;
		}
		set
		{
			this.isDirty = value;
		}
	}

	public bool IsSealed
	{
		get
		{
			return this.isSealed;
		}
		set
		{
			this.isSealed = value;
		}
	}

	public bool IsReserved
	{
		get
		{
			return this.isReserved;
		}
		set
		{
			this.isReserved = value;
		}
	}

	public bool IsDeleted
	{
		get
		{
			return this.isDeleted;
		}
		set
		{
			this.isDeleted = value;
		}
	}

	public bool IsArchived
	{
		get
		{
			return this.isArchived;
		}
		set
		{
			this.isArchived = value;
		}
	}

	public bool IsPublic
	{
		get
		{
			return this.isPublic;
		}
		set
		{
			this.isPublic = value;
		}
	}

	public bool IsSigned
	{
		get
		{
			return this.isSigned;
		}
		set
		{
			this.isSigned = value;
		}
	}

	public bool IsAsync
	{
		get
		{
			return this.isAsync;
		}
		set
		{
			this.isAsync = value;
		}
	}

	public bool IsCached
	{
		get
		{
			return this.isCached;
		}
		set
		{
			this.isCached = value;
		}
	}

	public bool IsCompressed
	{
		get
		{
			return this.isCompressed;
		}
		set
		{
			this.isCompressed = value;
		}
	}

	public bool IsTemporary
	{
		get
		{
			return this.isTemporary;
		}
		set
		{
			this.isTemporary = value;
		}
	}

	public bool IsRequired
	{
		get
		{
			return this.isRequired;
		}
		set
		{
			this.isRequired = value;
		}
	}

	public bool IsLoaded
	{
		get
		{
			return this.isLoaded;
		}
		set
		{
			this.isLoaded = value;
		}
	}

	public bool IsValid
	{
		get
		{
			return this.isValid;
		}
		set
		{
			this.isValid = value;
		}
	}

	public bool IsOpen
	{
		get
		{
			return this.isOpen;
		}
		set
		{
			this.isOpen = value;
		}
	}

	public bool IsEditable
	{
		get
		{
			return this.isEditable;
		}
		set
		{
			this.isEditable = value;
		}
	}

	public bool IsHighlighted
	{
		get
		{
			return this.isHighlighted;
		}
		set
		{
			this.isHighlighted = value;
		}
	}

	public bool IsMarked
	{
		get
		{
			return this.isMarked;
		}
		set
		{
			this.isMarked = value;
		}
	}

	public bool IsStarred
	{
		get
		{
			return this.isStarred;
		}
		set
		{
			this.isStarred = value;
		}
	}

	public bool IsFavorite
	{
		get
		{
			return this.isFavorite;
		}
		set
		{
			this.isFavorite = value;
		}
	}

	/// <summary>
	/// The empty constructor leaves all twenty-eight flags false.
	/// </summary>
	public FeatureFlags ()
	{
	}
}
