internal partial class ActionTable : RecordBase
{
	/// <summary>
	/// Each item has a getter and setter pair. FirstItem and ThirdItem are created by the
	/// constructor and are always read and written. The other eleven stay null until ReadItems
	/// finds them or a caller sets them, and null means the item is left out of the stream.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public ValueRecord FirstItem()
	{
		return firstItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFirstItem(ValueRecord A_0)
	{
		firstItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ActionSpec SecondItem()
	{
		return secondItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSecondItem(ActionSpec A_0)
	{
#line hidden
		secondItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LinkRecord ThirdItem()
	{
		return thirdItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetThirdItem(LinkRecord A_0)
	{
		thirdItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ColorRecord FourthItem()
	{
		return fourthItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFourthItem(ColorRecord A_0)
	{
		fourthItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BorderRecord FifthItem()
	{
#line hidden
		return fifthItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFifthItem(BorderRecord A_0)
	{
		fifthItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TextRecord2 SixthItem()
	{
#line hidden
		return sixthItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSixthItem(TextRecord2 A_0)
	{
#line hidden
		sixthItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NumberRecord SeventhItem()
	{
#line hidden
		return seventhItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSeventhItem(NumberRecord A_0)
	{
		seventhItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public StreamRecord EighthItem()
	{
#line hidden
		return eighthItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEighthItem(StreamRecord A_0)
	{
#line hidden
		eighthItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DateRecord NinthItem()
	{
		return ninthItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetNinthItem(DateRecord A_0)
	{
		ninthItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NameRecord TenthItem()
	{
		return tenthItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTenthItem(NameRecord A_0)
	{
#line hidden
		tenthItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayRecord EleventhItem()
	{
		return eleventhItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEleventhItem(ArrayRecord A_0)
	{
		eleventhItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TextRecord2 TwelfthItem()
	{
#line hidden
		return twelfthItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTwelfthItem(TextRecord2 A_0)
	{
#line hidden
		twelfthItem = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NumberRecord ThirteenthItem()
	{
		return thirteenthItem;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetThirteenthItem(NumberRecord A_0)
	{
#line hidden
		thirteenthItem = A_0;
	}

	/// <summary>
	/// Builds a new DictionaryBuilder on every call from the fixed values 15, 0 and 61444, so
	/// callers never share one instance. ReadItems passes it to DictionaryBuilder.vqv to test the
	/// input, and WriteItems calls its vqw() to produce FirstItem.
	/// </summary>
	public static DictionaryBuilder CreateDefault()
	{
		DictionaryBuilder obj = new DictionaryBuilder();
		obj.vqy(15);
		obj.vqw((short)0);
		obj.vqw(61444);
		return obj;
	}

	/// <summary>
	/// Reads the items in one fixed order that WriteItems mirrors. The order is part of the format,
	/// so adding or moving an item means changing both methods the same way.
	/// </summary>
	protected override void ReadItems(System.IO.BinaryReader A_0)
	{
		// The table is read only when DictionaryBuilder.vqv accepts the input against the
		// CreateDefault builder. Any other result goes straight to the exception at the bottom,
		// before any item is read.
		if (DictionaryBuilder.vqv(CreateDefault(), A_0))
		{
#line hidden
			// FirstItem and ThirdItem are read into the instances the constructor made, with no
			// check first. Each optional item gets a fresh object just before its read. Optional
			// items that are not found keep whatever value the object already held, because
			// nothing here resets them to null.
			FirstItem().__n5feceb66ffc86f38d952786c(A_0);
			if (DictionaryBuilder.vqv(ActionSpec.aege(), A_0))
			{
				this.SetSecondItem(new ActionSpec());
				SecondItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			ThirdItem().__n5feceb66ffc86f38d952786c(A_0);
			// FourthItem has no header check of its own. It is read only when ThirdItem, just
			// read, reports ahzt() true and ahzq() false, so ThirdItem must be read before it.
			if (ThirdItem().ahzt() && !ThirdItem().ahzq())
			{
				this.SetFourthItem(new ColorRecord());
				FourthItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			if (DictionaryBuilder.vqv(BorderRecord.aiag(), A_0))
			{
				this.SetFifthItem(new BorderRecord());
				FifthItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			// TextRecord2.qks() guards both SixthItem and TwelfthItem, and NumberRecord.ibu()
			// guards both SeventhItem and ThirteenthItem. Which slot a record lands in therefore
			// depends only on where it sits in the sequence. A text record right after the border
			// record fills SixthItem, while one after the array record fills TwelfthItem.
			if (DictionaryBuilder.vqv(TextRecord2.qks(), A_0))
			{
				this.SetSixthItem(new TextRecord2());
				SixthItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			if (DictionaryBuilder.vqv(NumberRecord.ibu(), A_0))
			{
				SetSeventhItem(new NumberRecord());
				SeventhItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			if (DictionaryBuilder.vqv(StreamRecord.vrr(), A_0))
			{
				this.SetEighthItem(new StreamRecord());
				EighthItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			if (DictionaryBuilder.vqv(DateRecord.aegp(), A_0))
			{
#line hidden
				this.SetNinthItem(new DateRecord());
				NinthItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			if (DictionaryBuilder.vqv(NameRecord.aggp(), A_0))
			{
				this.SetTenthItem(new NameRecord());
				TenthItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			if (DictionaryBuilder.vqv(ArrayRecord.aggm(), A_0))
			{
				this.SetEleventhItem(new ArrayRecord());
				EleventhItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			if (DictionaryBuilder.vqv(TextRecord2.qks(), A_0))
			{
				SetTwelfthItem(new TextRecord2());
				TwelfthItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			if (DictionaryBuilder.vqv(NumberRecord.ibu(), A_0))
			{
				this.SetThirteenthItem(new NumberRecord());
				ThirteenthItem().__n5feceb66ffc86f38d952786c(A_0);
			}
			return;
		}
		throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 14));
	}

	/// <summary>
	/// Writes FirstItem first, then every present item in the order ReadItems expects. It then goes
	/// back and writes FirstItem again carrying the byte count, so the stream must support seeking.
	/// </summary>
	protected override void WriteItems(System.IO.BinaryWriter A_0)
	{
		// FirstItem is replaced on every write, so a FirstItem set by a caller or left over from
		// ReadItems is never what gets written.
		this.SetFirstItem(CreateDefault().vqw());
		long position = A_0.BaseStream.Position;
		FirstItem().__n06de973bb45531d52cdbd483(A_0);
		// SecondItem and the items from FourthItem on are written only when non-null. ThirdItem is
		// written without a null check, which matches ReadItems always reading it.
		if (SecondItem() != null)
		{
#line hidden
			SecondItem().__n06de973bb45531d52cdbd483(A_0);
		}
		ThirdItem().__n06de973bb45531d52cdbd483(A_0);
		// FourthItem is written whenever it is non-null, but ReadItems reads it back only when
		// ThirdItem's ahzt() is true and ahzq() is false. A round trip therefore needs those two
		// values to agree with whether FourthItem is set.
		if (FourthItem() != null)
		{
			FourthItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (FifthItem() != null)
		{
			FifthItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (SixthItem() != null)
		{
#line hidden
			SixthItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (SeventhItem() != null)
		{
			SeventhItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (EighthItem() != null)
		{
#line hidden
			EighthItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (NinthItem() != null)
		{
#line hidden
			NinthItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (TenthItem() != null)
		{
			TenthItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (EleventhItem() != null)
		{
#line hidden
			EleventhItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (TwelfthItem() != null)
		{
			TwelfthItem().__n06de973bb45531d52cdbd483(A_0);
		}
		if (ThirteenthItem() != null)
		{
			ThirteenthItem().__n06de973bb45531d52cdbd483(A_0);
		}
		long position2 = A_0.BaseStream.Position;
		A_0.BaseStream.Position = position;
#line hidden
		// The value passed to xys leaves 8 bytes out of the span that starts at FirstItem. If
		// FirstItem began at offset 100 and the last item ended at 160, xys receives 160 - 100 - 8
		// = 52.
		FirstItem().xys(position2 - position - 8);
		// This second write lands over the first one, so it must take the same number of bytes.
		// Otherwise it would overwrite the start of the item that follows.
		FirstItem().__n06de973bb45531d52cdbd483(A_0);
		// Moves the position back to the end of the table so the caller continues writing after
		// it.
		A_0.BaseStream.Position = position2;
	}

	/// <summary>
	/// Only FirstItem and ThirdItem are created here because ReadItems and WriteItems use them
	/// without null checks.
	/// </summary>
	public ActionTable()
	{
		firstItem = new ValueRecord();
		thirdItem = new LinkRecord();
	}
}
