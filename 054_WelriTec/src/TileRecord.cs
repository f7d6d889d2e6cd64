/*
 * Holds one tile record: two Int16 positions, a layer byte and a flags byte. Read and Write move
 * these through a stream in that fixed order, using the base class's Int16 helpers. Each flag
 * property owns one bit of the flags byte, from bit 0 up to bit 4, so setting one leaves the
 * others alone.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class TileRecord : BinaryIoHelper
{

	#region FIELDS

	internal const int Version = 6;
	internal short posX;
	internal short posY;
	internal byte Layer;
	internal byte flags;

	#endregion

	#region PROPERTIES

	internal short PosX
	{
		get
		{
			return this.posX;
		}
		set
		{
			this.posX = value;
		}
	}

	internal short PosY
	{
		get
		{
			return this.posY;
		}
		set
		{
			this.posY = value;
		}
	}

	internal byte Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	internal bool IsVisible
	{
		get
		{
			return (this.flags & 1) != 0;
		}
		set
		{
			if (value)
			{
				this.flags = (byte)(this.flags | 1);
				return;
			}
			// -2 has every bit set except bit 0, so this clears only that bit: flags 0x0B becomes
			// 0x0A.
			this.flags = (byte)(this.flags & -2);
		}
	}

	internal bool IsSelected
	{
		get
		{
			// Masking with 2 and shifting right by 1 gives 0 or 1, so the shift does not change
			// the nonzero test.
			return (this.flags & 2) >> 1 != 0;
		}
		set
		{
			if (value)
			{
				this.flags = (byte)(this.flags | 2);
				return;
			}
			this.flags = (byte)(this.flags & -3);
		}
	}

	internal bool IsLocked
	{
		get
		{
			return (this.flags & 4) >> 2 != 0;
		}
		set
		{
			if (value)
			{
				this.flags = (byte)(this.flags | 4);
				return;
			}
			this.flags = (byte)(this.flags & -5);
		}
	}

	internal bool IsHidden
	{
		get
		{
			return (this.flags & 8) >> 3 != 0;
		}
		set
		{
			if (value)
			{
				this.flags = (byte)(this.flags | 8);
				return;
			}
			this.flags = (byte)(this.flags & -9);
		}
	}

	internal bool IsFrozen
	{
		get
		{
			return (this.flags & 16) >> 4 != 0;
		}
		set
		{
			if (value)
			{
				this.flags = (byte)(this.flags | 16);
				return;
			}
			this.flags = (byte)(this.flags & -17);
		}
	}

	#endregion

	#region CONSTRUCTORS
	internal TileRecord()
	{
	}

	/// <summary>
	/// Fills every field from the stream at once; the parameterless constructor leaves them all at
	/// zero.
	/// </summary>
	internal TileRecord(Stream A_0)
	{
		this.Read(A_0);
	}

	#endregion

	#region METHODS

	internal void Read(Stream A_0)
	{
		this.posX = ReadInt16(A_0);
		this.posY = ReadInt16(A_0);
		// Stream.ReadByte returns -1 at end of stream, and the cast turns that into 255 without
		// raising an error.
		this.Layer = (byte)A_0.ReadByte();
		this.flags = (byte)A_0.ReadByte();
	}

	/// <summary>
	/// The field order must match Read exactly for a written record to read back the same.
	/// </summary>
	internal void Write(Stream A_0)
	{
		WriteInt16(A_0, this.posX);
		WriteInt16(A_0, this.posY);
		A_0.WriteByte(this.Layer);
		A_0.WriteByte(this.flags);
	}
	#endregion
}
