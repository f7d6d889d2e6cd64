/// <summary>
/// Pairs a byte array with its start and end positions, held as a HeaderFooterRange.
/// </summary>
internal class Sector
{
	internal const int SectorSize = 512;

	private HeaderFooterRange address;

	private byte[] data;

	internal HeaderFooterRange Address
	{
		get
		{
			return this.address;
		}
	}

	internal byte[] Data
	{
		get
		{
			return this.data;
		}
	}

	internal Sector(int start, int end, byte[] data) {
		this.address = new HeaderFooterRange(start, end);
		// Stores the caller's array itself, so changes to it show through Data.
		this.data = data;
	}
}
