/// <summary>
/// Mutable container pairing a byte array with a Node and a UIntTable; it neither checks nor links
/// the three values.
/// </summary>
internal class DataBlock
{
	private byte[] data;

	private Node firstPart;

	private UIntTable secondPart;

	public byte[] Data
	{
		get
		{
			return this.data;
		}
		set
		{
			// Stores the caller's array reference, so later changes to that array show through
			// Data.
			this.data = value;
		}
	}

	internal Node FirstPart
	{
		get
		{
			return this.firstPart;
		}
		set
		{
			this.firstPart = value;
		}
	}

	internal UIntTable SecondPart
	{
		get
		{
			return this.secondPart;
		}
		set
		{
			this.secondPart = value;
		}
	}
}
