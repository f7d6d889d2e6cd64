/// <summary>
/// Holds six ValueEntry values and serializes them as one record. Write emits the marker byte 48
/// followed by each entry from first to sixth. Read checks for that marker, then fills the existing
/// entry instances in the same order. The constructor creates all six entries up front, so Read and
/// Write can call into them directly.
/// </summary>
internal class SequenceRecord : SerializableBase
{
	private ValueEntry firstItem;

	private ValueEntry secondItem;

	private ValueEntry thirdItem;

	private ValueEntry fourthItem;

	private ValueEntry fifthItem;

	private ValueEntry sixthItem;

	internal ValueEntry FirstItem
	{
		get
		{
			return firstItem;
		}
		set
		{
			firstItem = value;
		}
	}

	internal ValueEntry SecondItem
	{
		get
		{
			return secondItem;
		}
		set
		{
			secondItem = value;
		}
	}

	internal ValueEntry ThirdItem
	{
		get
		{
			return thirdItem;
		}
		set
		{
			thirdItem = value;
		}
	}

	internal ValueEntry FourthItem
	{
		get
		{
			return fourthItem;
		}
		set
		{
			fourthItem = value;
		}
	}

	internal ValueEntry FifthItem
	{
		get
		{
			return fifthItem;
		}
		set
		{
			fifthItem = value;
		}
	}

	internal ValueEntry SixthItem
	{
		get
		{
			return sixthItem;
		}
		set
		{
			sixthItem = value;
		}
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		// num is used only as the second argument when the exception message is built.
		int num = 2;
		// Any first byte other than 48, the marker Write emits, aborts before any entry is read.
		if (reader.ReadByte() != 48)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		// The entries are read in the same fixed order Write uses. Reordering either method alone
		// would misalign the stream.
		FirstItem.ReadFrom(reader);
		SecondItem.ReadFrom(reader);
		ThirdItem.ReadFrom(reader);
		FourthItem.ReadFrom(reader);
		FifthItem.ReadFrom(reader);
		SixthItem.ReadFrom(reader);
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		writer.Write((byte)48);
		FirstItem.WriteTo(writer);
		SecondItem.WriteTo(writer);
		ThirdItem.WriteTo(writer);
		FourthItem.WriteTo(writer);
		FifthItem.WriteTo(writer);
		SixthItem.WriteTo(writer);
	}

	/// <summary>
	/// Every entry starts non-null, which Read and Write rely on.
	/// </summary>
	public SequenceRecord()
	{
		firstItem = new ValueEntry();
		secondItem = new ValueEntry();
		thirdItem = new ValueEntry();
		fourthItem = new ValueEntry();
		fifthItem = new ValueEntry();
		sixthItem = new ValueEntry();
	}
}
