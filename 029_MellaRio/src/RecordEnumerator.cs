using System;

/// <summary>
/// A maintainable record enumerator
/// </summary>
internal class RecordEnumerator
{
	private const string SharedStringsKey = "SharedStringTable";

	internal Workbook2 table;

	/// <summary>
	/// Class constructor
	/// </summary>
	internal RecordEnumerator(Workbook2 workbook)
	{
		this.table = workbook;
	}

	// called by nothing built (Workbook2.IsCompatible, itself unused); the workbook options keep no storage flag (UsesStorage())
#if MELLARIO_RECORDENUMERATOR_UNUSED
	internal bool HasMoreRecords
	{
		get
		{
			CompoundDocument2 storage = this.table.Sheets().GetStorage();
			if (storage != null)
			{
				return storage.Root().ContainsKey(SharedStringsKey);
			}

			if (!this.table.Document().UsesStorage())
			{
				return false;
			}

			if (this.table.Sheets().GetStorage() != null)
			{
				return this.table.Sheets().GetStorage().Root().FindStream(SharedStringsKey) != null;
			}

			if (this.table.ExternalData == null)
			{
				return false;
			}

			foreach (LinkInfo link in this.table.ExternalData.Folders)
			{
				if (link.Text.Equals(SharedStringsKey))
				{
					return true;
				}
			}

			return false;
		}
	}
#endif

	internal bool IsEmptyRecord
	{
		get
		{
			this.table.Sheets().GetStorage();
			return false;
		}
	}

	internal void SetEmptyRecord(bool value)
	{
	}

	// called by nothing built; the workbook options keep no storage or modified flag, the sheet list no embedded items
#if MELLARIO_RECORDENUMERATOR_UNUSED
	internal void ResetRecords()
	{
		this.table.Document().SetUsesStorage(false);

		CompoundDocument2 storage = this.table.Sheets().GetStorage();

		if (storage == null)
		{
			return;
		}

		storage.Root().Remove(SharedStringsKey);
		storage.Root().Remove(SharedStringsKey);
		this.table.Sheets().GetEmbeddedItems().Clear();
		this.table.Sheets().SetHasVbaProject(false);
		this.table.Document().SetModified(false);

		for (int i = 0; i < this.table.Sheets().Count; i++)
		{
			Worksheet2 sheet = this.table.Sheets().GetWorksheet(i);
			sheet.Merges().Clear();
		}
	}
#endif
}
