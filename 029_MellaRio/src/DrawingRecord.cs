internal class DrawingRecord : PacketBase
{
	public DrawingRecord()
	{
		ftx(47);
	}

	internal void WriteImage(ImageInfo image)
	{
		base.ftt(54);
		ftp = new byte[54];
		ftp[0] = 1;
		ftp[2] = 1;
		ftp[4] = 1;
		System.Array.Copy(image.aiip(), 0, ftp, 6, 16);
		System.Array.Copy(image.aiim, 0, ftp, 22, 16);
		System.Array.Copy(image.aiin, 0, ftp, 38, 16);
	}

	internal void WriteCodes(string value)
	{
		base.ftt(6);
		ftp = new byte[fts()];
		System.Array.Copy(System.BitConverter.GetBytes((ushort)StringCodes.apdh(value)), 0, ftp, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)StringCodes.apdi(value)), 0, ftp, 4, 2);
	}

	internal void WriteObject(EncryptionState state)
	{
		base.ftt((short)(18 + state.Seed.Length * 2 + state.Digest.Length));
		int headerLength = 36 + state.Identifier.Length * 2 + 2;
		base.ftt((short)(fts() + headerLength));
		ftp = new byte[fts()];
		ftp[0] = 1;
		ftp[2] = 2;
		ftp[4] = 2;
		ftp[6] = 4;
		int offset = 10;
		System.Array.Copy(System.BitConverter.GetBytes((int)(headerLength - 4)), 0, ftp, offset, 4);
		offset += 4;
		ftp[offset] = 4;
		offset += 8;
		System.Array.Copy(System.BitConverter.GetBytes(26625), 0, ftp, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(32772), 0, ftp, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(state.KeyLengthBits), 0, ftp, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(state.Version), 0, ftp, offset, 4);
		offset += 12;
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(state.Identifier);
		System.Array.Copy(bytes, 0, ftp, offset, bytes.Length);
		offset += bytes.Length + 2;
		System.Array.Copy(System.BitConverter.GetBytes(state.Seed.Length), 0, ftp, offset, 4);
		offset += 4;
		System.Array.Copy(state.Seed, 0, ftp, offset, state.Seed.Length);
		offset += state.Seed.Length;
		System.Array.Copy(state.Block, 0, ftp, offset, state.Seed.Length);
		offset += state.Seed.Length;
		System.Array.Copy(System.BitConverter.GetBytes(state.Digest.Length), 0, ftp, offset, 4);
		offset += 4;
		System.Array.Copy(state.Digest, 0, ftp, offset, state.Digest.Length);
	}
}
