/*
 * Reads and writes one fixed 28-byte binary record through the RecordBase overrides. The layout is
 * an int32, a byte, a byte of packed bit fields, nine bytes kept as read, a byte, an int32, four
 * discarded bytes and four single bytes. WriteTo emits the same layout in the same order, so a
 * record read and written back matches its source except that the discarded int32 becomes zero and
 * bit 0x80 of the packed byte is cleared. The get and set pairs expose five of the stored fields.
 */
using System.IO;

internal class DocumentHeader : RecordBase
{
	#region Properties

	public int GetStreamOffset()
	{
		return iwHeightAbs;
	}

	public void SetStreamOffset(int value)
	{
		iwHeightAbs = value;
	}
	
	public byte GetVersion()
	{
		return pcVert;
	}

	public void SetVersion(byte value)
	{
		pcVert = value;
	}
	
	public byte GetLevel()
	{
		return pcHorz;
	}

	public void SetLevel(byte value)
	{
		pcHorz = value;
	}
	
	public byte GetKind()
	{
		return borderSize;
	}

	public void SetKind(byte value)
	{
		borderSize = value;
	}
	
	public byte GetMode()
	{
		return dyaFromText;
	}

	public void SetMode(byte value)
	{
		dyaFromText = value;
	}
	
	public byte GetCode()
	{
		return dxaFromText;
	}

	public void SetCode(byte value)
	{
		dxaFromText = value;
	}
	#endregion

	#region Members
	private int iwHeightAbs;
	private byte pcVert;
	private byte pcHorz;
	private bool wrapDistanceSetting;
	private bool anchorLock;
	private bool bxSize;
	private bool anchorLockAbove;
	private bool overLap;
	private byte[] unknownZero;
	private byte borderSize;
	private int spaceBetween;
	private byte dyaFromText;
	private byte dxaFromText;
	private byte dyaWidth;
	private byte dxaWidth;
	#endregion

	#region Constructors and Destructor

	public DocumentHeader() {}

	#endregion

	#region Interface Implementation

	#endregion
	
	#region Methods and Eventhandlers

	protected override void ReadFrom(BinaryReader reader)
	{
		iwHeightAbs		= reader.ReadInt32();
		pcVert			= reader.ReadByte();
		// The low two bits become pcHorz and bits 0x04 to 0x40 become five flags; for 0x4A that
		// gives pcHorz 2 with anchorLock and overLap set.
		int iTemp		= reader.ReadByte();
		pcHorz			= (byte)(iTemp & 0x03);
		wrapDistanceSetting = ((iTemp & 0x04) == 0x04);
		anchorLock		= ((iTemp & 0x08) == 0x08);
		bxSize			= ((iTemp & 0x10) == 0x10);
		anchorLockAbove = ((iTemp & 0x20) == 0x20);
		overLap			= ((iTemp & 0x40) == 0x40);
		unknownZero		= new byte[9];
		for (int i = 0; i < 9; ++i)
		{
			unknownZero[i] = reader.ReadByte();
		}
		borderSize		= reader.ReadByte();
		spaceBetween	= reader.ReadInt32();
		// These four bytes are skipped, and WriteTo writes a zero int32 in their place.
		reader.ReadInt32();
		dyaFromText		= reader.ReadByte();
		dxaFromText		= reader.ReadByte();
		dyaWidth		= reader.ReadByte();
		dxaWidth		= reader.ReadByte();
	}
 
	protected override void WriteTo(BinaryWriter writer)
	{
		writer.Write(iwHeightAbs);
		writer.Write(pcVert);
		// Rebuilds the packed byte by ORing the flags over pcHorz, which reverses the split made
		// in ReadFrom.
		byte iTemp = (byte)pcHorz;
		iTemp |= (byte)((wrapDistanceSetting) ? 0x04 : 0);
		iTemp |= (byte)((anchorLock)  ? 0x08 : 0);
		iTemp |= (byte)((bxSize)  ? 0x10 : 0);
		iTemp |= (byte)((anchorLockAbove)  ? 0x20 : 0);
		iTemp |= (byte)((overLap)  ? 0x40 : 0);
		writer.Write(iTemp);
		// unknownZero is only assigned in ReadFrom, so WriteTo needs a prior ReadFrom; on a new
		// instance this foreach throws on the null array.
		foreach (byte b in unknownZero)
		{
			writer.Write(b);
		}
		writer.Write(borderSize);
		writer.Write(spaceBetween);
		writer.Write(0);
		writer.Write(dyaFromText);
		writer.Write(dxaFromText);
		writer.Write(dyaWidth);
		writer.Write(dxaWidth);
	}
	#endregion

} // end of DocumentHeader
