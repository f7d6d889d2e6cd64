// Written from its callers: whether the digital signatures of the package the workbook was read from
// are kept on .xlsx save. PackageWriter2.CopySourceParts copies the source's signature parts only when it is on
// (HasSignatures()); PackageWriter5 keeps the source's content types and package relationships whole when it is on
// (IsStrict(): CollectLinkEntries, UpdateLinkPaths) and otherwise leaves out those of the signature types. Off by default:
// a changed workbook does not carry signatures that no longer match it.
internal partial class WorkbookOptions2
{
	private bool keepSignatures;

	internal bool HasSignatures()
	{
		return keepSignatures;
	}

	internal bool IsStrict()
	{
		return keepSignatures;
	}
}

// The calcPr, workbookPr getters the workbook part writer (WorkbookPartWriter, as its twin SheetXmlWriter6.8 reads
// UsesDefaultCalcId/IsPrecisionReduced/CreateBackup) asks for, over the fields the workbook part reader sets
// (calcId, fullPrecision and backupFile, in the other WorkbookOptions2 partials).
internal partial class WorkbookOptions2
{
	// No calcId was read: the writer writes its own.
	internal bool IsCalcIdDefault()
	{
		return calcId == null || calcId.Length == 0;
	}

	internal bool IsPrecisionReduced()
	{
		return !fullPrecision;
	}

	internal bool CreateBackup()
	{
		return backupFile;
	}
}
