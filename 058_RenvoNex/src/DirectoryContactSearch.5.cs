internal sealed partial class DirectoryContactSearch : MailStoreClient
{
	/// <summary>
	/// Copies a store folder and its messages into the PST and returns nothing; with a null
	/// parentFolder it first rebuilds the folder's whole ancestor path under the PST root,
	/// otherwise it works directly under the given PST parent. Existing PST subfolders with the
	/// same name are reused rather than added again.
	/// </summary>
	private void SaveFolderTree(FolderInfo folder, PstFile pst, RenvoNex.Outlook.OutlookFolder parentFolder, RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType saveType)
	{
		System.Collections.Specialized.StringCollection stringCollection = null;
		RenvoNex.Outlook.OutlookFolder outlookFolder = null;
		FolderInfo folderInfo = null;
		if (folder == null)
		{
			throw new System.ArgumentNullException("folder");
		}
		if (pst == null)
		{
			throw new System.ArgumentNullException("pst");
		}
		stringCollection = new System.Collections.Specialized.StringCollection();
		if (parentFolder == null)
		{
			stringCollection.Add(folder.GetDisplayName());
			folderInfo = folder;
			// Walks up through GetParentName, collecting display names bottom-up, but skips the
			// topmost ancestor, the one whose own parent name is empty. For C inside B inside a
			// top folder, the list becomes [C, B].
			while (!string.IsNullOrEmpty(folderInfo.GetParentName()))
			{
				folderInfo = GetFolderProperties(folderInfo.GetParentName());
				if (!string.IsNullOrEmpty(folderInfo.GetParentName()))
				{
					stringCollection.Add(folderInfo.GetDisplayName());
				}
			}
			outlookFolder = pst.GetRootFolder();
			// Goes through the names in reverse, so for [C, B] the PST path is root, then B, then
			// C, adding each missing level on the way.
			for (int num = stringCollection.Count - 1; num >= 0; num--)
			{
				RenvoNex.Outlook.OutlookFolder outlookFolder2 = outlookFolder.GetSubFolder(stringCollection[num]);
				if (outlookFolder2 == null)
				{
					outlookFolder2 = outlookFolder.AddFolder(stringCollection[num]);
				}
				outlookFolder = outlookFolder2;
			}
		}
		else
		{
			RenvoNex.Outlook.OutlookFolder outlookFolder3 = parentFolder.GetSubFolder(folder.GetDisplayName());
			if (outlookFolder3 == null)
			{
				outlookFolder3 = parentFolder.AddFolder(folder.GetDisplayName());
			}
			outlookFolder = outlookFolder3;
		}
		// Each listed item is fetched in full by its display name and converted to a
		// Unicode-format Outlook message before it is added.
		using (System.Collections.Generic.IEnumerator<ItemBase> enumerator = ListFolder(folder.GetHref()).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ItemBase item = enumerator.Current;
				outlookFolder.AddMessage(OutlookMessage.FromMessageImplFormat(FetchMessage(item.GetDisplayName()), RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookMessageFormat.Unicode));
			}
		}
		// Without the Recursive flag only this folder's own messages are copied.
		if ((saveType & RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType.Recursive) != RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType.Recursive)
		{
			return;
		}
		// Children come from OpenPst on this folder's href, and each recursive call passes the
		// current PST folder as parent, so none of them repeats the ancestor-path walk.
		using (System.Collections.Generic.IEnumerator<FolderInfo> enumerator2 = OpenPst(folder.GetHref()).GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				folderInfo = enumerator2.Current;
				SaveFolderTree(folderInfo, pst, outlookFolder, saveType);
			}
		}
	}

	/// <summary>
	/// Looks up the store folder under parentHref by the PST folder's name; if that fails it calls
	/// MoveItem with the same arguments and looks it up again. It then restores that node, always
	/// including subfolders.
	/// </summary>
	private void RestoreFolderByName(PstFile pst, RenvoNex.Outlook.OutlookFolder pstOutlookFolder, string parentHref, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType)
	{
		FolderInfo folderInfo = null;
		if (pst == null)
		{
			throw new System.ArgumentNullException("pst");
		}
		if (pstOutlookFolder == null)
		{
			throw new System.ArgumentNullException("pstOutlookFolder");
		}
		if (!TryGetFolder(parentHref, pstOutlookFolder.Name, out folderInfo))
		{
			MoveItem(parentHref, pstOutlookFolder.Name);
			TryGetFolder(parentHref, pstOutlookFolder.Name, out folderInfo);
		}
		RestoreFolderNode(pst, pstOutlookFolder, folderInfo, restoreType, true);
	}

	/// <summary>
	/// Makes one store folder match one PST folder: it optionally handles extra store subfolders,
	/// optionally recurses, adds missing messages, then optionally deletes extra store items.
	/// Subfolders are restored before this folder's own messages.
	/// </summary>
	private void RestoreFolderNode(PstFile pst, RenvoNex.Outlook.OutlookFolder pstOutlookFolder, FolderInfo folder, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType, bool restoreSubFolders)
	{
		RenvoNex.Outlook.OutlookFolderCollection outlookFolderCollection = null;
		if (pst == null)
		{
			throw new System.ArgumentNullException("pst");
		}
		if (pstOutlookFolder == null)
		{
			throw new System.ArgumentNullException("pstOutlookFolder");
		}
		outlookFolderCollection = pstOutlookFolder.GetSubFolders();
		// Store subfolders whose names appear nowhere among the PST subfolders are passed to
		// ClearCache in VerifyFolders.
		if ((restoreType & RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.RemoveNonexistentFolders) == RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.RemoveNonexistentFolders)
		{
			ContentCollection folders = OpenPst(folder.GetHref());
			VerifyFolders(outlookFolderCollection, folders);
		}
		// Calls from RestoreFolderByName pass true, so once a restore goes through it the whole
		// subtree below is restored whatever the flags are. RestoreFolderPath passes false, so
		// there the Recursive flag decides.
		if (restoreSubFolders || (restoreType & RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.Recursive) == RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.Recursive)
		{
			using (System.Collections.Generic.IEnumerator<RenvoNex.Outlook.OutlookFolder> enumerator2 = outlookFolderCollection.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					RenvoNex.Outlook.OutlookFolder current2 = enumerator2.Current;
					RestoreFolderByName(pst, current2, folder.GetHref(), restoreType);
				}
			}
		}
		ExemptionCollection entries = pstOutlookFolder.GetMessageEntries();
		// The store listing is taken before any message is stored, so the deletion pass further
		// down only looks at items that were already present.
		ItemCollection4 items = ListFolder(folder.GetHref());
		using (System.Collections.Generic.IEnumerator<MessageProperties> enumerator = entries.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				MessageProperties current = enumerator.Current;
				bool flag = false;
				OutlookMessage message = pst.ExtractMessage(current);
				// A message counts as present when an item has an equal subject and the same UTC
				// delivery time. A store item whose delivery time is DateTime.MinValue matches on
				// subject alone.
				foreach (ItemBase item in items)
				{
					if (item.GetSubject().Equals(message.GetSubject()))
					{
						System.DateTime dateTime = item.GetDeliveryTime();
						if (!(dateTime.ToUniversalTime() == message.GetDeliveryTime().ToUniversalTime()) && item.GetDeliveryTime() != System.DateTime.MinValue)
						{
							continue;
						}
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					// The converter is picked from the command registry by the message class.
					StoreMessage(folder.GetHref(), CommandRegistry.GetInstance().GetConverter(message.GetMessageClass()).Convert(message));
				}
			}
		}
		// Without RemoveNonexistentItems the method stops after adding messages.
		if ((restoreType & RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.RemoveNonexistentItems) != RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType.RemoveNonexistentItems)
		{
			return;
		}
		using (System.Collections.Generic.IEnumerator<ItemBase> enumerator3 = items.GetEnumerator())
		{
			while (enumerator3.MoveNext())
			{
				ItemBase current3 = enumerator3.Current;
				bool flag2 = false;
				// Uses the same subject and delivery-time rule in the other direction, extracting
				// every PST entry again for each store item, and deletes store items that match
				// none of them.
				foreach (MessageProperties entry in entries)
				{
					OutlookMessage storedMessage = pst.ExtractMessage(entry);
					if (current3.GetSubject().Equals(storedMessage.GetSubject()))
					{
						System.DateTime dateTime2 = current3.GetDeliveryTime();
						if (!(dateTime2.ToUniversalTime() == storedMessage.GetDeliveryTime().ToUniversalTime()) && current3.GetDeliveryTime() != System.DateTime.MinValue)
						{
							continue;
						}
						flag2 = true;
						break;
					}
				}
				if (!flag2)
				{
					DeleteItem(current3.GetDisplayName());
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the same ancestor name path as SaveFolderTree, but only follows folders that
	/// already exist in the PST. It restores the target folder without forcing subfolders.
	/// </summary>
	private void RestoreFolderPath(PstFile pst, FolderInfo folder, RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType restoreType)
	{
		System.Collections.Specialized.StringCollection stringCollection = null;
		FolderInfo folderInfo = null;
		RenvoNex.Outlook.OutlookFolder outlookFolder = null;
		if (pst == null)
		{
			throw new System.ArgumentNullException("pst");
		}
		stringCollection = new System.Collections.Specialized.StringCollection();
		stringCollection.Add(folder.GetDisplayName());
		folderInfo = folder;
		while (!string.IsNullOrEmpty(folderInfo.GetParentName()))
		{
			folderInfo = GetFolderProperties(folderInfo.GetParentName());
			if (!string.IsNullOrEmpty(folderInfo.GetParentName()))
			{
				stringCollection.Add(folderInfo.GetDisplayName());
			}
		}
		outlookFolder = pst.GetRootFolder();
		// If any level of the path is missing from the PST, the method returns without changing
		// anything.
		for (int i = stringCollection.Count - 1; i >= 0; i--)
		{
			outlookFolder = outlookFolder.GetSubFolder(stringCollection[i]);
			if (outlookFolder == null)
			{
				return;
			}
		}
		RestoreFolderNode(pst, outlookFolder, folder, restoreType, false);
	}

	/// <summary>
	/// For each store folder, searches the PST folders for one whose name is equal, case-sensitive
	/// and ordinal, to its display name. Unmatched store folders go to ClearCache by href.
	/// </summary>
	private void VerifyFolders(RenvoNex.Outlook.OutlookFolderCollection pstFolders, ContentCollection folders)
	{
		FolderInfo folderInfo;
		RenvoNex.Outlook.OutlookFolder subFolder;
		using (System.Collections.Generic.IEnumerator<FolderInfo> enumerator = folders.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				folderInfo = enumerator.Current;
				bool flag = false;
				using (System.Collections.Generic.IEnumerator<RenvoNex.Outlook.OutlookFolder> enumerator2 = pstFolders.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						subFolder = enumerator2.Current;
						if (folderInfo.GetDisplayName().Equals(subFolder.Name))
						{
							flag = true;
							break;
						}
					}
				}
				if (!flag)
				{
					ClearCache(folderInfo.GetHref());
				}
			}
		}
	}
}
