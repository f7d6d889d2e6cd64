/*
 * Holds a folder's display name, two counts, an href string and a parent name, filled either from
 * a FolderBase or from arrays of named properties. The DelegateUser constructor merges every
 * qualifying entry into the same fields, so later entries overwrite earlier ones. ResolveItem
 * parses the stored href back into a FolderIdType.
 */
using System;

internal class FolderInfo
{
	private string displayName;

	private int hiddenCount;

	private int visibleCount;

	private string href;

	private string parentName;

	public FolderInfo()
	{
	}

	internal FolderInfo(FolderBase folder)
	{
		LoadFrom(folder);
	}

	internal FolderInfo(DelegateUser[] webDav)
	{
		if (webDav == null)
		{
			throw new ArgumentNullException("webDav");
		}
		for (int i = 0; i < webDav.Length; i++)
		{
			DelegateUser response = webDav[i];
			// Entries are skipped unless EmailAddress ends with "200 OK" and ofz() is a non-empty
			// array; if none qualify, every field keeps its default.
			if (response.EmailAddress() == null || !response.EmailAddress().EndsWith("200 OK"))
			{
				continue;
			}
			if (response.Delegate() == null || response.Delegate().ofz() == null || response.Delegate().ofz().Length <= 0)
			{
				continue;
			}
			LoadProperties(response.Delegate().ofz());
		}
	}

	internal FolderInfo(PropertyDefinition[] properties)
	{
		LoadProperties(properties);
	}

	public string DisplayName()
	{
		return displayName;
	}

	public int HiddenCount()
	{
		return hiddenCount;
	}

	internal int VisibleTotal()
	{
		return visibleCount;
	}

	public int VisibleCount()
	{
		return visibleCount;
	}

	public string Href()
	{
		return href;
	}

	public string ParentName()
	{
		return parentName;
	}

	internal void LoadFrom(FolderBase folder)
	{
		if (folder == null)
		{
			throw new ArgumentNullException("value");
		}
		if (folder.GetFolderId() == null)
		{
			throw new ArgumentException();
		}
		displayName = folder.GetDisplayName();
		hiddenCount = folder.GetChildFolderCount();
		visibleCount = folder.GetTotalCount();
		href = folder.GetFolderId().BuildVersionToken();
		if (folder.GetParentFolderId() != null)
		{
			parentName = folder.GetParentFolderId().BuildVersionToken();
			return;
		}
		// With no parent id this path stores an empty string, whereas the property path leaves
		// parentName null when no parentname property appears.
		parentName = string.Empty;
	}

	internal FolderIdType ResolveItem()
	{
		// The as cast yields null when the parsed result is not a FolderIdType.
		return FolderIdParser.ParseFolderId(href) as FolderIdType;
	}

	private void LoadProperties(PropertyDefinition[] properties)
	{
		int childCount = 0;
		int objectCount = 0;
		for (int i = 0; i < properties.Length; i++)
		{
			PropertyDefinition property = properties[i];
			if (property.GetLocalName() == null)
			{
				continue;
			}
			// Names match case-insensitively; unknown names are ignored and a repeated name
			// overwrites the earlier value.
			string name = property.GetLocalName().ToLower();
			switch (name)
			{
			case "displayname":
				displayName = property.GetInnerXml();
				break;
			case "href":
				href = property.GetInnerXml();
				break;
			case "visiblecount":
				// On unparsable text TryParse stores 0, replacing any earlier count.
				int.TryParse(property.GetInnerXml(), out visibleCount);
				break;
			case "childcount":
				int.TryParse(property.GetInnerXml(), out childCount);
				break;
			case "objectcount":
				int.TryParse(property.GetInnerXml(), out objectCount);
				break;
			case "parentname":
				parentName = property.GetInnerXml();
				break;
			}
		}
		// With childcount 5 and objectcount 2, hiddenCount becomes 3; when childcount is not
		// positive, hiddenCount keeps its previous value.
		if (childCount > 0)
		{
			hiddenCount = childCount - objectCount;
		}
	}
}
