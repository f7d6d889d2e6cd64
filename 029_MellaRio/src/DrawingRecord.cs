internal class DrawingRecord : PacketBase
{
	public DrawingRecord()
	{
		Tag(47);
	}

	internal void WriteImage(ImageInfo image)
	{
		base.Size(54);
		data = new byte[54];
		data[0] = 1;
		data[2] = 1;
		data[4] = 1;
		System.Array.Copy(image.aiip(), 0, data, 6, 16);
		System.Array.Copy(image.aiim, 0, data, 22, 16);
		System.Array.Copy(image.aiin, 0, data, 38, 16);
	}

	internal void WriteCodes(string value)
	{
		base.Size(6);
		data = new byte[Size()];
		System.Array.Copy(System.BitConverter.GetBytes((ushort)StringCodes.apdh(value)), 0, data, 2, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)StringCodes.apdi(value)), 0, data, 4, 2);
	}

	internal void WriteObject(EncryptionState state)
	{
		base.Size((short)(18 + state.Seed.Length * 2 + state.Digest.Length));
		int headerLength = 36 + state.Identifier.Length * 2 + 2;
		base.Size((short)(Size() + headerLength));
		data = new byte[Size()];
		data[0] = 1;
		data[2] = 2;
		data[4] = 2;
		data[6] = 4;
		int offset = 10;
		System.Array.Copy(System.BitConverter.GetBytes((int)(headerLength - 4)), 0, data, offset, 4);
		offset += 4;
		data[offset] = 4;
		offset += 8;
		System.Array.Copy(System.BitConverter.GetBytes(26625), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(32772), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(state.KeyLengthBits), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(System.BitConverter.GetBytes(state.Version), 0, data, offset, 4);
		offset += 12;
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(state.Identifier);
		System.Array.Copy(bytes, 0, data, offset, bytes.Length);
		offset += bytes.Length + 2;
		System.Array.Copy(System.BitConverter.GetBytes(state.Seed.Length), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(state.Seed, 0, data, offset, state.Seed.Length);
		offset += state.Seed.Length;
		System.Array.Copy(state.Block, 0, data, offset, state.Seed.Length);
		offset += state.Seed.Length;
		System.Array.Copy(System.BitConverter.GetBytes(state.Digest.Length), 0, data, offset, 4);
		offset += 4;
		System.Array.Copy(state.Digest, 0, data, offset, state.Digest.Length);
	}
}
