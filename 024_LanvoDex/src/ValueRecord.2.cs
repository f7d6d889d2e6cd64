/// <summary>
/// Holds four long values and writes them to, or reads them from, a binary stream through the
/// RecordBase serialization overrides.
/// </summary>
internal class ValueRecord : RecordBase
{
	internal long FirstValue
	{
		get
		{
			return this.aehd;
		}
		set
		{
			this.aehd = value;
		}
	}

	internal long SecondValue
	{
		get
		{
			return this.aehe;
		}
		set
		{
			this.aehe = value;
		}
	}

	internal long ThirdValue
	{
		get
		{
			return this.aehf;
		}
		set
		{
			this.aehf = value;
		}
	}

	internal long FourthValue
	{
		get
		{
			return this.aehg;
		}
		set
		{
			this.aehg = value;
		}
	}

	protected override void Deserialize(System.IO.BinaryReader A_0)
	{
		// Fields are read in the order Fourth, Second, Third, First, which must match the order
		// Serialize writes them.
		this.FourthValue = BinaryIO.ieb(A_0);
		this.SecondValue = BinaryIO.ieb(A_0);
		this.ThirdValue = BinaryIO.ieb(A_0);
		this.FirstValue = BinaryIO.ieb(A_0);
	}

	protected override void Serialize(System.IO.BinaryWriter A_0)
	{
		// Changing this order breaks reading of previously written records.
		BinaryIO.iea(A_0, this.FourthValue);
		BinaryIO.iea(A_0, this.SecondValue);
		BinaryIO.iea(A_0, this.ThirdValue);
		BinaryIO.iea(A_0, this.FirstValue);
	}
}
