internal sealed class PermissionCollection : System.Collections.ObjectModel.Collection<PermissionEntry> {
	public PermissionCollection() {
	}
}
internal sealed class PermissionEntry : FlaggedObjectBase {
	public PermissionEntry(FolderIdentity owner) : base(owner) {
	}
	/// <summary>
	/// Visibility is stored in bit 1 (mask 2) of the shared flags field. The getter isolates that
	/// bit and shifts it down, so flags 6 gives (6 &amp; 2) &gt;&gt; 1 = 1, which is cast to
	/// Toggle2.
	/// </summary>
	public Toggle2 Visibility {
		get {
			return (Toggle2)((flags & 2) >> 1);
		}
		set {
			if (value == Toggle2.On) {
				flags |= 2;
				return;
			}
			// A mask of -3 is every bit except bit 1. Any value other than On clears the bit and
			// leaves the other bits of flags as they were.
			flags &= -3;
		}
	}
	/// <summary>
	/// Codes 0 to 8 map to the named tags in order. Any other code, including negatives, yields
	/// Custom.
	/// </summary>
	internal static RetentionTag RightsFromCode(int code) {
		switch (code) {
		case 0:
			return RetentionTag.None;
		case 1:
			return RetentionTag.Owner;
		case 2:
			return RetentionTag.PublishingEditor;
		case 3:
			return RetentionTag.Editor;
		case 4:
			return RetentionTag.PublishingAuthor;
		case 5:
			return RetentionTag.Author;
		case 6:
			return RetentionTag.NoneditingAuthor;
		case 7:
			return RetentionTag.Robvovia;
		case 8:
			return RetentionTag.Contributor;
		default:
			return RetentionTag.Custom;
		}
	}
	/// <summary>
	/// Rights reads and writes the whole flags field, which is the same field Visibility edits bit
	/// 1 of. A write to either property changes what the other returns, so the order of assignments
	/// matters.
	/// </summary>
	public RetentionTag Rights {
		get {
			return RightsFromCode(flags);
		}
		set {
			flags = (int)value;
		}
	}
	/// <summary>
	/// Only None and FullDetails are accepted. Every other SelectionMode value throws.
	/// </summary>
	internal static Toggle2 ToAccessFlag(SelectionMode mode) {
		switch (mode) {
		case SelectionMode.None:
			return Toggle2.Off;
		case SelectionMode.FullDetails:
			return Toggle2.On;
		}
		throw new System.Exception("None");
	}
	/// <summary>
	/// Maps each named level to the tag of the same name, with Custom as the fallback for anything
	/// else.
	/// </summary>
	internal static RetentionTag RightsFromLevel(TaskStatus level) {
		switch (level) {
		case TaskStatus.None:
			return RetentionTag.None;
		case TaskStatus.Owner:
			return RetentionTag.Owner;
		case TaskStatus.PublishingEditor:
			return RetentionTag.PublishingEditor;
		case TaskStatus.Editor:
			return RetentionTag.Editor;
		case TaskStatus.PublishingAuthor:
			return RetentionTag.PublishingAuthor;
		case TaskStatus.Author:
			return RetentionTag.Author;
		case TaskStatus.NoneditingAuthor:
			return RetentionTag.NoneditingAuthor;
		case TaskStatus.Robvovia:
			return RetentionTag.Robvovia;
		case TaskStatus.Contributor:
			return RetentionTag.Contributor;
		default:
			return RetentionTag.Custom;
		}
	}
	/// <summary>
	/// Null input gives null. A null UserId gives an owner built with the parameterless
	/// FolderIdentity constructor.
	/// </summary>
	public static PermissionEntry FromData(PermissionData data) {
		if (data == null) {
			return null;
		}
		FolderIdentity owner;
		if (data.UserId != null) {
			owner = new FolderIdentity(data.UserId);
		} else {
			owner = new FolderIdentity();
		}
		PermissionEntry entry = new PermissionEntry(owner);
		// Rights is assigned before the optional settings because it overwrites all of flags. The
		// later Visibility write then only changes bit 1.
		entry.Rights = RightsFromLevel(data.PermissionLevel);
		// Each optional field is applied only when its Specified flag is true. Otherwise the entry
		// keeps whatever the constructor and the Rights assignment left.
		if (data.CanCreateItemsSpecified) {
			entry.SetDirty(data.CanCreateItems);
		}
		if (data.CanCreateSubFoldersSpecified) {
			entry.SetPinned(data.CanCreateSubFolders);
		}
		if (data.DeleteItemsSpecified) {
			entry.SetLevel(FlaggedObjectBase.ConvertToKind(data.DeleteItems));
		}
		if (data.EditItemsSpecified) {
			entry.SetKind(FlaggedObjectBase.ConvertToKind(data.EditItems));
		}
		if (data.IsFolderContactSpecified) {
			entry.SetVisible(data.IsFolderContact);
		}
		if (data.IsFolderOwnerSpecified) {
			entry.SetExpanded(data.IsFolderOwner);
		}
		if (data.IsFolderVisibleSpecified) {
			entry.SetSelected(data.IsFolderVisible);
		}
		if (data.ReadItemsSpecified) {
			entry.Visibility = ToAccessFlag(data.ReadItems);
		}
		return entry;
	}
	public static PermissionData ToData(PermissionEntry entry) {
		PermissionData data = new PermissionData();
		data.UserId = entry.GetOwner().ToUserId();
		// A named rights tag returns early with only UserId and PermissionLevel filled. The detail
		// fields are left unset and not marked specified.
		switch (entry.Rights) {
		case RetentionTag.None:
			data.PermissionLevel = TaskStatus.None;
			return data;
		case RetentionTag.Owner:
			data.PermissionLevel = TaskStatus.Owner;
			return data;
		case RetentionTag.PublishingEditor:
			data.PermissionLevel = TaskStatus.PublishingEditor;
			return data;
		case RetentionTag.Editor:
			data.PermissionLevel = TaskStatus.Editor;
			return data;
		case RetentionTag.PublishingAuthor:
			data.PermissionLevel = TaskStatus.PublishingAuthor;
			return data;
		case RetentionTag.Author:
			data.PermissionLevel = TaskStatus.Author;
			return data;
		case RetentionTag.NoneditingAuthor:
			data.PermissionLevel = TaskStatus.NoneditingAuthor;
			return data;
		case RetentionTag.Robvovia:
			data.PermissionLevel = TaskStatus.Robvovia;
			return data;
		case RetentionTag.Contributor:
			data.PermissionLevel = TaskStatus.Contributor;
			return data;
		}
		// Custom, or any tag not matched above, sends every detail field and marks each one
		// specified.
		data.PermissionLevel = TaskStatus.Custom;
		data.CanCreateItems = entry.IsDirty();
		data.CanCreateItemsSpecified = true;
		data.CanCreateSubFolders = entry.IsPinned();
		data.CanCreateSubFoldersSpecified = true;
		// These are plain numeric casts between enum types, so they rely on the two enums sharing
		// underlying values.
		data.DeleteItems = (AccessLevel)entry.GetLevel();
		data.DeleteItemsSpecified = true;
		data.EditItems = (AccessLevel)entry.GetKind();
		data.EditItemsSpecified = true;
		data.IsFolderContact = entry.IsVisible();
		data.IsFolderContactSpecified = true;
		data.IsFolderOwner = entry.IsExpanded();
		data.IsFolderOwnerSpecified = true;
		data.IsFolderVisible = entry.IsSelected();
		data.IsFolderVisibleSpecified = true;
		// Visibility is Off or On, cast numerically to SelectionMode. This is the reverse of
		// ToAccessFlag.
		data.ReadItems = (SelectionMode)entry.Visibility;
		data.ReadItemsSpecified = true;
		return data;
	}
}
