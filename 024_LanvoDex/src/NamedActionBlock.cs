internal partial class NamedActionBlock : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
	internal BorderRecord2 FirstRecord()
	{
#line hidden
		return firstRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirstRecord(BorderRecord2 A_0)
	{
#line hidden
		firstRecord = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderRecord2 SecondRecord()
	{
#line hidden
		return secondRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSecondRecord(BorderRecord2 A_0)
	{
#line hidden
		secondRecord = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderRecord2 ThirdRecord()
	{
#line hidden
		return thirdRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetThirdRecord(BorderRecord2 A_0)
	{
#line hidden
		thirdRecord = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderRecord2 FourthRecord()
	{
#line hidden
		return fourthRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFourthRecord(BorderRecord2 A_0)
	{
#line hidden
		fourthRecord = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderRecord2 FifthRecord()
	{
#line hidden
		return fifthRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFifthRecord(BorderRecord2 A_0)
	{
		fifthRecord = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderRecord2 SixthRecord()
	{
#line hidden
		return sixthRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSixthRecord(BorderRecord2 A_0)
	{
#line hidden
		sixthRecord = A_0;
	}

	/// <summary>
	/// Checks a leading value of 24 read with BinaryHelper.icx, then reads six BorderRecord2
	/// records into the instances the constructor created. A different leading value throws before
	/// any record is touched.
	/// </summary>
	protected override void ReadRecords(System.IO.BinaryReader A_0)
	{
		if (BinaryHelper.icx(A_0) != 24)
		{
#line hidden
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		// The six records carry no markers of their own, so the stream position alone decides
		// which field each one fills. The order here must match WriteRecords.
		FirstRecord().__n5feceb66ffc86f38d952786c(A_0);
		SecondRecord().__n5feceb66ffc86f38d952786c(A_0);
		ThirdRecord().__n5feceb66ffc86f38d952786c(A_0);
		FourthRecord().__n5feceb66ffc86f38d952786c(A_0);
		FifthRecord().__n5feceb66ffc86f38d952786c(A_0);
		SixthRecord().__n5feceb66ffc86f38d952786c(A_0);
	}

	protected override void WriteRecords(System.IO.BinaryWriter A_0)
	{
#line hidden
		// Writes the leading 24 as a short, then the six records in the same order ReadRecords
		// reads them, so ReadRecords finds the value it checks for first.
		BinaryHelper.icx(A_0, (short)24);
		FirstRecord().__n06de973bb45531d52cdbd483(A_0);
		SecondRecord().__n06de973bb45531d52cdbd483(A_0);
		ThirdRecord().__n06de973bb45531d52cdbd483(A_0);
		FourthRecord().__n06de973bb45531d52cdbd483(A_0);
		FifthRecord().__n06de973bb45531d52cdbd483(A_0);
		SixthRecord().__n06de973bb45531d52cdbd483(A_0);
	}

	/// <summary>
	/// All six records are created up front because ReadRecords and WriteRecords call them without
	/// null checks. A setter given null would make those calls throw a NullReferenceException.
	/// </summary>
	public NamedActionBlock()
	{
		firstRecord = new BorderRecord2();
		secondRecord = new BorderRecord2();
		thirdRecord = new BorderRecord2();
		fourthRecord = new BorderRecord2();
		fifthRecord = new BorderRecord2();
		sixthRecord = new BorderRecord2();
	}
}
