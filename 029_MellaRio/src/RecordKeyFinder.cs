/*
 * Reports whether a workbook holds one fixed key, looking first in its compound file and otherwise
 * in the active sheet's defined names.
 */
using System;
internal class RecordKeyFinder
{
	internal Workbook3 workbook;

	internal RecordKeyFinder(Workbook3 workbook)
	{
		this.workbook = workbook;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool ContainsRecordKey()
	{
		CompoundFile3 compoundFile = workbook.GetStorage().GetCompoundFile();
		// When a compound file exists, the keys of its root alone decide the answer.
		if (compoundFile != null)
		{
			return compoundFile.Root.ContainsKey("Fac[0");
		}
		// Without a compound file, a non-binary book model yields false.
		if (!workbook.BookModel().IsBinary())
		{
			return false;
		}
		if (workbook.GetStorage().GetCompoundFile() != null)
		{
			return workbook.GetStorage().GetCompoundFile().Root().Find("Fac[0") != null;
		}
		if (workbook.ActiveSheet == null)
		{
			return false;
		}
		// Falls back to a name whose refersTo equals the key. The enumerator is disposed when it
		// supports IDisposable, even on an early return.
		System.Collections.IEnumerator enumerator = workbook.ActiveSheet.Names.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				NameDescriptor name = (NameDescriptor)enumerator.Current;
				if (name.refersTo.Equals("Fac[0"))
				{
					return true;
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool ValidateRecord()
	{
		workbook.GetStorage().GetCompoundFile();
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFlag(bool value)
	{
	}
}
