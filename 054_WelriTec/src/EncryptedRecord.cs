/*
 * Holds an image record's bytes, which are either given directly (only when the detected
 * ColorDepth is Jpeg, Png or Dib) or read lazily from a stream. ReadData notes where the payload
 * sits and skips past it. Data() then loads it once through LazyPayload, which re-seeks the same
 * reader, so that reader must still be readable when Data() is first called. WriteData forces that
 * load before writing the header, the algorithm byte and the payload.
 */
using System;
using System.IO;

using WelriTec;

internal class EncryptedRecord : RecordValue
{
	private LazyPayload payload;
	private byte[] data;
	private BlipAlgorithm algorithm;

	internal EncryptedRecord()
	{
	}
	internal EncryptedRecord(Guid A_0, byte[] A_1, BlipAlgorithm A_2) : base(A_0)
	{
		this.algorithm = A_2;
		base.SetColorDepth(ImageIo.GetColorDepth(ImageIo.DetectFormat(A_1)));
		ColorDepth @int = base.GetColorDepth();
		switch (@int)
		{
		case ColorDepth.Jpeg:
		case ColorDepth.Png:
		case ColorDepth.Dib:
			this.data = A_1;
			return;
		default:
			throw new InvalidOperationException(BookmarkStart.DecryptString("", 6));
		}
	}
	protected override void ReadData(BinaryReader A_0)
	{
		// num marks the record start and num2 the bytes consumed since then (header plus algorithm
		// byte), so num3 is what remains; e.g. a length of 100 with 17 bytes consumed leaves 83.
		int num = (int)A_0.BaseStream.Position;
		base.ReadHeader(A_0);
		this.algorithm = (BlipAlgorithm)A_0.ReadByte();
		int num2 = (int)A_0.BaseStream.Position - num;
		int num3 = base.GetRecordHeader().GetLength() - num2;
		this.payload = new LazyPayload(A_0, (int)A_0.BaseStream.Position, num3, base.GetColorDepth());
		// Jumps to the end of the record so that the next read starts at the following record,
		// even though the payload itself has not been read yet.
		A_0.BaseStream.Position = (long)(num + base.GetRecordHeader().GetLength());
	}
	protected override void WriteData(BinaryWriter A_0)
	{
		this.Data();
		this.WriteHeader(A_0);
		A_0.Write((byte)this.algorithm);
		if (base.GetColorDepth() == ColorDepth.Dib)
		{
			// DIB data is written without its first 14 bytes; e.g. a 1000-byte array writes 986.
			A_0.Write(this.data, 14, this.data.Length - 14);
			return;
		}
		A_0.Write(this.data);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override byte[] Data()
	{
		// The first call loads and caches the payload, and later calls return the cached array.
		// The result is null when neither constructor data nor a payload exists, as after the
		// parameterless constructor.
		if (this.data == null && this.payload != null)
		{
			this.data = this.payload.Load();
		}
		return this.data;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override BlipAlgorithm Algorithm()
	{
		return this.algorithm;
	}

	#region Nested Types

	private class LazyPayload
	{
		private BinaryReader reader;
		private int offset;
		private int length;
		private ColorDepth colorDepth;

		internal LazyPayload(BinaryReader A_0, int A_1, int A_2, ColorDepth A_3)
		{
			this.reader = A_0;
			this.offset = A_1;
			this.length = A_2;
			this.colorDepth = A_3;
		}

		internal byte[] Load()
		{
			// Seeks absolutely, so the reader's current position does not matter, but this moves
			// the shared stream's position.
			this.reader.BaseStream.Position = (long)this.offset;
			if (this.colorDepth == ColorDepth.Dib)
			{
				return ImageIo.ReadColorTable(this.reader, this.length);
			}
			return this.reader.ReadBytes(this.length);
		}
	}

	#endregion
}
