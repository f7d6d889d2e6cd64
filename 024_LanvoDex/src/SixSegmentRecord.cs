internal partial class SixSegmentRecord : RecordBase2
{
	internal RecordSegment Primary
	{
		get
		{
			return this.aidj;
		}
		set
		{
			this.aidj = value;
		}
	}

	internal RecordSegment Secondary
	{
		get
		{
			return this.aidk;
		}
		set
		{
			this.aidk = value;
		}
	}

	internal RecordSegment Tertiary
	{
		get
		{
			return this.aidl;
		}
		set
		{
			this.aidl = value;
		}
	}

	internal RecordSegment Quaternary
	{
		get
		{
			return this.aidm;
		}
		set
		{
			this.aidm = value;
		}
	}

	internal RecordSegment Quinary
	{
		get
		{
			return this.aidn;
		}
		set
		{
			this.aidn = value;
		}
	}

	internal RecordSegment Senary
	{
		get
		{
			return this.aido;
		}
		set
		{
			this.aido = value;
		}
	}

	protected override void Deserialize(System.IO.BinaryReader A_0)
	{
		int num = 14;
		// Reading requires the marker byte 48, the same value Serialize writes first; any other
		// byte throws before any segment is read.
		if (A_0.ReadByte() != 48)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("㺓㺐㺏㺒㺍㺄㺇㺖㺛㺂㺅㺔㺑㺀㺔㺆㺗㺆㺙㺐㺏㺄㺏㺜㺒㺝㺏㺄㺏㺞㺆㺄㺛", num));
		}
		// Segments are read in a fixed order, Primary through Senary, which must stay the same as
		// the write order in Serialize or each segment would take another's data.
		this.Primary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Secondary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Tertiary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Quaternary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Quinary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Senary.__n19581e27de7ced00ff1ce50b(A_0);
	}

	protected override void Serialize(System.IO.BinaryWriter A_0)
	{
		// Writes the marker byte that Deserialize checks first.
		A_0.Write((byte)48);
		this.Primary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Secondary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Tertiary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Quaternary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Quinary.__n19581e27de7ced00ff1ce50b(A_0);
		this.Senary.__n19581e27de7ced00ff1ce50b(A_0);
	}

	public SixSegmentRecord()
	{
		// Every segment is created here because Deserialize and Serialize call into each property
		// directly without checking for null; a setter can later swap in another segment object,
		// which is then the one filled or written.
		this.aidj = new RecordSegment();
		this.aidk = new RecordSegment();
		this.aidl = new RecordSegment();
		this.aidm = new RecordSegment();
		this.aidn = new RecordSegment();
		this.aido = new RecordSegment();
	}
}
